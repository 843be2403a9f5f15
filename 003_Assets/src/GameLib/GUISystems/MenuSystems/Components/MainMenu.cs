/*
 * Runs the main menu: a home panel that slides left and a set of secondary panels, each with a
 * footer, that slide in from the right edge of the screen. Start reads the center x for secondary
 * panels, lays everything out through ScreenSetup and subscribes to interactivity, screen and
 * button events; Destroy unsubscribes and kills the home tween. Button presses and the pause input
 * call ChangeState, which turns interactivity off, plays the shared home sequence forward or
 * backward, slides the old panel out and the new one in, and dispatches a StateChanged event.
 * ChangeStateComplete turns interactivity back on when a tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HO2DToolkit;
using Holoville.GameCore.Extensions;
using Holoville.GameCore;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.GameLib.Events;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.GUISystems.MenuSystems.Enums;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore.Events;
using Holoville.GameLib.Core.Bases;
namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	using HOTween = Holoville.HOTween.HOTween;

	public class MainMenu : ABSDestroyableMonoBehaviour
	{
		/// <summary>
		/// X of the home panel while home is shown; the home sequence moves it from here to -238
		/// and back.
		/// </summary>
		private const float _HomePanelX = 254;
		/// <summary>
		/// Duration for panels sliding in; footers take 0.1 s longer.
		/// </summary>
		private const float _PanelTweenDuration = 0.5f;
		#region Vars

		#region Serialized
		[SerializeField] private Transform _background;
		[SerializeField] private HomePanel _homePanel;
		[SerializeField] private PlayPanel _playPanel;
		[SerializeField] private OptionsPanel _optionsPanel;
		[SerializeField] private HighscoresPanel _highscoresPanel;
		[SerializeField] private AchievementsPanel _achievementsPanel;
		[SerializeField] private StatsPanel _statsPanel;
		[SerializeField] private PlayersPanel _playersPanel;
		[SerializeField] private FriendsPanel _friendsPanel;
		[SerializeField] private CreditsPanel _creditsPanel;
		[SerializeField] private ComingSoonPanel _comingSoonPanel;
		[SerializeField] private Transform _homeFooter;
		[SerializeField] private Transform _playFooter;
		[SerializeField] private Transform _optionsFooter;
		[SerializeField] private Transform _highscoresFooter;
		[SerializeField] private Transform _achievementsFooter;
		[SerializeField] private Transform _statsFooter;
		[SerializeField] private Transform _playersFooter;
		[SerializeField] private Transform _friendsFooter;
		[SerializeField] private Transform _creditsFooter;
		[SerializeField] private Transform _comingSoonFooter;
		[SerializeField] HOtk2dButton _quitButton;
		#endregion

		#region Public
		/// <summary>
		/// Current menu state; ChangeState returns early when asked for this same state, and Update
		/// uses it to ignore pause while already home.
		/// </summary>
		[System.NonSerialized] public MainMenuState state;
		#endregion

		#region Private
		/// <summary>
		/// Lets ScreenSetup build the panel and footer lists only on its first call.
		/// </summary>
		private bool _firstScreenSetupDone;
		/// <summary>
		/// Taken from the play panel's starting x in Start; every secondary panel slides in to this
		/// x.
		/// </summary>
		private float _secondaryPanelCenterX;
		/// <summary>
		/// Equal to Screen.width, refreshed on each ScreenSetup; hidden secondary panels and
		/// footers are parked at this x.
		/// </summary>
		private float _secondaryPanelOutX;
		private List<IPanel> _panels;
		private List<Transform> _footers;
		/// <summary>
		/// Panel and footer currently shown; both are null while the home panel is showing.
		/// </summary>
		private Transform _currPanelTrans, _currFooterTrans;
		/// <summary>
		/// Reused for every home transition: forward hides the home panel, backward brings it back.
		/// </summary>
		private Sequence _homePanelTween;
		#endregion
		
		#endregion

		#region Methods

		#region MonoBehaviours
		void Start()
		{
			// Start
			_secondaryPanelCenterX = _playPanel.transform.localPosition.x;
			// Must come after reading the center x, because ScreenSetup moves the secondary panels
			// off screen.
			ScreenSetup();

			// Events
			InteractivityManager.InteractivityEvent += InteractivityEventHandler;
			ScreenManager.ScreenEvent += ScreenEventHandler;
			HOtk2dGUIManager.Press += GUIHandler;
			HOtk2dGUIManager.Select += GUIHandler;
		}

		void Update()
		{
			// Interactivity stays off during transitions, so pause is ignored until
			// ChangeStateComplete runs.
			if (!InteractivityManager.interactivityEnabled) return;

			// Pause returns home only when another panel is showing and no popup is open.
			if (InputManager.IsPause() && (state != MainMenuState.Home) && !GUISystem.isPopupOpen) {
				_homePanel.UntoggleAll();
				ChangeState(MainMenuState.Home);
			}
		}
		#endregion

		#region Public Methods
		public override void Destroy()
		{
			// Guard so a second Destroy call does not unsubscribe or kill the tween again.
			if (destroyed) return;
			
			InteractivityManager.InteractivityEvent -= InteractivityEventHandler;
			ScreenManager.ScreenEvent -= ScreenEventHandler;
			HOtk2dGUIManager.Press -= GUIHandler;
			HOtk2dGUIManager.Select -= GUIHandler;

			// The sequence is built with AutoKill(false), so it is not released on its own and is
			// killed here.
			if (_homePanelTween != null) {
				_homePanelTween.Kill();
				_homePanelTween = null;
			}

			base.Destroy();
		}
		#endregion
		
		#region Private Methods
		void ScreenSetup()
		{
			// The first call builds the lists and hides the back button; later calls, from screen
			// changes, only reposition.
			bool firstSetup = !_firstScreenSetupDone;
			_firstScreenSetupDone = true;

			_secondaryPanelOutX = Screen.width;
			Vector3 v;

			if (firstSetup) {
				// First screen setup
				_panels = new List<IPanel>(5){ _homePanel, _playPanel, _optionsPanel, _highscoresPanel, _achievementsPanel, _statsPanel, _playersPanel, _friendsPanel, _creditsPanel, _comingSoonPanel };
				_footers = new List<Transform>(5){ _homeFooter, _playFooter, _optionsFooter, _highscoresFooter, _achievementsFooter, _statsFooter, _playersFooter, _friendsFooter, _creditsFooter, _comingSoonFooter };
				_homePanel.backButton.gameObject.SetActive(false);
			}

			// Set home panel x
			v = _homePanel.transform.localPosition; v.x = _HomePanelX; _homePanel.transform.localPosition = v;
			// Set main menu footer home position
			v = _homeFooter.transform.localPosition; v.x = 0; _homeFooter.transform.localPosition = v;

			// Every panel is activated; each secondary panel except the one showing is moved to
			// the new off-screen x, so a resize leaves the visible panel in place.
			foreach (IPanel panel in _panels) {
				panel.gameObject.SetActive(true);
				if (!(panel is HomePanel) && (_currPanelTrans != panel.transform)) panel.transform.SetLocalPositionX(_secondaryPanelOutX);
			}
			foreach (Transform footer in _footers) {
				// Footers may be null and are skipped; panels are not checked.
				if (footer == null) continue;
				footer.gameObject.SetActive(true);
				if (footer != _homeFooter && (_currFooterTrans != footer.transform)) footer.SetLocalPositionX(_secondaryPanelOutX);
			}

			// The old sequence is replaced because its footer target used the previous screen
			// width.
			if (_homePanelTween != null) _homePanelTween.Kill();
			// OnComplete fires after playing forward (home hidden) and OnRewinded after playing
			// backward (home back); both re-enable interactivity.
			_homePanelTween = new Sequence(new SequenceParms()
				.AutoKill(false)
				.OnComplete(ChangeStateComplete)
				.OnRewinded(ChangeStateComplete));
			// Forward: home panel from 254 to -238 in 0.5 s, home footer from 0 to -Screen.width
			// in 0.6 s; with a width of 1024 the footer ends at -1024.
			_homePanelTween.Insert(0, HOTween.To(_homePanel.transform, _PanelTweenDuration,
				new TweenParms().Prop("localPosition", new PlugVector3X(-238)).Ease(EaseType.EaseInOutQuad)));
			_homePanelTween.Insert(0, HOTween.To(_homeFooter, _PanelTweenDuration + 0.1f,
				new TweenParms().Prop("localPosition", new PlugVector3X(-_secondaryPanelOutX)).Ease(EaseType.EaseInOutQuad)));
			// If the layout is redone while another panel is showing, the sequence jumps to its
			// end so the home panel and footer stay hidden.
			if (state != MainMenuState.Home) _homePanelTween.Complete();
		}
		void ChangeState(MainMenuState newState)
		{
			if (state == newState) return;

			state = newState;
			// Input stays blocked until a tween calls ChangeStateComplete.
			InteractivityManager.interactivityEnabled = false;
            bool isHome = (newState == MainMenuState.Home);
			if (isHome) _homePanelTween.PlayBackwards();
            else _homePanelTween.PlayForward();
			// The back button is shown only away from home.
			_homePanel.backButton.gameObject.SetActive(!isHome);

			// Out current panel
			if (_currPanelTrans != null) {
				// Panels leave in 0.2 s, faster than they enter; this tween has no callback, so
				// the home or entering tween restores interactivity.
				float tweenDuration = 0.2f;
				Transform panelTrans = _currPanelTrans;
				// Highscores web requests are stopped when that panel leaves.
				if (panelTrans == _highscoresPanel.transform) _highscoresPanel.StopWWWOperations();
				Sequence seq = new Sequence();
				seq.Append(HOTween.To(panelTrans, tweenDuration,
					new TweenParms().Prop("localPosition", new PlugVector3X(_secondaryPanelOutX)).Ease(EaseType.EaseInOutQuad)));
				if (_currFooterTrans != null)
					seq.Insert(0, HOTween.To(_currFooterTrans, tweenDuration,
						new TweenParms().Prop("localPosition", new PlugVector3X(_secondaryPanelOutX)).Ease(EaseType.EaseInOutQuad)));
				seq.Play();
				// Cleared so that going home leaves no current panel or footer.
				_currPanelTrans = null;
				_currFooterTrans = null;
			}

			// In new panel
			if (!isHome) {
				// A state with no case here leaves _currPanelTrans null, so nothing slides in.
				switch (newState) {
					case MainMenuState.Play:
						_currPanelTrans = _playPanel.transform;
						_currFooterTrans = _playFooter;
						break;
					case MainMenuState.Options:
						_currPanelTrans = _optionsPanel.transform;
						_currFooterTrans = _optionsFooter;
						break;
					case MainMenuState.Highscores:
						_currPanelTrans = _highscoresPanel.transform;
						_currFooterTrans = _highscoresFooter;
						break;
					case MainMenuState.Achievements:
						_currPanelTrans = _achievementsPanel.transform;
						_currFooterTrans = _achievementsFooter;
						break;
					case MainMenuState.Statistics:
						_currPanelTrans = _statsPanel.transform;
						_currFooterTrans = _statsFooter;
						break;
					case MainMenuState.Players:
						_currPanelTrans = _playersPanel.transform;
						_currFooterTrans = _playersFooter;
						break;
					case MainMenuState.Friends:
						_currPanelTrans = _friendsPanel.transform;
						_currFooterTrans = _friendsFooter;
						break;
					case MainMenuState.Credits:
						_currPanelTrans = _creditsPanel.transform;
						_currFooterTrans = _creditsFooter;
						break;
					case MainMenuState.ComingSoon:
						_currPanelTrans = _comingSoonPanel.transform;
						_currFooterTrans = _comingSoonFooter;
						break;
				}
				if (_currPanelTrans != null) {
					// The panel is placed at the right edge first, so it always enters from there.
					Vector3 v = _currPanelTrans.localPosition;
					v.x = _secondaryPanelOutX;
					_currPanelTrans.localPosition = v;
					// Going from home to a panel, both this sequence and the home sequence call
					// ChangeStateComplete when they end.
					Sequence seq = new Sequence(new SequenceParms()
						.OnComplete(ChangeStateComplete));
					seq.Append(HOTween.To(_currPanelTrans, _PanelTweenDuration,
						new TweenParms().Prop("localPosition", new PlugVector3X(_secondaryPanelCenterX)).Ease(EaseType.EaseInOutQuad)));
					if (_currFooterTrans != null) {
						seq.Insert(0, HOTween.To(_currFooterTrans, _PanelTweenDuration + 0.1f,
							new TweenParms().Prop("localPosition", new PlugVector3X(0)).Ease(EaseType.EaseInOutQuad)));
					}
					seq.Play();
				}
			}

			// Dispatched right away, before any tween has finished.
			GUISystem.DispatchMainMenuEvent(new MainMenuEventArgs(MainMenuEventArgs.EType.StateChanged));
		}

		void ChangeStateComplete()
		{
			InteractivityManager.interactivityEnabled = true;

			// Once a transition ends on the highscores panel, and that panel's state is not its
			// default value, overall highscores load for the current game difficulty.
			if ((_currPanelTrans == _highscoresPanel.transform) && (_highscoresPanel.state != default(HighscoresPanel.State)))
				_highscoresPanel.LoadHighscores(TimePeriod.Overall, Vars.options.gameDifficulty);
		}
		#endregion
		
		#region Events
		void InteractivityEventHandler(InteractivityEventArgs e)
		{
			switch (e.type) {
				case InteractivityEventArgs.EType.GlobalEnabled:
					// Each panel is enabled or disabled to match the manager's global flag.
					foreach (IPanel panel in _panels) panel.Enable(InteractivityManager.interactivityEnabled);
					break;
			}
		}
		void ScreenEventHandler(ScreenEventArgs e)
		{
			switch (e.type) {
				case ScreenEventArgs.EType.Changed:
					ScreenSetup();
					break;
			}
		}

		/// <summary>
		/// Home buttons act on Press events; back and quit act on Release events; other event types
		/// do nothing.
		/// </summary>
		void GUIHandler(HOtk2dButtonEvent e)
		{
			switch (e.type) {
				case HOtk2dButtonEventType.Press:
					if (e.target == _homePanel.playButton) ChangeState(MainMenuState.Play);
					else if (e.target == _homePanel.optionsButton) ChangeState(MainMenuState.Options);
					else if (e.target == _homePanel.highscoresButton) ChangeState(MainMenuState.Highscores);
					else if (e.target == _homePanel.statisticsButton) ChangeState(MainMenuState.Statistics);
					else if (e.target == _homePanel.playersButton) ChangeState(MainMenuState.Players);
					else if (e.target == _homePanel.friendsButton) ChangeState(MainMenuState.Friends);
					else if (e.target == _homePanel.creditsButton) ChangeState(MainMenuState.Credits);
					else if (e.target == _homePanel.achievementsButton) ChangeState(MainMenuState.Achievements);
					else if (e.target == _homePanel.comingSoonButton) ChangeState(MainMenuState.ComingSoon);
					break;
				case HOtk2dButtonEventType.Release:
					if (e.target == _homePanel.backButton) {
						_homePanel.UntoggleAll();
						ChangeState(MainMenuState.Home);
					}
					else if (e.target == _quitButton) Application.Quit();
					break;
			}
		}
		#endregion

		#endregion
	}
}
