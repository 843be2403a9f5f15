/*
 * Filters the pool system's console output through one shared debug mode and prefixes each message
 * with the library name; warnings show unless the mode is Off.
 */
using UnityEngine;

namespace Holoville.HOPoolOperatorV2.Core
{
    /// <summary>
    /// Debug options of the pool system
    /// </summary>
    internal static class PMDebug
    {
        static DebugMode _debugMode = DebugMode.WarningsOnly;

        internal static bool initialized { get; private set; }
        internal static bool showDebugControls;
        internal static DebugMode debugMode {
            get { return _debugMode; }
            set {
                _debugMode = value;
                // Setting any mode, even the default one, marks the mode as chosen.
                initialized = true;
            }
        }

        internal static void LogWarning(string message)
        {
            if (_debugMode != DebugMode.Off) Debug.LogWarning("HOPoolOperatorV2 :: " + message);
        }

        internal static void Log(string message)
        {
            // Relies on the enum's order: only modes declared at or after Normal log.
            if (_debugMode >= DebugMode.Normal) Debug.Log("HOPoolOperatorV2 :: " + message);
        }
    }
}
