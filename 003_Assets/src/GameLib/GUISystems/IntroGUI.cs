/*
 * Drives the intro screen: a main panel with a continue button, plus a player creation panel and a
 * fullscreen prompt panel that replace it when needed. Start shows only the main panel and
 * subscribes to button presses and player system events, and Destroy removes those same
 * subscriptions. Continuing goes to player creation when there is no current player or the options
 * ask for it, then to the fullscreen prompt on a windowed web player, and otherwise loads the Home
 * level. Each panel switch blocks interaction until its pop-in animation ends.
 */
using Holoville.GameCore;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.GameLib.GUISystems
{
    /// <summary>
    /// Manages the main GUI.
    /// </summary>
    public class IntroGUI : Core.Bases.ABSDestroyableMonoBehaviour
    {

        #region EDITOR VARS

        [SerializeField]
        Transform _mainPanel;
        [SerializeField]
        Transform _fullScreenPanel;
        [SerializeField]
        Transform _createPlayerPanel;
        [SerializeField]
        HOtk2dButton _btContinueMain;
        [SerializeField]
        HOtk2dButton _btContinueFinal;
        [SerializeField]
        HOtk2dButton _btFullscreen;

        #endregion

        #region VARS

        /// <summary>
        /// All three panels, used to hide every panel except the one being shown.
        /// </summary>
        Transform[] _panels;

        #endregion

        #region METHODS
        // ╔════════════════════════════════════════════╣ INIT & DESTROY ╠═══════════════╗
        
        void Start()
        {
            _panels = new Transform[] { _mainPanel, _fullScreenPanel, _createPlayerPanel };
            foreach (Transform t in _panels) {
                if (t != _mainPanel) t.gameObject.SetActive(false);
            }
            _mainPanel.gameObject.SetActive(true);

            PlayersSystem.PlayersEvent += PlayersEventHandler;
            _btContinueMain.Press += ButtonEventHandler;
            _btContinueFinal.Press += ButtonEventHandler;
            _btFullscreen.Press += ButtonEventHandler;
        }

        public override void Destroy()
        {
            // Guard so a second Destroy call does not unsubscribe again or repeat the base
            // cleanup.
            if (destroyed) return;

            PlayersSystem.PlayersEvent -= PlayersEventHandler;
            _btContinueMain.Press -= ButtonEventHandler;
            _btContinueFinal.Press -= ButtonEventHandler;
            _btFullscreen.Press -= ButtonEventHandler;
            
            base.Destroy();
        }

        // ╔════════════════════════════════════════════╣ CONTENT ╠═══════════════╗

        void ShowSecondaryContent(Transform trans)
        {
            // Stays off until the scale tween below completes, and ButtonEventHandler ignores
            // presses while it is off, so panel buttons cannot fire mid-animation.
            InteractivityManager.interactivityEnabled = false;

            foreach (Transform t in _panels) {
                if (t != trans) t.gameObject.SetActive(false);
            }
            trans.gameObject.SetActive(true);
            // Extra
            CreatePlayerPanel cpp = trans.GetComponent<CreatePlayerPanel>();
            // When the shown panel has a CreatePlayerPanel, it is enabled every time the panel is
            // shown. The panel then animates from a tenth of its scale back to its current scale.
            if (cpp != null) cpp.Enable(true);
            // Animate
            HOTween.HOTween.From(trans, 0.5f, new TweenParms()
                         .Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f))
                         .Ease(EaseType.EaseOutElastic, 0.2f, 0.1f)
                         .OnComplete(()=> InteractivityManager.interactivityEnabled = true)
            );
        }

        #endregion

        #region EVENT HANDLERS

        void PlayersEventHandler(PlayersEventArgs e)
        {
            switch (e.type) {
            case PlayersEventArgs.EType.PlayerCreated:
                // The newly created player becomes current first, and then the same fullscreen
                // check the continue button uses decides between the fullscreen prompt and Home.
                PlayersSystem.currPlayer = e.player;
                // Check if fullscreen is needed
                if (GameInfo.genericPlatformType == GameCore.Enums.GenericPlatformType.Webplayer && !ScreenManager.isFullscreen) {
                    ShowSecondaryContent(_fullScreenPanel);
                    break;
                }
                Game.LoadLevel(LevelId.Home);
                break;
            }
        }

        void ButtonEventHandler(HOtk2dButtonEvent e)
        {
            // Reads the flag that ShowSecondaryContent clears while a panel animates.
            if (!InteractivityManager.interactivityEnabled) return;

            switch (e.type) {
            case HOtk2dButtonEventType.Release:
                if (e.target == _btContinueMain) {
                    // Player creation takes priority and is shown even on a windowed web player;
                    // the fullscreen check happens later, in PlayersEventHandler, once the player
                    // is created.
                    if (PlayersSystem.currPlayer == null || Vars.options.askPlayerCreationAtStartup) {
                        ShowSecondaryContent(_createPlayerPanel);
                        return;
                    }
                    // Check if fullscreen is needed
                    if (GameInfo.genericPlatformType == GameCore.Enums.GenericPlatformType.Webplayer && !ScreenManager.isFullscreen) {
                        ShowSecondaryContent(_fullScreenPanel);
                        return;
                    }
                    Game.LoadLevel(LevelId.Home);
                }
                else if (e.target == _btContinueFinal) Game.LoadLevel(LevelId.Home);
                else if (e.target == _btFullscreen) ScreenManager.GoFullscreen();
                break;
            }
        }

        #endregion

    }
}
