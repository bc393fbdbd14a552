// Stand-in for PigeonCoop's trail effects: the smooth trail behind a projectile, which only holds whether it emits.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    /// <summary>A trail behind a moving object; Emit turns it on and off.</summary>
    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit;
    }
}

namespace PigeonCoopToolkit.Utillities
{
    /// <summary>The toolkit's helpers namespace, imported by the game but not used.</summary>
    internal static class Placeholder { }
}
