/*
 * Runs at startup to update saved data according to the game version last played. If that version
 * is below 0.7.202, all saved data is wiped. If it is below 0.8.430, only control schemes and
 * graphics quality are reset. Either reset shows a popup explaining it. An empty or null last
 * version skips every reset, and in all cases the current version is then stored and the options
 * saved.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using UnityEngine;
namespace Holoville.GameLib
{
    public class UpdateSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
    {
        public void Init() { }

        protected void Start()
        {
            Debug.Log("Last played version: " + Vars.options.lastPlayedVersion);
            string lastPlayedVersion = Vars.options.lastPlayedVersion;
            if (!string.IsNullOrEmpty(lastPlayedVersion)) {
                string hiddenMsg = "^2Update v" + Vars.Version + "^0\n";
                // Thresholds are checked oldest first and only one branch runs. For example,
                // 0.7.100 gets the full reset and 0.8.100 only the partial one.
                if (lastPlayedVersion.IsLowerVersionThan("0.7.202")) {
                    GUISystem.ShowPopupDialog(hiddenMsg + "Sorry: all saved data had to be reset!\nYou'll have to ^3create new players^0");
                    ResetAllData();
                } else if (lastPlayedVersion.IsLowerVersionThan("0.8.430")) {
                    GUISystem.ShowPopupDialog(hiddenMsg + "Sorry: your control schemes and graphic quality had to be reset!\nYou'll have to customize them again");
                    ResetControlSchemes();
                    ResetGraphicsQuality();
                }
            }
            // Saving the current version means the next launch compares against it, so each reset
            // runs at most once per upgrade.
            ApplyCurrentVersionAndSave();
        }

        public override void Destroy()
        {
            if (destroyed) return;
            base.Destroy();
        }

        private void ApplyCurrentVersionAndSave()
        {
            Vars.options.lastPlayedVersion = Vars.Version;
            SaveManager.SaveAdditionalOptions();
        }

        /// <summary>
        /// Deletes the saved files and also resets options, players, stats and inputs in memory, so
        /// older values held in memory are not saved back.
        /// </summary>
        private void ResetAllData()
        {
            SaveManager.DeleteAllSavedData();
            Vars.options.Reset();
            PlayersSystem.Reset();
            StatsAndAchievementsSystem.Reset();
            InputManager.ResetInputs();
        }

        private void ResetControlSchemes()
        {
            // Delete Control schemes with no backup (so new ones will be created)
            SaveManager.DeleteControlSchemes();
            InputManager.ResetInputs();
        }

        private void ResetGraphicsQuality()
        {
            SaveManager.DeleteGraphicQuality();
            // Restores High after the saved quality setting is deleted.
            Vars.options.graphicsQuality = GraphicsQuality.High;
        }
    }
}
