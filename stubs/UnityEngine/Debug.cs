// Stand-in for the Unity engine: Debug, printing one line a message.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the messages go (default Console.Out).</summary>
        public static TextWriter Output = Console.Out;
        public static void Log(object message) => Output.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Output.WriteLine("[warning] " + (message ?? "Null"));
        public static void LogError(object message) => Output.WriteLine("[error] " + (message ?? "Null"));
        public static void LogException(Exception exception) => Output.WriteLine("[exception] " + exception);
    }
}
