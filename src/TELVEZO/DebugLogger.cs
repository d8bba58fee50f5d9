using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Writes the game's log lines to the console, each with an optional tag.
    /// </summary>
    public static class DebugLogger
    {
        public static void Log(string message, string tag = "") => Debug.Log(Format(message, tag));

        public static void LogError(string message, string tag = "") => Debug.LogError(Format(message, tag));

        static string Format(string message, string tag) => string.IsNullOrEmpty(tag) ? message : "[" + tag + "] " + message;
    }
}
