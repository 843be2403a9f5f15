/*
 * Shows an online leaderboard for one difficulty and time period, read through
 * ConnectionManager.scoreoid. SubmitAndLoadHighscores posts a score and, on success, loads today's
 * board. LoadHighscores syncs the toggle buttons, builds an optional friends filter and requests
 * the best scores. Its callback fills up to 13 names and scores, then takes the player's rank from
 * the returned list in friends mode, or else asks the server for it. The state property and the
 * loading overlay track each pending request, and button events reload with the new choice.
 */
using System.Text;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class HighscoresPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		/// <summary>
		/// A request sets Working. Idle returns after a failure, a loaded list or
		/// StopWWWOperations.
		/// </summary>
		public enum State
		{
			Working,
			Idle
		}

		[SerializeField]
		private HOtk2dButton _difficultyButton0;

		[SerializeField]
		private HOtk2dButton _difficultyButton1;

		[SerializeField]
		private HOtk2dButton _difficultyButton2;

		[SerializeField]
		private HOtk2dButton _difficultyButton3;

		[SerializeField]
		private HOtk2dButton _difficultyButton4;

		[SerializeField]
		private HOtk2dButton _difficultyButton5;

		[SerializeField]
		private HOtk2dButton _dailyButton;

		[SerializeField]
		private HOtk2dButton _weeklyButton;

		[SerializeField]
		private HOtk2dButton _monthlyButton;

		[SerializeField]
		private HOtk2dButton _overallButton;

		[SerializeField]
		private HOtk2dButton _friendsOnlyToggle;

		[SerializeField]
		private GameObject _txtPlayersGO;

		[SerializeField]
		private GameObject _txtScoresGO;

		[SerializeField]
		private PlayerRankBox _playerRankBox;

		[SerializeField]
		private Transform _loadingScreen;

		private bool _initialized;

		private HOtk2dButton[] _scoreButtons;

		private IHOtk2dTextMesh _txtPlayers;

		private IHOtk2dTextMesh _txtScores;

		public State state { get; private set; }

		private void Awake()
		{
			// Set in Awake so that a request started before Start stays Working, and Start then
			// leaves its overlay visible.
			state = State.Idle;
		}

		private void Start()
		{
			Initialize();
			if (state == State.Idle)
			{
				_loadingScreen.gameObject.SetActive(false);
			}
			FillScores();
			// Passes -1, the same value LoadHighscores passes before each request.
			_playerRankBox.SetRank(-1);
			foreach (HOtk2dButton button in _scoreButtons)
			{
				if (button != null)
				{
					button.Select += ButtonsEventHandler;
				}
			}
			_friendsOnlyToggle.Press += ButtonsEventHandler;
		}

		public void Enable(bool doEnable)
		{
			Initialize();
			foreach (HOtk2dButton button in _scoreButtons)
			{
				if (button != null)
				{
					button.enabled = doEnable;
				}
			}
		}

		public void SubmitAndLoadHighscores(string player, int score, GameDifficulty difficulty)
		{
			Initialize();
			state = State.Working;
			_loadingScreen.gameObject.SetActive(true);
			// The difficulty sent to the server is the enum's integer value plus one;
			// LoadHighscores uses the same mapping.
			ConnectionManager.scoreoid.SubmitScore(SubmitAndLoadHighscores_SubmitComplete, player, score, (int)(difficulty + 1));
		}

		private void SubmitAndLoadHighscores_SubmitComplete(ScoreoidResult scoreoidResult)
		{
			if (scoreoidResult.responseType == ResponseType.Success)
			{
				// A successful submit loads today's board for the difficulty in the saved options,
				// which may not be the submitted difficulty.
				LoadHighscores(TimePeriod.Today, Vars.options.gameDifficulty);
				return;
			}
			state = State.Idle;
			_loadingScreen.gameObject.SetActive(false);
		}

		public void LoadHighscores(TimePeriod period = TimePeriod.Overall, GameDifficulty difficulty = GameDifficulty.Pro)
		{
			Initialize();
			_playerRankBox.SetRank(-1);
			state = State.Working;
			_loadingScreen.gameObject.SetActive(true);
			// Toggling the matching buttons keeps the panel in step when the load comes from code
			// rather than a click.
			switch (difficulty)
			{
				case GameDifficulty.Training:
					_difficultyButton0.ToggleOn(false);
					break;
				case GameDifficulty.Hard:
					_difficultyButton1.ToggleOn(false);
					break;
				case GameDifficulty.Pro:
					_difficultyButton2.ToggleOn(false);
					break;
				case GameDifficulty.Insane:
					_difficultyButton3.ToggleOn(false);
					break;
				case GameDifficulty.Freak:
					_difficultyButton4.ToggleOn(false);
					break;
				case GameDifficulty.Paranoid:
					_difficultyButton5.ToggleOn(false);
					break;
			}
			switch (period)
			{
				case TimePeriod.Overall:
					_overallButton.ToggleOn(false);
					break;
				case TimePeriod.Today:
					_dailyButton.ToggleOn(false);
					break;
				case TimePeriod.ThisWeek:
					_weeklyButton.ToggleOn(false);
					break;
				case TimePeriod.ThisMonth:
					_monthlyButton.ToggleOn(false);
					break;
			}
			// With friends-only on, a current player Ann who is not among friends Bo and Cy gives
			// "Ann,Bo,Cy"; with no friends it stays "Ann,". Appending to null yields just the
			// joined friends. With friends-only off the filter stays null.
			string playersFilter = null;
			if (StatsAndAchievementsSystem.showFriendsOnlyScores)
			{
				if (!PlayersSystem.Friends.Contains(PlayersSystem.currPlayer.name))
				{
					playersFilter = PlayersSystem.currPlayer.name + ",";
				}
				if (PlayersSystem.Friends.Count > 0)
				{
					playersFilter += string.Join(",", PlayersSystem.Friends.ToArray());
				}
			}
			// Friends mode asks for up to 100 entries so the player's rank can be found locally;
			// otherwise 13, the number of rows shown.
			ConnectionManager.scoreoid.GetBestScores(LoadHighscores_LoadComplete, period, (int)(difficulty + 1), StatsAndAchievementsSystem.showFriendsOnlyScores ? 100 : 13, playersFilter);
		}

		private void LoadHighscores_LoadComplete(ScoreoidResult scoreoidResult, ScoresData scoresData)
		{
			// State turns Idle here, but after a normal successful load the overlay stays up until
			// the rank request completes.
			state = State.Idle;
			if (scoreoidResult.responseType == ResponseType.Success)
			{
				FillScores(scoresData);
				if (StatsAndAchievementsSystem.showFriendsOnlyScores)
				{
					_loadingScreen.gameObject.SetActive(false);
					// The rank is the list position plus one; if the player is absent, the box
					// keeps the -1 set in LoadHighscores.
					for (int i = 0; i < scoresData.players.Count; i++)
					{
						if (scoresData.players[i] == PlayersSystem.currPlayer.name)
						{
							_playerRankBox.SetRank(i + 1);
							break;
						}
					}
				}
				else
				{
					// Uses the period and difficulty carried back in the result for the rank
					// request.
					LoadHighscores_GetPlayerRank(scoreoidResult.period, scoreoidResult.difficulty);
				}
			}
			else
			{
				_loadingScreen.gameObject.SetActive(false);
			}
		}

		private void LoadHighscores_GetPlayerRank(TimePeriod period, int difficulty)
		{
			ConnectionManager.scoreoid.GetPlayerRank(LoadHighscores_GetPlayerRankComplete, PlayersSystem.currPlayer.name, period, difficulty);
		}

		private void LoadHighscores_GetPlayerRankComplete(ScoreoidResult scoreoidResult, int playerRank)
		{
			// The rank result's response type is not checked, so the overlay hides and playerRank
			// is shown either way.
			_loadingScreen.gameObject.SetActive(false);
			_playerRankBox.SetRank(playerRank);
		}

		public void StopWWWOperations()
		{
			// These null checks let the method run during teardown, when the overlay may already
			// be gone.
			if (_loadingScreen != null && _loadingScreen.gameObject != null)
			{
				_loadingScreen.gameObject.SetActive(false);
			}
			ConnectionManager.scoreoid.StopWWWOperations();
			state = State.Idle;
		}

		public override void Destroy()
		{
			if (!destroyed)
			{
				StopWWWOperations();
				if (_scoreButtons != null)
				{
					foreach (HOtk2dButton button in _scoreButtons)
					{
						if (button != null)
						{
							button.Select -= ButtonsEventHandler;
						}
					}
				}
				_friendsOnlyToggle.Press -= ButtonsEventHandler;
				base.Destroy();
			}
		}

		/// <summary>
		/// Called with no data, it blanks both columns. Otherwise it builds two newline-separated
		/// columns matched by index, wrapping the current player's name and score in ^2 and ^0. The
		/// StringBuilder capacities are estimates of 40 and 20 characters per entry.
		/// </summary>
		private void FillScores(ScoresData scoreData = null)
		{
			if (scoreData == null)
			{
				_txtPlayers.SetTextMesh("");
				_txtScores.SetTextMesh("");
				return;
			}
			int currPlayerIndex = -1;
			// Caps the rows at 13 even when friends mode fetched up to 100.
			int totScores = Mathf.Min(scoreData.players.Count, 13);
			StringBuilder stringBuilder = new StringBuilder(40 * scoreData.players.Count);
			for (int i = 0; i < totScores; i++)
			{
				string playerName = scoreData.players[i];
				if (i > 0)
				{
					stringBuilder.Append("\n");
				}
				if (playerName == PlayersSystem.currPlayer.name)
				{
					currPlayerIndex = i;
					stringBuilder.Append("^2");
					stringBuilder.Append(playerName);
					stringBuilder.Append("^0");
				}
				else
				{
					stringBuilder.Append(playerName);
				}
			}
			_txtPlayers.SetTextMesh(stringBuilder.ToString());
			stringBuilder = new StringBuilder(20 * scoreData.players.Count);
			for (int j = 0; j < totScores; j++)
			{
				// Reads formattedScores by the same index as players, so both lists must run in
				// the same order.
				string score = scoreData.formattedScores[j];
				if (j > 0)
				{
					stringBuilder.Append("\n");
				}
				if (j == currPlayerIndex)
				{
					stringBuilder.Append("^2");
					stringBuilder.Append(score);
					stringBuilder.Append("^0");
				}
				else
				{
					stringBuilder.Append(score);
				}
			}
			_txtScores.SetTextMesh(stringBuilder.ToString());
		}

		private void Initialize()
		{
			if (!_initialized)
			{
				_initialized = true;
				// The friends toggle is left out of this array because it is hooked to Press, not
				// Select.
				_scoreButtons = new HOtk2dButton[10]
				{
					_difficultyButton0,
					_difficultyButton1,
					_difficultyButton2,
					_difficultyButton3,
					_difficultyButton4,
					_difficultyButton5,
					_dailyButton,
					_weeklyButton,
					_monthlyButton,
					_overallButton
				};
				_txtPlayers = _txtPlayersGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				_txtScores = _txtScoresGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				// The toggle starts from the saved friends-only setting.
				if (StatsAndAchievementsSystem.showFriendsOnlyScores)
				{
					_friendsOnlyToggle.ToggleOn(true);
				}
				else
				{
					_friendsOnlyToggle.ToggleOff(true);
				}
			}
		}

		private void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			// Reads the current difficulty from the button states, falling back to Freak when none
			// of the others is selected; the period falls back to ThisMonth. The clicked button
			// sets one dimension, and these derived values fill in the other.
			GameDifficulty gameDifficulty = _difficultyButton0.selected ? GameDifficulty.Training : _difficultyButton1.selected ? GameDifficulty.Hard : _difficultyButton2.selected ? GameDifficulty.Pro : _difficultyButton3.selected ? GameDifficulty.Insane : _difficultyButton5.selected ? GameDifficulty.Paranoid : GameDifficulty.Freak;
			TimePeriod period = _overallButton.selected ? TimePeriod.Overall : _dailyButton.selected ? TimePeriod.Today : _weeklyButton.selected ? TimePeriod.ThisWeek : TimePeriod.ThisMonth;
			switch (e.type)
			{
				case HOtk2dButtonEventType.Select:
					if (e.target == _overallButton)
					{
						LoadHighscores(TimePeriod.Overall, gameDifficulty);
					}
					else if (e.target == _dailyButton)
					{
						LoadHighscores(TimePeriod.Today, gameDifficulty);
					}
					else if (e.target == _weeklyButton)
					{
						LoadHighscores(TimePeriod.ThisWeek, gameDifficulty);
					}
					else if (e.target == _monthlyButton)
					{
						LoadHighscores(TimePeriod.ThisMonth, gameDifficulty);
					}
					else if (e.target == _difficultyButton0)
					{
						LoadHighscores(period, GameDifficulty.Training);
					}
					else if (e.target == _difficultyButton1)
					{
						LoadHighscores(period, GameDifficulty.Hard);
					}
					else if (e.target == _difficultyButton2)
					{
						LoadHighscores(period, GameDifficulty.Pro);
					}
					else if (e.target == _difficultyButton3)
					{
						LoadHighscores(period, GameDifficulty.Insane);
					}
					else if (e.target == _difficultyButton4)
					{
						LoadHighscores(period, GameDifficulty.Freak);
					}
					else if (e.target == _difficultyButton5)
					{
						LoadHighscores(period, GameDifficulty.Paranoid);
					}
					break;
				case HOtk2dButtonEventType.Press:
					if (e.target == _friendsOnlyToggle)
					{
						// The new filter choice is saved before the board is reloaded with the
						// current period and difficulty.
						StatsAndAchievementsSystem.showFriendsOnlyScores = _friendsOnlyToggle.selected;
						SaveManager.SaveUserOptions();
						LoadHighscores(period, gameDifficulty);
					}
					break;
			}
		}
	}
}
