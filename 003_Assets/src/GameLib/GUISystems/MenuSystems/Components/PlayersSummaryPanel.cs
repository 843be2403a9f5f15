/*
 * Builds one box per possible player at startup by copying the scene box downward, then shows only
 * as many boxes as there are players and links each one to its player's data. The panel refreshes
 * whenever the players system reports any change. Its new-player button asks the GUI system to
 * open the creation panel. Event subscriptions made in Start are removed in Destroy.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	/// <summary>
	/// Lists the players, each in a <see cref="PlayerBox"/> (the first one in the scene, the others copies of it below), with a button to create a new one
	/// </summary>
	public class PlayersSummaryPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		const int _BoxesDistance = 60;

		[SerializeField] PlayerBox _playerBox;
		[SerializeField] HOtk2dButton _btNewPlayer;

		/// <summary>
		/// Sized to the player cap, so every possible player gets a box built once in Awake;
		/// Refresh only shows or hides them.
		/// </summary>
		readonly PlayerBox[] _playerBoxes = new PlayerBox[PlayersSystem.MaxPlayers];

		#region Unity and Init/Destroy Methods

		void Awake()
		{
			Vector3 boxPos = _playerBox.transform.position;
			for (int i = 0; i < _playerBoxes.Length; i++) {
				if (i == 0) _playerBoxes[i] = _playerBox;
				else {
					// Each copy sits 60 units below the previous one, so with the template at y=0
					// the second and third boxes land at y=-60 and y=-120.
					boxPos.y -= _BoxesDistance;
					_playerBoxes[i] = Instantiate(_playerBox, boxPos, _playerBox.transform.rotation) as PlayerBox;
					_playerBoxes[i].transform.parent = transform;
				}
				_playerBoxes[i].name = "PlayerBox" + (i + 1);
			}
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
			if (doEnable) Refresh(); // The current player's box keeps Select and Delete off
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
			// The new-player button is hidden once the list is full.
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
