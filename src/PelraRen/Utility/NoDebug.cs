using System.Diagnostics;

namespace PelraRen.Utility
{
    /// <summary>
    /// Debug checks and logs that forward to UnityEngine.Debug in debug builds; without DEBUG the
    /// calls, and the work of building their messages, vanish.
    /// </summary>
    public static class NoDebug
    {
        [Conditional("DEBUG")]
        public static void Assert(bool condition, string message)
        {
            UnityEngine.Debug.Assert(condition, message);
        }

        [Conditional("DEBUG")]
        public static void Assert(bool condition, string message, UnityEngine.Object context)
        {
            UnityEngine.Debug.Assert(condition, message, context);
        }

        [Conditional("DEBUG")]
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
