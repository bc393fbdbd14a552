// Stand-in for Unity's rendering types: renderers, materials, textures and sprites, plain holders of their values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Materials and renderers only store colours by name; a renderer copies its property block in
    /// and out and creates its material on first read.
    /// </summary>
    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Material;
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.colors = new Dictionary<string, Color>(block.colors);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block.colors = new Dictionary<string, Color>(properties.colors);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
