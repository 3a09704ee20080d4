using UnityEngine;

namespace PelraRen.Utility
{
    public static class ConsoleUtility
    {
        /// <summary>
        /// Clears the console, so what is logged next stands alone.
        /// </summary>
        public static void Clear()
        {
            Debug.ClearDeveloperConsole();
        }
    }
}
