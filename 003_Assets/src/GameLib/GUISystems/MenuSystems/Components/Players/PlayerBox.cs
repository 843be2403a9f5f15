/*
 * Shows one player as a row in the players list: name, avatar, an online or local icon, and
 * select, edit and delete buttons. Awake caches the sprite and text components and builds the
 * button array, Start subscribes to each button's Press, and LinkData fills the row from a
 * PlayerData. On release, edit dispatches an edit-panel command, select makes this player current,
 * and delete asks for confirmation in a popup before removing the player.
 */
using UnityEngine;
using Holoville.HO2DToolkit;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.Events;
using Holoville.GameLib.Core.Bases;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Enums;
namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players
{
	public class PlayerBox : ABSDestroyableMonoBehaviour
	{
		#region Vars

		#region Serialized
		[SerializeField] GameObject _avatarSpriteGO;
		[SerializeField] GameObject _txtNameGO;
		[SerializeField] GameObject _onlineIconGO;
		[SerializeField] HOtk2dButton _selectButton;
		[SerializeField] HOtk2dButton _editButton;
		[SerializeField] HOtk2dButton _deleteButton;
		[SerializeField] GameObject _background;
		#endregion

		#region Private
		PlayerData _player;
		IHOtk2dTextMesh _txtSelectButton, _txtDeleteButton;
		IHOtk2dSprite _avatarSprite, _onlineIconSprite;
		IHOtk2dTextMesh _txtName;
		/// <summary>
		/// Built by StoreButtons; used for subscribing, unsubscribing and enabling.
		/// </summary>
		HOtk2dButton[] _buttons;
		#endregion

		#endregion

		#region Methods

		#region MonoBehaviours
		void Awake()
		{
			_avatarSprite = _avatarSpriteGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			_onlineIconSprite = _onlineIconGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			_txtName = _txtNameGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtSelectButton = _selectButton.GetComponentInChildren(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtDeleteButton = _deleteButton.GetComponentInChildren(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			StoreButtons();
		}

		void Start()
		{
			foreach (HOtk2dButton button in _buttons) button.Press += ButtonsEventHandler;
		}
		#endregion

		#region Public Methods
		public void Enable(bool doEnable)
		{
			// Enable may be called before Awake has built the array, so it is built here on
			// demand.
			if (_buttons == null) StoreButtons();
			foreach (HOtk2dButton button in _buttons) button.enabled = doEnable;
		}

		public void LinkData(PlayerData player)
		{
			_player = player;

			// Uses components cached in Awake, so LinkData has to run after Awake.
			_txtName.SetTextMesh(player.name);

			_onlineIconSprite.SetSprite(player.hasOnlineAccess ? SpriteId.FullPlayerIconId : SpriteId.LocalPlayerIcon);

			_avatarSprite.SetSprite(player.avatarId);

			// For the current player the background highlight shows, and select and delete are
			// disabled and faded to alpha 0.25; for any other player they are enabled at alpha 1.
			if (PlayersSystem.currPlayer == player) {
				_background.SetActive(true);
				_selectButton.enabled = false;
				_selectButton.sprite.color = _deleteButton.sprite.color.CloneAndChangeAlpha(0.25f);
				_txtSelectButton.SetTextMesh(_txtSelectButton.color.CloneAndChangeAlpha(0.25f));
				_deleteButton.enabled = false;
				_deleteButton.sprite.color = _deleteButton.sprite.color.CloneAndChangeAlpha(0.25f);
				_txtDeleteButton.SetTextMesh(_txtDeleteButton.color.CloneAndChangeAlpha(0.25f));
			} else {
				_background.SetActive(false);
				_selectButton.enabled = true;
				_selectButton.sprite.color = _deleteButton.sprite.color.CloneAndChangeAlpha(1);
				_txtSelectButton.SetTextMesh(_txtSelectButton.color.CloneAndChangeAlpha(1));
				_deleteButton.enabled = true;
				_deleteButton.sprite.color = _deleteButton.sprite.color.CloneAndChangeAlpha(1);
				_txtDeleteButton.SetTextMesh(_txtDeleteButton.color.CloneAndChangeAlpha(1));
			}
		}

		public override void Destroy()
		{
			if (destroyed) return;

			foreach (HOtk2dButton button in _buttons) button.Press -= ButtonsEventHandler;

			base.Destroy();
		}
		#endregion

		#region Private Methods
		void StoreButtons()
		{
			_buttons = new HOtk2dButton[3]{ _selectButton, _editButton, _deleteButton };
		}
		void DeletePlayer()
		{
			string msg = "Are you sure you want to ^2delete this player^0?\nYou will ^2lose all stats and achievements^0";
			// Online players get an extra line added to the confirmation text.
			if (_player.hasOnlineAccess) msg += "\n(^3online player will not be deleted^0: you will be able to reclaim it again)";
			// The player is deleted only when the popup invokes DeletePlayer_Confirmed.
			GUISystem.ShowPopupDialog(msg, "OK", "CANCEL", DeletePlayer_Confirmed);
		}
		void DeletePlayer_Confirmed()
		{
			PlayersSystem.DeletePlayer(_player);
		}
		#endregion

		#region Events
		/// <summary>
		/// Only Release events act.
		/// </summary>
		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			switch (e.type) {
				case HOtk2dButtonEventType.Release:
					if (e.target == _editButton) GUISystem.DispatchPlayersGUICommand(new PlayersGUICommandArgs(PlayersGUICommandArgs.EType.OpenEditPlayerPanel, _player));
					else if (e.target == _selectButton) PlayersSystem.currPlayer = _player;
					else if (e.target == _deleteButton) DeletePlayer();
					break;
			}
		}
		#endregion

		#endregion
	}
}
