/*
 * Passes each message straight to Unity's Debug log at the matching level: plain, warning or
 * error.
 */
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// The game's logger; writes through Debug.
    /// </summary>
    public static class GoTrianLog
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
