using UnityEngine;

namespace Holoville.GameCore
{
    /// <summary>
    /// Game log console
    /// </summary>
    public static class GameConsole
    {
        /// <summary>
        /// If <c>FALSE</c> nothing is logged
        /// </summary>
        public static bool isEnabled;

        /// <summary>
        /// Logs the given message, if the console is enabled
        /// </summary>
        public static void Log(string message)
        {
            // isEnabled starts false, so nothing is logged until it is set.
            if (isEnabled) Debug.Log(message);
        }
    }
}
