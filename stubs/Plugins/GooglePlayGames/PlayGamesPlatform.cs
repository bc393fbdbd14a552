// Stand-in for the Google Play Games plugin: activation only; Social's sign-in is the engine stand-in's.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Makes Play Games the social platform.</summary>
        public static void Activate() => Debug.Output.WriteLine("[playgames] activated");
    }
}
