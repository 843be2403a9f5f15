/*
 * Drives the play menu panel: six difficulty buttons start a game, a tutorial toggle and a
 * change-ship button sit beside them, and a slide tween swaps the main panel with the ship
 * selection panel. Start builds the tween through Reset and subscribes to screen, player,
 * ship-selection and button events; Destroy removes those subscriptions and kills the tween. Reset
 * also refreshes the Paranoid lock look and the current ship sprite. ShowPanel only plays the
 * tween that Reset built, so Start must have run first.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    public class PlayPanel : ABSDestroyableMonoBehaviour, IPanel
    {
        [SerializeField] private HOtk2dButton _btPlayTraining;
        [SerializeField] private HOtk2dButton _btPlayHard;
        [SerializeField] private HOtk2dButton _btPlayPro;
        [SerializeField] private HOtk2dButton _btPlayInsane;
        [SerializeField] private HOtk2dButton _btPlaySpeedfreakOnly;
        [SerializeField] private HOtk2dButton _btPlayParanoid;
        [SerializeField] private HOtk2dButton _tutorialToggle;
        [SerializeField] private HOtk2dButton _btChangeShip;
        [SerializeField] private GameObject _lockParanoid;
        [SerializeField] private GameObject _imgParanoidGO;
        [SerializeField] private GameObject _mainPanel;
        [SerializeField] private ShipSelectionPanel _shipSelectionPanel;
        [SerializeField] private GameObject _currShipSpriteGO;
        private HOtk2dButton[] _buttons;
        /// <summary>
        /// A button's position here is cast straight to GameDifficulty in ButtonHandler, so the
        /// order must follow that enum's values; position 5 is the one gated by the Paranoid lock.
        /// </summary>
        private HOtk2dButton[] _difficultyButtons;
        /// <summary>
        /// Built once in Reset and reused; AutoKill(false) keeps it alive so ShowPanel can restart
        /// it or play it backwards any number of times.
        /// </summary>
        private Sequence _changePanelTween;
        private enum PanelType
        {
            Main,
            ShipSelection,
        }

        #region IPanel Implementation

        GameObject IPanel.gameObject { get { return base.gameObject; } }

        Transform IPanel.transform { get { return base.transform; } }

        #endregion

        private IHOtk2dSprite _fooCurrShipSprite;

        /// <summary>
        /// Looks up the sprite component on first use and caches it in the backing field.
        /// </summary>
        private IHOtk2dSprite _currShipSprite
        {
            get { return _fooCurrShipSprite ?? (_fooCurrShipSprite = _currShipSpriteGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite); }
        }

        #region Unity Methods

        private void Awake()
        {
            _buttons = new[] {
                _btPlayTraining, _btPlayHard, _btPlayPro, _btPlayInsane, _btPlaySpeedfreakOnly, _btPlayParanoid, _tutorialToggle, _btChangeShip
            };
            _difficultyButtons = new[] { _btPlayTraining, _btPlayHard, _btPlayPro, _btPlayInsane, _btPlaySpeedfreakOnly, _btPlayParanoid };
        }

        private void Start()
        {
            Reset(false);
            if (!Vars.options.playedHardOrProOnce) _tutorialToggle.ToggleOn(true);
            // These are static events, so Destroy must remove each handler again or the publishers
            // would keep calling into a destroyed panel.
            ScreenManager.ScreenEvent += ScreenEventHandler;
            PlayersSystem.PlayersEvent += PlayersEventHandler;
            ShipSelectionPanel.MenuCommand += ShipSelectionCommandHandler;
            foreach (HOtk2dButton bt in _buttons) if (bt != null) bt.Press += ButtonHandler;
        }

        #endregion

        #region Public Methods

        public void Enable(bool doEnable)
        {
            foreach (HOtk2dButton bt in _buttons) if (bt != null) bt.enabled = doEnable;
            // Any call, enabling or disabling, also slides back to the main panel.
            ShowPanel(PlayPanel.PanelType.Main);
        }

        #region ABSDestroyableMonoBehaviour Methods

        public override void Destroy()
        {
            if (destroyed) return;

            ScreenManager.ScreenEvent -= ScreenEventHandler;
            PlayersSystem.PlayersEvent -= PlayersEventHandler;
            ShipSelectionPanel.MenuCommand -= ShipSelectionCommandHandler;
            foreach (HOtk2dButton bt in _buttons) if (bt != null) bt.Press -= ButtonHandler;
            if (_changePanelTween != null) {
                _changePanelTween.Kill();
                _changePanelTween = null;
            }

            base.Destroy();
        }
        #endregion

        #endregion

        #region Private Methods

        private void Reset(bool screenChanged = false)
        {
            // A screen change forces a rebuild because the slide distances come from Screen.width
            // at build time; player or ship changes keep the existing tween.
            if (_changePanelTween == null || screenChanged) {
                if (_changePanelTween != null) _changePanelTween.Kill();
                _mainPanel.SetActive(true);
                _shipSelectionPanel.gameObject.SetActive(true);
                _mainPanel.transform.SetLocalPositionX(0);
                // Parks the ship panel three quarters of a screen width to the right, for example
                // at x = 960 on a 1280 wide screen.
                _shipSelectionPanel.transform.SetLocalPositionX(Screen.width * 0.75f);
                // Time-scale independent so the slide still plays when game time is paused or
                // scaled.
                _changePanelTween = new Sequence(new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).AutoKill(false));
                _changePanelTween.Append(Holoville.HOTween.HOTween.To(_mainPanel.transform, 0.2f, new TweenParms().Prop("localPosition", new PlugVector3X(Screen.width * 0.75f)).Ease(EaseType.EaseInQuad)));
                // Inserted at time 0, so both moves start together: the main panel leaves in 0.2 s
                // while the ship panel arrives over 0.35 s.
                _changePanelTween.Insert(0, Holoville.HOTween.HOTween.To(_shipSelectionPanel.transform, 0.35f, new TweenParms().Prop("localPosition", new PlugVector3X(0)).Ease(EaseType.EaseOutQuad)));
                _changePanelTween.Rewind();
            }

            IHOtk2dSprite paSprite = _imgParanoidGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
            // A locked Paranoid mode shows the lock object and dims its image to 20% alpha;
            // unlocking restores full opacity.
            if (StatsAndAchievementsSystem.IsLocked(GameDifficulty.Paranoid)) {
                _lockParanoid.SetActive(true);
                paSprite.color = paSprite.color.CloneAndChangeAlpha(0.2f);
            } else {
                _lockParanoid.SetActive(false);
                paSprite.color = paSprite.color.CloneAndChangeAlpha(1);
            }

            _currShipSprite.SetSprite("Ship_" + PlayersSystem.currPlayer.shipType);
        }

        private void ShowPanel(PanelType panelType)
        {
            // Restart plays from the beginning toward the ship panel; PlayBackwards returns to the
            // main panel from wherever the tween currently is.
            if (panelType == PanelType.ShipSelection) _changePanelTween.Restart();
            else _changePanelTween.PlayBackwards();
        }

        #endregion

        #region Event Handlers

        private void ScreenEventHandler(ScreenEventArgs e)
        {
            switch (e.type) {
            case ScreenEventArgs.EType.Changed:
                Reset(true);
                break;
            }
        }

        private void PlayersEventHandler(PlayersEventArgs e)
        {
            switch (e.type) {
            case PlayersEventArgs.EType.CurrPlayerChanged:
            case PlayersEventArgs.EType.PlayerShipChanged:
                Reset();
                break;
            }
        }

        private void ShipSelectionCommandHandler(MenuCommandArgs e)
        {
            switch (e.command) {
            case MenuCommandArgs.EType.CloseShipSelectionPanel:
                ShowPanel(PanelType.Main);
                break;
            }
        }

        private void ButtonHandler(HOtk2dButtonEvent e)
        {
            switch (e.type) {
            case HOtk2dButtonEventType.Press:
                // Difficulty
                int buttonIndex = System.Array.IndexOf(_difficultyButtons, e.target);
                if (buttonIndex != -1) {
                    if (buttonIndex == 5 && StatsAndAchievementsSystem.IsLocked(GameDifficulty.Paranoid)) {
                        // Returning early leaves the options and level untouched; N0 formats the
                        // score with group separators and no decimals.
                        GUISystem.ShowPopupDialog("You must have a minimum PRO highscore of ^2" + StatsAndAchievementsSystem.MinProScoreToUnlockParanoid.ToString("N0") + "^0 to unlock PARANOID mode", null, false);
                        return;
                    }
                    GameDifficulty difficulty = (GameDifficulty)buttonIndex;
                    // Tutorial mode applies only to Hard and Pro; any other difficulty clears it
                    // even if the toggle is on.
                    GameplaySystem.isTutorialMode = (difficulty == GameDifficulty.Hard || difficulty == GameDifficulty.Pro) && _tutorialToggle.selected;
                    Vars.options.gameDifficulty = difficulty;
                    SaveManager.SaveUserOptions();
                    Game.LoadLevel(LevelId.Gameplay, true);
                }
                // Other
                else if (e.target == _btChangeShip) ShowPanel(PanelType.ShipSelection);
                break;
            }
        }

        #endregion
    }
}
