/*
 * Pulses the renderer's _Color between Color1 and Color2 each frame through a
 * MaterialPropertyBlock, without creating a new material instance.
 */
using UnityEngine;

public class Peep : MonoBehaviour
{
    public float Speed = 1.0f;
    public Color Color1;
    public Color Color2;
    public float Offset;


    private Renderer _renderer;
    private MaterialPropertyBlock _propBlock;

    void Awake()
    {

        _propBlock = new MaterialPropertyBlock();
        _renderer = GetComponent<Renderer>();
    }
    // Update is called once per frame
    void Update()
    {
        _renderer.GetPropertyBlock(_propBlock);

        // The sine is mapped from -1..1 into 0..1 for the lerp; Offset shifts the phase so
        // instances pulse out of step.
        _propBlock.SetColor("_Color", Color.Lerp(Color1, Color2, (Mathf.Sin(Time.time * Speed + Offset) + 1.0f) / 2.0f));
        _renderer.SetPropertyBlock(_propBlock);
    }
}
