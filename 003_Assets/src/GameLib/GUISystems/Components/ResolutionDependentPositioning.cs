/*
 * Runs once at Start on screens under 600 pixels tall, moving this object along Y, or moving each
 * direct child instead when _applyToChildren is set.
 */
using Holoville.GameCore.Extensions;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    /// <summary>
    /// Shifts up the gameobjects for screens shorter than 600 pixels.
    /// </summary>
    public class ResolutionDependentPositioning : MonoBehaviour {

        #region EDITOR VARS
        [SerializeField]
        bool _applyToChildren = false;
        #endregion

        #region METHODS
        // ║════════════════════════════════════════════╣ EVENTS ╠═══════════════╗

        void Start()
        {
            ApplyPositioning();
        }

        #endregion
        void ApplyPositioning()
        {
            if (Screen.height >= 600) return;

            int shiftY = Screen.height > 400 ? 120 : 160;
            // Example: a height of 500 gives 120 - 50 = 70, while a height of 400 uses 160 and
            // gives 160 - 100 = 60; the position is then shifted by minus that amount.
            int shiftAmount = shiftY - (int)((600 - Screen.height) * 0.50f);
            if (_applyToChildren) {
                foreach (Transform child in transform) child.ShiftPositionY(-shiftAmount);
            } else {
                transform.ShiftPositionY(-shiftAmount);
            }
        }
    }
}
