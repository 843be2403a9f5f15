/*
 * Shows the end-of-run screen, where the player can restart, go home or submit the score to an
 * online highscore list. The panel holds the run's score breakdown, totals, averages and a death
 * quote, and it slides in when asked. Start looks up the text meshes, builds the entrance sequence
 * through ScreenSetup, hides the panel and hooks the button and screen events, so Show only works
 * after Start has run. Show fills the texts and plays the sequence, and the buttons stay disabled
 * until that sequence completes. _state decides which of the upper and highscores panels
 * ScreenSetup shows, and SubmitHighscore is the only code that changes it. Restart and home
 * presses become MenuCommand instance events, while a submission is announced through the static
 * MenuEvent.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.QuoteSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    /// <summary>
    /// Manages the Gameover/Highscore panel.
    /// </summary>
    public class GameoverPanel : ABSDestroyableMonoBehaviour
    {
        #region Enuns
        
        /// <summary>
        /// Starts as GameOverScreen, the enum's default value. Only SubmitHighscore moves it to
        /// HighscoresScreen, so later screen rebuilds keep the highscores panel up after a
        /// submission.
        /// </summary>
        private enum State {
            GameOverScreen,
            HighscoresScreen
        }
        
        #endregion
        
        #region Events

        public event MenuCommandDelegate MenuCommand;
        void DispatchMenuCommand(MenuCommandArgs e)
        {
            if (MenuCommand != null) MenuCommand(e);
        }

        /// <summary>
        /// Static, so listeners hear a submission without holding a reference to any panel
        /// instance.
        /// </summary>
        public static event MenuEventDelegate MenuEvent;
        static void DispatchMenuEvent(MenuEventArgs e)
        {
            if (MenuEvent != null) MenuEvent(e);
        }

        #endregion

        #region Editable fields

        [SerializeField] private GameObject _background;
        [SerializeField] private Transform _upperPanelTrans;
        [SerializeField] private Transform _lowerPanelTrans;
        [SerializeField] private Transform _highscoresPanelTrans;
        [SerializeField] private Transform _quotePanelTrans;
        [SerializeField] private HOtk2dButton _backHomeButton;
        [SerializeField] private HOtk2dButton _restartButton;
        [SerializeField] private HOtk2dButton _submitScoreButton;
        [SerializeField] private GameObject _txtDistanceGO;
        [SerializeField] private GameObject _txtScoreSummaryDescrGO;
        [SerializeField] private GameObject _txtScoreSummaryGO;
        [SerializeField] private GameObject _txtTotalGO;
        [SerializeField] private GameObject _txtPreviousBestGO;
        [SerializeField] private GameObject _txtAvrgGO;
        [SerializeField] private GameObject _txtPreviousAvrgGO;
        [SerializeField] private GameObject _txtQuoteGO;
        [SerializeField] private Transform _contTotal;
        [SerializeField] private Transform _contAverage;
        [SerializeField] private GameObject _icoNewHighscore;
        [SerializeField] private GameObject _icoNewAverage;
        [SerializeField] private HighscoresPanel _highscoresPanel;

        #endregion
        
        #region Fields
		
		State _state;
        Sequence _showTween;
        HOtk2dButton[] _buttons;
        IHOtk2dSlicedSprite _backgroundSprite;
        IHOtk2dTextMesh _txtDistance;
        IHOtk2dTextMesh _txtScoreSummaryDescr;
        IHOtk2dTextMesh _txtScoreSummary;
        IHOtk2dTextMesh _txtTotal;
        IHOtk2dTextMesh _txtPreviousBest;
        IHOtk2dTextMesh _txtAvrg;
        IHOtk2dTextMesh _txtPreviousAvrg;
        IHOtk2dTextMesh _txtQuote;

		#endregion

        #region Unity and GUI Methods

        void Awake()
        {
            // Built in Awake so that Start, Destroy and EnableButtons can treat the three buttons
            // as one group.
            _buttons = new[] { _backHomeButton, _restartButton, _submitScoreButton };
        }

        void Start()
        {
            _txtDistance = _txtDistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtScoreSummaryDescr = _txtScoreSummaryDescrGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtScoreSummary = _txtScoreSummaryGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtTotal = _txtTotalGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtPreviousBest = _txtPreviousBestGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtAvrg = _txtAvrgGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtPreviousAvrg = _txtPreviousAvrgGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtQuote = _txtQuoteGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _backgroundSprite = _background.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;

            // Outside Paranoid difficulty both containers move up 32 units; Paranoid is the mode
            // that adds two extra rows to the score summary in FillPanels.
            if (Vars.options.gameDifficulty != GameDifficulty.Paranoid) 
            {
                _contTotal.transform.ShiftPositionY(32);
                _contAverage.transform.ShiftPositionY(32);
            }

            // ScreenSetup sizes _backgroundSprite and tweens it, so it must run after the
            // component lookups above.
            ScreenSetup();
            // The submit button is hidden for players without online access, and also in debug
            // mode.
            if (!PlayersSystem.currPlayer.hasOnlineAccess || Vars.options.isDebugMode) _submitScoreButton.gameObject.SetActive(false);

            // The panel starts hidden with its buttons disabled. Show reactivates the panel, and
            // only the show sequence's OnComplete enables the buttons.
            EnableButtons(false);
            gameObject.SetActive(false);

            // ScreenEvent is static, so Destroy must remove this handler or the manager would keep
            // calling a destroyed panel.
            ScreenManager.ScreenEvent += ScreenEventHandler;
            foreach (var button in _buttons) button.Press += ButtonPressHandler;
        }
        
        /// <summary>
        /// Shows the panel.
        /// </summary>
        public void Show()
        {
            // FillPanels writes every text before the sequence plays, so the panel slides in
            // already showing its final values.
            gameObject.SetActive(true);
            FillPanels();

            _showTween.PlayForward();
        }

        public override void Destroy()
        {
            // Guards against a second call unsubscribing the handlers and killing the sequence
            // twice.
            if (destroyed) return;

            ScreenManager.ScreenEvent -= ScreenEventHandler;
            foreach (var button in _buttons) button.Press -= ButtonPressHandler;

            // The sequence is built with AutoKill off, so it is never freed on its own and has to
            // be killed here.
            if (_showTween != null) 
            {
                _showTween.Kill();
                _showTween = null;
            }

            base.Destroy();
        }

        void EnableButtons(bool doEnable)
        {
            foreach (var button in _buttons) button.enabled = doEnable;
            if (doEnable) 
            {
                // Menu focus moves to the restart button only while no popup is open.
                if (!GUISystem.isPopupOpen) HOMenuControlSystem.Activate(transform, "BT Restart");
            } else {
                HOMenuControlSystem.DeactivateAll();
            }
        }

        void ScreenSetup()
        {
            // Six pixels larger than the screen in each direction; for example, a 1280x720 screen
            // gives a 1286x726 background.
            _backgroundSprite.dimensions = new Vector2(Screen.width + 6, Screen.height + 6);
            _highscoresPanelTrans.gameObject.SetActive(_state == State.HighscoresScreen);
            _upperPanelTrans.gameObject.SetActive(_state == State.GameOverScreen);
            // There are only two states, so these two panels are active in both of them.
            _lowerPanelTrans.gameObject.SetActive(_state == State.GameOverScreen || _state == State.HighscoresScreen);
            _quotePanelTrans.gameObject.SetActive(_state == State.GameOverScreen || _state == State.HighscoresScreen);

            // On a rebuild, the old sequence's OnComplete is cleared before Complete, so finishing
            // it does not enable the buttons. The old sequence is then killed and replaced.
            if (_showTween != null) 
            {
                _showTween.ApplyCallback(CallbackType.OnComplete, (TweenDelegate.TweenCallbackWParms)null, null);
                _showTween.Complete();
                _showTween.Kill();
            }
            
            EaseType ease = EaseType.EaseOutQuart;
            // Time-scale independent, so the entrance plays even when the game's time scale is
            // slowed or zero. AutoKill is off to keep the sequence alive for PlayForward in Show.
            _showTween = new Sequence(new SequenceParms()
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .AutoKill(false)
                .OnComplete(() => {
                    EnableButtons(true);
                })
            );
            // From tweens treat the current layout as the end point. The upper panel starts at
            // local y = 0.8 × screen height (480 on a 600-pixel screen) and eases into place, the
            // lower panel starts from the mirrored negative y, and the quote panel starts from the
            // left.
            _showTween.Append(HOTween.HOTween.From(_upperPanelTrans, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y(Screen.height * 0.8f)).Ease(ease)));
            _showTween.Insert(0, HOTween.HOTween.From(_lowerPanelTrans, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y(-Screen.height * 0.8f)).Ease(ease)));
            _showTween.Insert(0, HOTween.HOTween.From(_quotePanelTrans, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3X(-Screen.width * 0.8f)).Ease(ease)));
            // All four tweens are placed at time 0, so they run together for 0.3 seconds, and the
            // background fades in from fully transparent black.
            _showTween.Insert(0, HOTween.HOTween.From(_backgroundSprite, 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0))));
            // If the game is already over when the screen changes, the rebuilt sequence jumps to
            // its end so the visible panels stay where they are.
            if (GameplaySystem.gameplayState == GameplayState.GameOver) _showTween.Complete();
        }

        void FillPanels()
        {
            // Distance is scaled by 0.01 and truncated, while the line below shows it unscaled.
            // For example, 12,345 flown gives 123, so the TOURIST row shows X 123, SERIOUS
            // TRAVELLER shows (int)(123 × 0.2) = X 24 and TRAVEL HERO shows (int)(123 × 0.1) = X
            // 12.
            var distanceFlyed = (int)(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown() * 0.01f);
            _txtDistance.SetTextMesh(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown().ToString("N0"));
            // Labels and values are two separate text meshes matched line by line. Any row added
            // here needs a value at the same position in the next string, including the ^3 prefix
            // on the matching row.
            var str = "FLIER\n"
                + "GOAT\n"
                + "SNAKE\n"
                + "TOURIST\n"
                + "SERIOUS TRAVELLER\n"
                + "TRAVEL HERO\n"
                + "^3MAX MULTIPLIER\n"
                + "MAX SPEED MULTIPLIER";
            // Paranoid adds two label rows at the top, matched by the two smash bonus values put
            // in front of the value string below.
            if (Vars.options.gameDifficulty == GameDifficulty.Paranoid) str = "RAM\nBULL\n" + str;
            _txtScoreSummaryDescr.SetTextMesh(str);
            // The max speed multiplier uses the "#.#" format, which drops a leading zero (0.5
            // shows as .5) and prints no digits for zero. The max multiplier uses plain ToString.
            str = "X " + StatsAndAchievementsSystem.stats.GetCurrJumpGapBonuses().ToString("N0") + "\n"
                + "X " + StatsAndAchievementsSystem.stats.GetCurrJumpWallBonuses().ToString("N0") + "\n"
                + "X " + StatsAndAchievementsSystem.stats.GetCurrEvadeDividerBonuses().ToString("N0") + "\n"
                + "X " + distanceFlyed.ToString("N0") + "\n"
                + "X " + ((int)(distanceFlyed * 0.2f)).ToString("N0") + "\n"
                + "X " + ((int)(distanceFlyed * 0.1f)).ToString("N0") + "\n"
                + "^3X " + StatsAndAchievementsSystem.stats.GetCurrMaxMultiplier().ToString() + "\n"
                + "X " + StatsAndAchievementsSystem.stats.GetCurrMaxSpeedMultiplier().ToString("#.#");
            if (Vars.options.gameDifficulty == GameDifficulty.Paranoid) str = "X " + StatsAndAchievementsSystem.stats.GetCurrSmashWallBonuses().ToString("N0") + "\n"
                + "X " + StatsAndAchievementsSystem.stats.GetCurrSmashDividerBonuses().ToString("N0") + "\n"
                + str;
            _txtScoreSummary.SetTextMesh(str);
            _txtTotal.SetTextMesh(StatsAndAchievementsSystem.stats.GetCurrScore().ToString("N0"));
            _txtPreviousBest.SetTextMesh(StatsAndAchievementsSystem.stats.GetPrevHighscore().ToString("N0"));
            _txtAvrg.SetTextMesh(StatsAndAchievementsSystem.stats.GetAverageScore().ToString("N0"));
            _txtPreviousAvrg.SetTextMesh(StatsAndAchievementsSystem.stats.GetPrevAverageScore().ToString("N0"));
            _txtQuote.SetTextMesh(QuoteManager.NextDeathQuote(GameplaySystem.playerShip.deathReason));
            // Both comparisons are strict, so equalling the previous best or average does not show
            // the new-record icon.
            _icoNewHighscore.SetActive(StatsAndAchievementsSystem.stats.GetCurrScore() > StatsAndAchievementsSystem.stats.GetPrevHighscore());
            _icoNewAverage.SetActive(StatsAndAchievementsSystem.stats.GetAverageScore() > StatsAndAchievementsSystem.stats.GetPrevAverageScore());
        }

        void SubmitHighscore()
        {
            // Set first, so a screen change during submission rebuilds with the highscores panel
            // shown and the upper panel hidden.
            _state = State.HighscoresScreen;
            DispatchMenuEvent(new MenuEventArgs(MenuEventArgs.EType.SubmitHighscore));
            _upperPanelTrans.gameObject.SetActive(false);
            _highscoresPanelTrans.gameObject.SetActive(true);
            _highscoresPanel.SubmitAndLoadHighscores(PlayersSystem.currPlayer.name, StatsAndAchievementsSystem.stats.GetCurrScore(), Vars.options.gameDifficulty);
            HOMenuControlSystem.Activate(transform, "BT Restart", true);
        }

        #endregion

        #region Event Handlers

        void ScreenEventHandler(ScreenEventArgs e)
        {
            switch (e.type) 
            {
                case ScreenEventArgs.EType.Changed:
                    ScreenSetup();
                    break;
            }
        }

        void ButtonPressHandler(HOtk2dButtonEvent e)
        {
            // Only releases act; presses and any other button events are ignored.
            if (e.type != HOtk2dButtonEventType.Release) return;
            if (e.target == _restartButton) 
            {
                // Pending highscore web operations are stopped before either restart or home is
                // dispatched; the submit path does not stop them.
                _highscoresPanel.StopWWWOperations();
                DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.Restart));
            }
            else if (e.target == _backHomeButton) 
            {
                _highscoresPanel.StopWWWOperations();
                DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.BackHome));
            }
            else if (e.target == _submitScoreButton) 
            {
                SubmitHighscore();
            }
        }

        #endregion
    }
}
