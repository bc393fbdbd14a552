// Stand-in for the Facebook SDK: initialising and logging app events, printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static FB() { PlayerLoop.OnReset += () => IsInitialized = false; }

        static void Print(string line) => Debug.Output.WriteLine("[facebook] " + line);

        /// <summary>Initialises; calls back next frame.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // onHideUnity is ignored in this stub, whereas the real SDK calls it when Facebook's
            // own screens cover or uncover the game.
            Print("init");
            PlayerLoop.After(0, () =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() => Print("app activated");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string text = logEvent + (valueToSum.HasValue ? " " + valueToSum : "");
            if (parameters != null) text += " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}";
            // This stub only prints the event, whereas the real SDK sends it to Facebook.
            Print("event " + text);
        }
    }
}
