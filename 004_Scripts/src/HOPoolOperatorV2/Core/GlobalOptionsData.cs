#if UNITY_5_4_OR_NEWER
using UnityEngine;

namespace Holoville.HOPoolOperatorV2.Core
{
    internal class GlobalOptionsData : ScriptableObject
    {
        #region Constants

        const string _EditorFileName = "-HOPoolOperatorV2GlobalOptions.asset";

        #endregion

        #region Public fields

        public const string ADBFile = "Assets/" + _EditorFileName;

        public DebugMode debugMode = DebugMode.WarningsOnly;
        public bool showDebugControls = true;

        #endregion
    }
}
#endif
