// Stand-in for the Unity engine: Application, SystemInfo, Resources (the prefab registry the host fills).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string version = "1.0";
        public static int targetFrameRate = 30;
        public static bool isShowingSplashScreen => false;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set by Quit: the host ends its loop.</summary>
        public static bool QuitRequested;
        /// <summary>The data folder (a host setting); PlayerPrefs keep their file there.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");

        /// <summary>Sends OnApplicationQuit to every MonoBehaviour, then asks the host to end.</summary>
        public static void Quit()
        {
            PlayerLoop.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }
        /// <summary>Does nothing, as on the phones the game is built for.</summary>
        public static void CancelQuit() { }
        public static void OpenURL(string url) => Debug.Output.WriteLine("[url] " + url);
    }

    public static class SystemInfo
    {
        /// <summary>The device id (a host setting).</summary>
        public static string deviceUniqueIdentifier { get; set; } = "device-1";
    }

    /// <summary>The prefabs, registered by name by the host.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Registers an asset; a GameObject becomes a prefab: out of the scene, active, never awoken.</summary>
        public static void Register(string name, Object asset)
        {
            if (asset is GameObject g) { MarkAsset(g); g._active = true; }
            registry[name] = asset;
        }
        static void MarkAsset(GameObject g)
        {
            g.asset = true;
            foreach (var t in g.transform.children) MarkAsset(t.gameObject);
        }
        public static Object Load(string path) => registry.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            return o as T ?? (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)g.GetComponent(typeof(T)) : null);
        }
    }
}
