/*
 * Sub-panel for editing an existing player. Refresh fills in the avatar, name and online/local
 * status of the given player, and Save writes a changed avatar back. Component lookups and the
 * button array are built once by StoreObjects, which Awake, Enable and Refresh each trigger so
 * they work even when called before Awake. Both Save and Cancel end by asking the GUI system to
 * open the players summary panel. Button presses are ignored while interactivity is disabled.
 */
using UnityEngine;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players
{
	public class EditPlayerPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		[SerializeField] AvatarSelector _avatarSelector;
		[SerializeField] GameObject _txtNameGO;
		[SerializeField] GameObject _txtPlayerTypeGO;
		[SerializeField] GameObject _txtDescrGO;
		[SerializeField] GameObject _onlineIconGO;
		[SerializeField] HOtk2dButton _saveButton;
		[SerializeField] HOtk2dButton _cancelButton;

		bool _initialized;
		PlayerData _player;
		IHOtk2dSprite _onlineIcon;
		IHOtk2dTextMesh _txtName;
		IHOtk2dTextMesh _txtPlayerType;
		IHOtk2dTextMesh _txtDescr;
		HOtk2dButton[] _buttons;

		void Awake()
		{
			if (!_initialized) StoreObjects();
		}

		void Start()
		{
			// Start relies on _buttons having been built by Awake's StoreObjects call.
			foreach (HOtk2dButton button in _buttons) button.Press += ButtonsEventHandler;
		}

		public void Enable(bool doEnable)
		{
			if (!_initialized) StoreObjects();
			foreach (HOtk2dButton button in _buttons) button.enabled = doEnable;
		}

		public void Refresh(PlayerData player)
		{
			if (!_initialized) StoreObjects();
			// Keeps the player reference so Save edits it directly; Refresh must run before Save.
			_player = player;
			_avatarSelector.SetAvatarId(player.avatarId);
			_txtName.SetTextMesh(player.name);
			_txtPlayerType.SetTextMesh(player.hasOnlineAccess ? "FULL PLAYER" : "LOCAL PLAYER");
			_txtDescr.SetTextMesh(player.hasOnlineAccess ? "Participates in online leaderboard" : "Can't participate in online leaderboard");
			_onlineIcon.SetSprite(player.hasOnlineAccess ? SpriteId.FullPlayerIconId : SpriteId.LocalPlayerIcon);
		}

		public override void Destroy()
		{
			if (destroyed) return;

			foreach (HOtk2dButton button in _buttons) button.Press -= ButtonsEventHandler;
			StopAllCoroutines();
			base.Destroy();
		}

		void StoreObjects()
		{
			if (_initialized) return;

			_initialized = true;
			_txtName = _txtNameGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtPlayerType = _txtPlayerTypeGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtDescr = _txtDescrGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_onlineIcon = _onlineIconGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			_buttons = new HOtk2dButton[] { _saveButton, _cancelButton };
		}

		void Save()
		{
			// Only a changed avatar id triggers saving all players and a PlayerAvatarChanged
			// event; otherwise nothing is written.
			if (_player.avatarId != _avatarSelector.GetAvatarId()) {
				_player.avatarId = _avatarSelector.GetAvatarId();
				SaveManager.SavePlayers();
				PlayersSystem.DispatchPlayersEvent(new PlayersEventArgs(PlayersEventArgs.EType.PlayerAvatarChanged, _player));
			}
			GUISystem.DispatchPlayersGUICommand(new PlayersGUICommandArgs(PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel, null));
		}

		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			if (!InteractivityManager.interactivityEnabled) return;
			// Acts on Press, not Release.
			if (e.type != HOtk2dButtonEventType.Press) return;

			if (e.target == _saveButton) {
				Save();
				return;
			}
			if (e.target == _cancelButton) {
				GUISystem.DispatchPlayersGUICommand(new PlayersGUICommandArgs(PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel, null));
			}
		}
	}
}
