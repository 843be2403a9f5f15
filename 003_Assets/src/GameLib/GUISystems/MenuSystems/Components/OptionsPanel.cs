/*
 * Options menu panel that copies the saved user options into its buttons and volume slider at
 * Start, then writes changes back to Vars.options and saves them. It has two views, the main
 * options and controls customization, and ChangeState swaps between them. Every view switch, and
 * every layout change reported by the customization panel, is announced through ChangeStateEvent.
 * Enable resets to the main view and passes the enable flag on to the screen settings and
 * customization panels. The listeners added in Start are removed in Destroy through the same
 * _buttons array built in Awake.
 */
using Holoville.GameCore;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    /// <summary>
    /// Contains all buttons etc for the Options menu.
    /// </summary>
    public class OptionsPanel : ABSDestroyableMonoBehaviour, IPanel
    {
        #region EVENTS

        public event ChangeStateEventDelegate ChangeStateEvent;
        /// <summary>
        /// Raises the event only when there is a subscriber, since invoking a null delegate would
        /// throw.
        /// </summary>
        void DispatchChangeStateEvent(ChangeStateEventArgs e) { if (ChangeStateEvent != null) ChangeStateEvent(e); }

        #endregion

        #region ENUMS & STRUCTS
        public enum State { Main, CustomizeControls }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Starts as Main, the enum's default value, before any ChangeState call.
        /// </summary>
        public State state { get; private set; }
        #endregion

        #region EDITOR VARS

        [SerializeField]
        HOtk2dButton _soundOnButton = null,
                     _soundOffButton = null,
                     _qualityLowestButton = null,
                     _qualityLowButton = null,
                     _qualityMediumButton = null,
                     _qualityHighButton = null,
                     _vsyncButton = null,
                     _fpsLimiterButton = null,
                     _btCustomizeControls = null,
                     _btDeleteSavedData = null;
        [SerializeField]
        Slider _volumeSlider = null;
        [SerializeField]
        Transform _mainStateContainer = null,
                  _customizeControlsStateContainer = null,
                  _deleteSaveDataContainer = null;
        [SerializeField]
        ScreenSettingsPanel _screenSettingsPanel = null;
        [SerializeField]
        CustomizeControlsPanel _customizeControlsPanel = null;

        #endregion

        #region VARS

        /// <summary>
        /// Every serialized button, built in Awake so that Start and Destroy subscribe and
        /// unsubscribe the same set.
        /// </summary>
        HOtk2dButton[] _buttons;
        CheckboxButton _fpsLimiterCheckbox;

        #endregion

        #region METHODS
        // ║════════════════════════════════════════════╣ MONOBEHAVIOUR ╠═══════════════╗

        void Awake()
        {
            _buttons = new [] { _soundOnButton, _soundOffButton, _qualityLowestButton, _qualityLowButton, _qualityMediumButton, _qualityHighButton, _vsyncButton, _fpsLimiterButton, _btCustomizeControls, _btDeleteSavedData };
            _fpsLimiterCheckbox = _fpsLimiterButton.GetComponent<CheckboxButton>();
        }

        void Start()
        {
            _mainStateContainer.gameObject.SetActive(true);
            _customizeControlsStateContainer.gameObject.SetActive(true);
            // The delete saved data section is offered only while the game is in the Home state.
            _deleteSaveDataContainer.gameObject.SetActive(Vars.gameState == GameState.Home);
            // Set sound
            if (Vars.options.soundOn) _soundOnButton.ToggleOn(true);
            else _soundOffButton.ToggleOn(true);
            // Set volume
            _volumeSlider.SetPercentage(Vars.options.generalVolume);
            // Set vsync
            if (Vars.options.vsync) _vsyncButton.ToggleOn(true);
            else _vsyncButton.ToggleOff(true);
            // Set fpsLimiter
            if (Vars.options.fpsLimiter) _fpsLimiterButton.ToggleOn(true);
            else _fpsLimiterButton.ToggleOff(true);
            // Set other buttons
            switch (Vars.options.graphicsQuality) {
            case GraphicsQuality.Lowest: _qualityLowestButton.ToggleOn(); break;
            case GraphicsQuality.Low: _qualityLowButton.ToggleOn(); break;
            case GraphicsQuality.Medium: _qualityMediumButton.ToggleOn(); break;
            case GraphicsQuality.High: _qualityHighButton.ToggleOn(); break;
            }
            // Set other stuff
            _fpsLimiterButton.gameObject.SetActive(!Vars.options.vsync);
            // The customization container, activated earlier in Start, is hidden now, so the panel
            // opens on the main view to match the initial Main state.
            _customizeControlsStateContainer.gameObject.SetActive(false);
            // Add listeners
            _volumeSlider.SliderEvent += VolumeSliderEventHandler;
            foreach (HOtk2dButton bt in _buttons) {
                // Each button reports both Select and Press through ButtonHandler, which acts only
                // on Press and Release.
                bt.Select += ButtonHandler;
                bt.Press += ButtonHandler;
            }
            _customizeControlsPanel.PanelEvent += CustomizeControlsPanelEventHandler;
        }

        public void Enable(bool doEnable)
        {
            // Because state starts as Main, the first Enable call returns early from ChangeState
            // and dispatches no event; later calls bring the panel back to Main from the
            // customization view.
            ChangeState(State.Main);
            _screenSettingsPanel.Enable(doEnable);
            _customizeControlsPanel.Enable(doEnable);
        }

        public override void Destroy()
        {
            if (destroyed) return;

            _volumeSlider.SliderEvent -= VolumeSliderEventHandler;
            foreach (HOtk2dButton bt in _buttons) {
                bt.Select -= ButtonHandler;
                bt.Press -= ButtonHandler;
            }
            _customizeControlsPanel.PanelEvent -= CustomizeControlsPanelEventHandler;

            base.Destroy();
        }

        #endregion

        #region PRIVATE METHODS
        // ║════════════════════════════════════════════╣ METHODS ╠═══════════════╗

        void ChangeState(State newState)
        {
            // Returns before any container or event work when the state is unchanged, so repeated
            // calls dispatch nothing.
            if (state == newState) return;

            state = newState;
            switch (newState) {
            case State.CustomizeControls:
                _mainStateContainer.gameObject.SetActive(false);
                _customizeControlsStateContainer.gameObject.SetActive(true);
                // The customization panel is reset each time that view is entered.
                _customizeControlsPanel.Reset();
                break;
            default:
                _mainStateContainer.gameObject.SetActive(true);
                _customizeControlsStateContainer.gameObject.SetActive(false);
                break;
            }

            // Sent after the containers are swapped, so listeners see the new state.
            DispatchChangeStateEvent(new ChangeStateEventArgs(ChangeStateEventArgs.EType.Change, this));
        }

        #endregion

        #region EVENT HANDLERS

        void VolumeSliderEventHandler(SliderEventArgs e)
        {
            switch (e.type) {
            case SliderEventArgs.EType.Dragging:
                // While the slider is dragged, the volume updates live without saving; only the
                // final Change writes the options to storage.
                Vars.options.generalVolume = e.percentage;
                break;
            case SliderEventArgs.EType.Change:
                Vars.options.generalVolume = e.percentage;
                SaveManager.SaveUserOptions();
                break;
            }
        }

        void CustomizeControlsPanelEventHandler(PanelEventArgs e)
        {
            switch (e.type) {
            case PanelEventArgs.EType.Applied:
            case PanelEventArgs.EType.Canceled:
                // Both applying and canceling customization return to the main view.
                ChangeState(State.Main);
                break;
            case PanelEventArgs.EType.LayoutChange:
                // Layout changes inside the customization panel are passed on as a state change
                // without switching views.
                DispatchChangeStateEvent(new ChangeStateEventArgs(ChangeStateEventArgs.EType.Change, this));
                break;
            }
        }

        void ButtonHandler(HOtk2dButtonEvent e)
        {
            switch (e.type) {
            case HOtk2dButtonEventType.Press:
                // Press handles the exclusive choices: sound on or off and the four quality
                // levels. Saving runs on every Press, whichever button it came from.
                if (e.target == _soundOnButton) Vars.options.soundOn = true;
                else if (e.target == _soundOffButton) Vars.options.soundOn = false;
                else if (e.target == _qualityLowestButton) Vars.options.graphicsQuality = GraphicsQuality.Lowest;
                else if (e.target == _qualityLowButton) Vars.options.graphicsQuality = GraphicsQuality.Low;
                else if (e.target == _qualityMediumButton) Vars.options.graphicsQuality = GraphicsQuality.Medium;
                else if (e.target == _qualityHighButton) Vars.options.graphicsQuality = GraphicsQuality.High;
                SaveManager.SaveUserOptions();
                break;
            case HOtk2dButtonEventType.Release:
                // Release handles opening the customization view, the two toggles and data
                // deletion; each toggle copies the button's selected value into the options.
                if (e.target == _btCustomizeControls) ChangeState(State.CustomizeControls);
                else if (e.target == _vsyncButton) {
                    Vars.options.vsync = _vsyncButton.selected;
                    SaveManager.SaveUserOptions();
                    // The fps limiter is shown only while vsync is off, the same rule Start
                    // applies.
                    _fpsLimiterButton.gameObject.SetActive(!Vars.options.vsync);
                }
                else if (e.target == _fpsLimiterButton) {
                    Vars.options.fpsLimiter = _fpsLimiterButton.selected;
                    SaveManager.SaveUserOptions();
                }
                else if (e.target == _btDeleteSavedData) {
                    // Deletion needs two confirmations, and the inner dialog is opened only from
                    // the first dialog's YES callback.
                    GUISystem.ShowPopupDialog("This will ^2delete all your local saved data^0.\nTo delete the whole player, use the ^2Players menu^0\n\nAre you sure you want to continue?", "YES", "CANCEL", ()=> {
                        GUISystem.ShowPopupDialog("You will lose all your scores and achievements.\n\n^2Are you absolutely sure?^0", "YES", "CANCEL", ()=> {
                            // Delete data
                            SaveManager.DeleteStats(PlayersSystem.currPlayer);
                            // After the final YES, the current player's stats are deleted, the
                            // stats system is reset, stats are reloaded for that player, and the
                            // Home level is loaded again.
                            StatsAndAchievementsSystems.StatsAndAchievementsSystem.Reset();
                            SaveManager.LoadStats(PlayersSystem.currPlayer);
                            Game.LoadLevel(LevelId.Home);
                        });
                    });
                }
                break;
            }
        }

        #endregion

    }
}
