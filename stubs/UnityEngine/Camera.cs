// Stand-in for the Unity engine: Camera.main, a fixed top-down view of the arena.
namespace UnityEngine
{
    /// <summary>Screen 1080x1920 px looking straight down; world x, z map linearly (54 px a unit, centre at 0, 0),
    /// so the screen covers x in [-10, 10] and z in [-17.8, 17.8].</summary>
    public sealed class Camera : Behaviour
    {
        public const float Width = 1080, Height = 1920, PixelsPerUnit = 54, Altitude = 50;
        static Camera _main;

        public static Camera main
        {
            get
            {
                if (!_main)
                {
                    var g = new GameObject("Main Camera") { tag = "MainCamera" };
                    _main = g.AddComponent<Camera>();
                    g.transform.position = new Vector3(0, Altitude, 0);
                    g.transform.rotation = Quaternion.Euler(90, 0, 0);
                }
                return _main;
            }
        }

        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(new Vector3((p.x - Width / 2) / PixelsPerUnit, Altitude, (p.y - Height / 2) / PixelsPerUnit), Vector3.down);
        public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3(w.x * PixelsPerUnit + Width / 2, w.z * PixelsPerUnit + Height / 2, Altitude - w.y);
        public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Width, s.y / Height, s.z); }
    }
}
