/*
 * Drives the in-game pause menu with one reusable HOTween Sequence that slides three panels in
 * from off-screen and fades the background in. Playing the sequence forward opens the menu and
 * playing it backwards closes it. Start builds the sequence, hides the panel and hooks screen,
 * options-panel and button events. Show then picks the direction, the sequence's OnComplete
 * enables the buttons and menu navigation, and OnShowRewinded hides the object and reports the
 * stored close command through MenuCommand. A screen change rebuilds the sequence for the new
 * resolution, and Destroy undoes every subscription Start made and kills the sequence.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    using HOTween = Holoville.HOTween.HOTween;

    /// <summary>
    /// Gameplay pause menu.
    /// </summary>
    public class GameplayPausePanel : ABSDestroyableMonoBehaviour
    {
        #region Events

        /// <summary>
        /// Dispatched when some action needs to be performed in response to a MenuCommand.
        /// </summary>
        public event MenuCommandDelegate MenuCommand;

        /// <summary>
        /// Raises MenuCommand only when at least one listener is attached, so dispatching with no
        /// subscribers does nothing.
        /// </summary>
        void DispatchMenuCommand(MenuCommandArgs e)
        {
            if (MenuCommand != null) MenuCommand(e);
        }

        #endregion

        #region Inspector

        [SerializeField] private GameObject _background;
        [SerializeField] OptionsPanel _optionsPanel;

        [SerializeField]  private Transform _upperPanelTrans;
        [SerializeField]  private Transform _middlePanelTrans;
        [SerializeField]  private Transform _lowerPanelTrans;
        [SerializeField]  private HOtk2dButton _backHomeButton;
        [SerializeField]  private HOtk2dButton _restartButton;
        [SerializeField]  private HOtk2dButton _resumeButton;

        #endregion

        #region Variables

        /// <summary>
        /// Command reported once the closing animation has fully rewound; Show(true) and the resume
        /// button both set it to Resume.
        /// </summary>
        MenuCommandArgs.EType _onCloseCommand;

        IHOtk2dSlicedSprite _backgroundSprite;
        /// <summary>
        /// Used both for opening (played forward) and for closing (played backwards);
        /// AutoKill(false) keeps it alive after each play so it can be replayed.
        /// </summary>
        Sequence _showTween;

        HOtk2dButton[] _buttons;

        #endregion

        #region Properties

        /// <summary>
        /// True if the panel is shown or being shown.
        /// </summary>
        public bool shown { get; private set; }

        /// <summary>
        /// True if the panel is tweening.
        /// </summary>
        public bool isTweening { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The array is built here so it exists before Start subscribes each button and before
        /// Destroy unsubscribes them.
        /// </summary>
        void Awake()
        {
            _buttons = new HOtk2dButton[]{ _backHomeButton, _restartButton, _resumeButton };
        }

        void Start()
        {
            _backgroundSprite = _background.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;

            // ScreenSetup has to run before the panel is hidden because it creates _showTween;
            // until then _showTween is null and Show ignores every call.
            ScreenSetup();
            EnableButtons(false);
            gameObject.SetActive(false);

            ScreenManager.ScreenEvent += ScreenEventHandler;

            _optionsPanel.ChangeStateEvent += OptionsPanelChangeHandler;

            foreach (HOtk2dButton b in _buttons) b.Press += ButtonPressHandler;
        }

        /// <summary>
        /// Opens / closes the menu.
        /// </summary>
        /// <param name="doShow">If TRUE shows the panel, otherwise closes it.</param>
        public void Show(bool doShow)
        {
            // Ignores a request for the state the panel is already in, and any call made before
            // Start has built the sequence.
            if (shown == doShow || _showTween == null) return;

            shown = doShow;
            isTweening = true;

            if (doShow) {
                gameObject.SetActive(true);
                _onCloseCommand = MenuCommandArgs.EType.Resume;
                _showTween.PlayForward();
            } else {
                // Buttons are disabled as soon as closing starts, and on opening they are only
                // enabled by the sequence's OnComplete, so they do not respond while the panels
                // slide.
                EnableButtons(false);
                _showTween.PlayBackwards();
            }
            GameplaySystem.DispatchGameplayEvent(new GameplayEventArgs(
                doShow ? GameplayEventArgs.EType.OpenPauseMenu : GameplayEventArgs.EType.ClosePauseMenu
            ));
        }

        /// <summary>
        /// Called by the sequence when a backwards play reaches its start. Only here is the object
        /// deactivated, so the closing animation stays visible, and then the stored command is
        /// dispatched, for example Resume after the resume button.
        /// </summary>
        public void OnShowRewinded()
        {
            isTweening = false;
            gameObject.SetActive(false);
            DispatchMenuCommand(new MenuCommandArgs(_onCloseCommand));
        }

        /// <summary>
        /// Called when the panel needs to be definitely disposed.
        /// </summary>
        public override void Destroy()
        {
            if (destroyed) return;

            // ScreenManager.ScreenEvent is static, so if the handler stayed attached the event
            // would keep this component referenced and keep calling it after destruction.
            ScreenManager.ScreenEvent -= ScreenEventHandler;

            if (_optionsPanel != null) _optionsPanel.ChangeStateEvent -= OptionsPanelChangeHandler;

            foreach (HOtk2dButton b in _buttons) b.Press -= ButtonPressHandler;

            if (_showTween != null) {
                _showTween.Kill();
                _showTween = null;
            }

            base.Destroy();
        }

        void EnableButtons(bool doEnable)
        {
            foreach (HOtk2dButton b in _buttons) b.enabled = doEnable;
            _optionsPanel.Enable(doEnable);
            // Enabling hands menu navigation to the "BT Resume" control under this panel;
            // disabling turns navigation off for every menu.
            if (doEnable) HOMenuControlSystem.Activate(transform, "BT Resume", false);
            else HOMenuControlSystem.DeactivateAll();
        }

        /// <summary>
        /// Sets all panels and tweens.
        /// </summary>
        void ScreenSetup()
        {
            // The background is made 6 units larger than the screen on both axes, for example 1926
            // x 1086 on a 1920 x 1080 screen.
            _backgroundSprite.dimensions = new Vector2(Screen.width + 6, Screen.height + 6);

            if (_showTween != null) {
                // Clearing OnComplete before completing the old sequence stops Complete from
                // calling EnableButtons(true) on a menu that may be hidden.
                _showTween.ApplyCallback(CallbackType.OnComplete, null, null);
                _showTween.Complete();
                _showTween.Kill();
            }
            const EaseType EASE = EaseType.EaseOutQuart;
            // Time-scale-independent updates let the animation play whatever value Time.timeScale
            // has while the game is paused.
            _showTween = new Sequence(new SequenceParms()
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .AutoKill(false)
                .OnRewinded(OnShowRewinded)
                .OnComplete(
                    delegate() {
                        isTweening = false;
                        EnableButtons(true);
                    }
                )
            );
            // From tweens start at the given value and move to the current layout. On a
            // 1080-pixel-tall screen the upper panel starts at y = 864, the lower panel at y =
            // -864, and the middle panel at x = 0.8 times the screen width.
            _showTween.Append(HOTween.From(_upperPanelTrans, 0.3f,
                new TweenParms().Prop("localPosition", new PlugVector3Y(Screen.height * 0.8f)).Ease(EASE)
            ));
            // Inserting at time 0 makes all four 0.3 second tweens run together, so the whole
            // sequence lasts 0.3 seconds.
            _showTween.Insert(0, HOTween.From(_middlePanelTrans, 0.3f,
                new TweenParms().Prop("localPosition", new PlugVector3X(Screen.width * 0.8f)).Ease(EASE)
            ));
            _showTween.Insert(0, HOTween.From(_lowerPanelTrans, 0.3f,
                new TweenParms().Prop("localPosition", new PlugVector3Y(-Screen.height * 0.8f)).Ease(EASE)
            ));
            _showTween.Insert(0, HOTween.From(_backgroundSprite, 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0))));

            // If the game is already in the pause menu when the sequence is rebuilt, it jumps
            // straight to the open layout. That also fires OnComplete and re-enables the buttons.
            if (GameplaySystem.gameplayState == GameplayState.PauseMenu) _showTween.Complete();
        }

        #endregion

        #region Event Listeners

        private void ScreenEventHandler(ScreenEventArgs e)
        {
            switch (e.type) {
            case ScreenEventArgs.EType.Changed:
                ScreenSetup();
                // After a rebuild, menu focus moves to the "BT Apply" control under this panel.
                HOMenuControlSystem.Activate(transform, "BT Apply", true);
                break;
            }
        }

        private void OptionsPanelChangeHandler(ChangeStateEventArgs e)
        {
            switch (e.type) {
            case ChangeStateEventArgs.EType.Change:
                OptionsPanel panel = e.target as OptionsPanel;
                // Focus moves only while the options panel is visible: to "BT Cancel" in the
                // customize-controls state, and to "BT CustomizeControls" in any other state.
                if (panel.gameObject.activeInHierarchy) {
                    switch (panel.state) {
                    case OptionsPanel.State.CustomizeControls:
                        HOMenuControlSystem.Activate(transform, "BT Cancel", true);
                        break;
                    default:
                        HOMenuControlSystem.Activate(transform, "BT CustomizeControls", true);
                        break;
                    }
                }
                break;
            }
        }

        private void ButtonPressHandler(HOtk2dButtonEvent e)
        {
            // Only button releases trigger an action; presses are ignored.
            if (e.type != HOtk2dButtonEventType.Release) return;
            if (e.target == _resumeButton) {
                _onCloseCommand = MenuCommandArgs.EType.Resume;
                Show(false);
                return;
            }
            if (e.target == _restartButton) {
                // Restart and back-home restore the default time scale from the options and
                // dispatch their command at once, without playing the closing animation.
                Time.timeScale = Vars.options.defaultTimeScale;
                DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.Restart));
                return;
            }
            if (e.target == _backHomeButton) {
                Time.timeScale = Vars.options.defaultTimeScale;
                DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.BackHome));
            }
        }

        #endregion
    }
}
