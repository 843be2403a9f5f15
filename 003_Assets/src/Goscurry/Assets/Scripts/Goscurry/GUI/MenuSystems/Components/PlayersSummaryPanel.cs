using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	/// <summary>
	/// Lists the players, each in one of its <see cref="PlayerBox"/> children, with a button to create a new one
	/// </summary>
	public class PlayersSummaryPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		[SerializeField] HOtk2dButton _btNewPlayer;

		PlayerBox[] _playerBoxes;

		#region Unity and Init/Destroy Methods

		void Awake()
		{
			_playerBoxes = GetComponentsInChildren<PlayerBox>(true);
		}

		void Start()
		{
			Refresh();
			_btNewPlayer.Press += ButtonsEventHandler;
			PlayersSystem.PlayersEvent += PlayersEventHandler;
		}

		public void Enable(bool doEnable)
		{
			_btNewPlayer.enabled = doEnable;
			foreach (PlayerBox box in _playerBoxes) box.Enable(doEnable);
		}

		public override void Destroy()
		{
			if (destroyed) return;

			_btNewPlayer.Press -= ButtonsEventHandler;
			PlayersSystem.PlayersEvent -= PlayersEventHandler;
			base.Destroy();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the current players
		/// </summary>
		public void Refresh()
		{
			for (int i = 0; i < _playerBoxes.Length; ++i) {
				bool hasPlayer = i < PlayersSystem.Players.Count;
				_playerBoxes[i].gameObject.SetActive(hasPlayer);
				if (hasPlayer) _playerBoxes[i].LinkData(PlayersSystem.Players[i]);
			}
			_btNewPlayer.gameObject.SetActive(PlayersSystem.Players.Count < PlayersSystem.MaxPlayers);
		}

		#endregion

		#region Callbacks

		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			if (e.type == HOtk2dButtonEventType.Release) GUISystem.DispatchPlayersGUICommand(new PlayersGUICommandArgs(PlayersGUICommandArgs.EType.OpenCreatePlayerPanel));
		}

		void PlayersEventHandler(PlayersEventArgs e)
		{
			Refresh();
		}

		#endregion
	}
}
