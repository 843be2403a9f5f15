/*
 * Shows the current player's stats as text, one difficulty at a time, starting from the difficulty
 * chosen in the options. The next and previous buttons cycle through the difficulties and wrap
 * around at both ends. The text is rebuilt from the stats system whenever stats are reloaded or
 * the current player changes. The text meshes are looked up in Start, so Refresh must not run
 * before Start. Subscriptions made there are removed in Destroy.
 */
using System.Text;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	/// <summary>
	/// Shows the stats of the current player, one difficulty at a time
	/// </summary>
	public class StatsPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		[SerializeField] HOtk2dButton _btNext, _btPrev;
		[SerializeField] GameObject _txtTitleGO;
		[SerializeField] GameObject _txtStatsGO;
		[SerializeField] GameObject _txtTotTimeGO;

		/// <summary>
		/// The difficulty being shown; after Start only the buttons change it, whatever the options
		/// say later.
		/// </summary>
		GameDifficulty _difficulty;
		IHOtk2dTextMesh _txtTitle, _txtStats, _txtTotTime;
		HOtk2dButton[] _buttons;

		#region Unity and Init/Destroy Methods

		void Awake()
		{
			_buttons = new HOtk2dButton[] { _btNext, _btPrev };
		}

		void Start()
		{
			_txtTitle = _txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtStats = _txtStatsGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtTotTime = _txtTotTimeGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_difficulty = Vars.options.gameDifficulty;
			Refresh();

			foreach (HOtk2dButton button in _buttons) button.Press += ButtonsEventHandler;
			StatsAndAchievementsSystem.StatsEvent += StatsEventHandler;
			PlayersSystem.PlayersEvent += PlayersEventHandler;
		}

		public void Enable(bool doEnable)
		{
			foreach (HOtk2dButton button in _buttons) button.enabled = doEnable;
		}

		public override void Destroy()
		{
			if (destroyed) return;

			foreach (HOtk2dButton button in _buttons) button.Press -= ButtonsEventHandler;
			StatsAndAchievementsSystem.StatsEvent -= StatsEventHandler;
			PlayersSystem.PlayersEvent -= PlayersEventHandler;
			base.Destroy();
		}

		#endregion

		#region Methods

		void Refresh()
		{
			StatsManager stats = StatsAndAchievementsSystem.stats;
			GameDifficulty d = _difficulty;
			_txtTitle.SetTextMesh(_difficulty.ToString().ToUpper() + " STATS");
			StringBuilder s = new StringBuilder();
			s.Append("Highscore: ").Append(stats.GetHighScore(d).ToString("N0")).Append("\n");
			s.Append("Average score: ").Append(stats.GetAverageScore(d).ToString("N0")).Append("\n");
			s.Append("Runs: ").Append(stats.GetTotRuns(d)).Append("\n");
			s.Append("Longest distance: ").Append(stats.GetMaxDistanceFlown(d)).Append(" (total ").Append(stats.GetTotDistanceFlown(d)).Append(")\n");
			// The longest run prints as m:ss, while the total adds hours: a total of 3725 seconds
			// shows as 1:02:05.
			s.Append("Longest time: ").Append(stats.GetMaxTimeFlown(d).SecondsToTime(false)).Append(" (total ").Append(stats.GetTotTimeFlown(d).SecondsToTime(true)).Append(")\n");
			s.Append("Max speed: x").Append(stats.GetMaxSpeedMultiplier(d).ToString("0.00")).Append("\n");
			s.Append("Speed freaks: ").Append(stats.GetMaxSpeedfreaks(d)).Append(" (total ").Append(stats.GetTotSpeedfreaks(d)).Append(")");
			_txtStats.SetTextMesh(s.ToString());
			_txtTotTime.SetTextMesh("Time flown in all modes: " + stats.GetTotTimeFlownInAllModes().SecondsToTime(true));
		}

		#endregion

		#region Callbacks

		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			if (e.type != HOtk2dButtonEventType.Release) return;

			int tot = System.Enum.GetValues(typeof(GameDifficulty)).Length;
			// Adding tot - 1 steps back by one without going negative: with three difficulties,
			// previous from index 0 gives (0 + 2) % 3 = 2, the last one, and next from 2 gives 0.
			// This relies on the enum values running from 0 to tot-1 with no gaps.
			_difficulty = (GameDifficulty)(((int)_difficulty + (e.target == _btNext ? 1 : tot - 1)) % tot);
			Refresh();
		}

		void StatsEventHandler(StatsEventArgs e)
		{
			// Other stats events leave the text unchanged; only a full reload updates what is
			// shown.
			if (e.type == StatsEventArgs.EType.StatsReloaded) Refresh();
		}

		void PlayersEventHandler(PlayersEventArgs e)
		{
			if (e.type == PlayersEventArgs.EType.CurrPlayerChanged) Refresh();
		}

		#endregion
	}
}
