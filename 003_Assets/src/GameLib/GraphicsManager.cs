/*
 * Applies the graphics options to Unity's quality settings. Init applies them once and then
 * listens for option changes, reapplying only when the graphics quality has changed. Each quality
 * choice maps to a preset index, and the frame rate settings are written right after the preset so
 * they take effect over whatever the preset sets.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using UnityEngine;

namespace Holoville.GameLib
{
    /// <summary>
    /// Sets relative systems to accomodate graphic options.
    /// </summary>
    public class GraphicsManager : ISystem
    {
        #region CONSTS
        /// <summary>
        /// Indices into the project's quality level list, one for each GraphicsQuality choice.
        /// </summary>
        const int _QualityLowestPresetIndex = 6; // As defined in QualityManager
        const int _QualityLowPresetIndex = 7; // As defined in QualityManager
        const int _QualityMediumPresetIndex = 8; // As defined in QualityManager
        const int _QualityHighPresetIndex = 9; // As defined in QualityManager
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// INTERNAL. To be used exclusively by the GameLib.
        /// </summary>
        public void Init()
        {
            SetGraphicsQuality();

            GameOptions.GameOptionsEvent += GameOptionsEventHandler;
        }

        #endregion

        #region METHODS

        static void SetGraphicsQuality()
        {
            int index;
            switch (Vars.options.graphicsQuality)
            {
            case GraphicsQuality.High:
                index = _QualityHighPresetIndex;
                break;
            case GraphicsQuality.Medium:
                index = _QualityMediumPresetIndex;
                break;
            case GraphicsQuality.Lowest:
                index = _QualityLowestPresetIndex;
                break;
            default:
                // Low, and any value not listed above, both fall back to the Low preset.
                index = _QualityLowPresetIndex;
                break;
            }
            QualitySettings.SetQualityLevel(index, true);
            SetFps();
        }

        static void SetFps()
        {
            // A forceFps of 0 or more overrides the options, turning vsync off and targeting that
            // frame rate. Otherwise vsync uses one sync per frame or none, and the limiter caps
            // the rate at 60, while -1 removes the target.
            if (Vars.options.forceFps > -1) {
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = Vars.options.forceFps;
            } else {
                QualitySettings.vSyncCount = Vars.options.vsync ? 1 : 0;
                Application.targetFrameRate = Vars.options.fpsLimiter ? 60 : -1;
            }
        }

        #endregion

        #region EVENT HANDLERS

        void GameOptionsEventHandler(GameOptionsEventArgs e)
        {
            switch (e.type) {
            case GameOptionsEventArgs.EType.Change:
                if (e.graphicsQualityChanged) SetGraphicsQuality();
                break;
            }
        }

        #endregion
    }
}
