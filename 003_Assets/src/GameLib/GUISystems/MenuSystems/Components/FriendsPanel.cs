/*
 * Manages the friends menu: a scrolling list with one box per stored friend name, and an
 * add-friend panel with a name input. Adding checks for an empty or duplicate name, then asks the
 * leaderboard service whether the player exists. Only the asynchronous callback stores, sorts,
 * saves and redraws. Deleting goes through a confirmation dialog, and a short coroutine then
 * restores the list. The button, text-input and friend-box subscriptions are set up in Start and
 * removed in Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class FriendsPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		#region Constants/Static

		/// <summary>
		/// Y offset of the first box inside the scroll container.
		/// </summary>
		const int _FriendBoxesDistFromTop = 100; // Also top local container Y
		/// <summary>
		/// Vertical spacing between consecutive friend boxes.
		/// </summary>
		const int _FriendBoxesDistance = 30;

		enum State
		{
			FriendsList,
			AddFriend
		}

		#endregion

		#region Editor vars

		[SerializeField]FriendBox _friendBoxPrefab;
		[SerializeField]ScrollWindow _friendsListPanel;
		[SerializeField]AddFriendPanel _addFriendPanel;
		[SerializeField]HOtk2dButton _btOpenAddFriendsPanel;
		[SerializeField]HOtk2dButton _btAddFriend;
		[SerializeField]HOtk2dButton _btCloseAddFriendsPanel;
		[SerializeField]GameObject _txtTitleGO;

        #endregion
	
        #region Private vars

        State _state;
		IHOtk2dTextMesh _txtTitle;
		HOtk2dButton[] _buttons;
		FriendBox[] _friendBoxes;

		#endregion
		
		#region MonoBehaviour Methods

		void Awake()
		{
			 // The array is built in Awake so that both Start and Destroy subscribe and
			 // unsubscribe the same three buttons.
			 _buttons = new[] { _btOpenAddFriendsPanel, _btAddFriend, _btCloseAddFriendsPanel };
		}

		void Start()
		{
			// Forced because the default state value is already FriendsList, so without it the
			// early return would skip setting which panel is visible.
			ChangeState(State.FriendsList, true);
			RefreshFriendsList();
			
			// Hook events
			FriendBox.FriendsCommand += FriendsCommandHandler;
			foreach ( HOtk2dButton bt in _buttons ) bt.Press += ButtonsEventHandler;
			_addFriendPanel.nameInput.TextInputEvent += TextInputEventHandler;
		}

		#endregion

		#region Methods

		public void Reset()
		{
			ChangeState(State.FriendsList, true);
			RefreshFriendsList();
		}

		public void Enable(bool doEnable)
		{
	        if ( doEnable ) ChangeState(State.FriendsList);
	        // Disabling only turns off the buttons and leaves the current state as it is.
	        foreach ( HOtk2dButton bt in _buttons ) bt.enabled = doEnable;
		}

		void ChangeState(State newState, bool force=false)
		{
			if ( !force && _state == newState ) return;

			_state = newState;
			_friendsListPanel.gameObject.SetActive(newState == State.FriendsList);
			_addFriendPanel.gameObject.SetActive(newState == State.AddFriend);
			switch ( newState ) {
			case State.AddFriend:
	            // Each time the panel opens, the input is cleared and focused.
	            _addFriendPanel.nameInput.SetText("");
	            _addFriendPanel.nameInput.Focus(true);
				break;
			}
		}

		void RefreshFriendsList()
		{
			// Delete old boxes
			if ( _friendBoxes != null ) foreach ( FriendBox fb in _friendBoxes ) Destroy(fb.gameObject);
			_friendBoxes = new FriendBox[PlayersSystem.Friends.Count];
			for ( int i = 0; i < PlayersSystem.Friends.Count; ++i ) {
				FriendBox fb = Instantiate(_friendBoxPrefab) as FriendBox;
				_friendBoxes[i] = fb;
				fb.SetFriend(PlayersSystem.Friends[i]);
				Transform t = fb.transform;
	            // Boxes stack downward: index 2 sits at y = -100 - 60 = -160.
	            t.parent = _friendsListPanel.scrollContainer; t.localPosition = new Vector3(0, -_FriendBoxesDistFromTop - (_FriendBoxesDistance * i), 0);
			}

			if ( _txtTitle == null ) _txtTitle = _txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtTitle.SetTextMesh(PlayersSystem.Friends.Count.ToString() + " FRIENDS" + (PlayersSystem.Friends.Count > 0 ? "" : " - IT'S RATHER SAD"));

			float containerH = _FriendBoxesDistFromTop + (_friendBoxes.Length * _FriendBoxesDistance);
			// Three friends give a container height of 100 + 90 = 190. With a window height of
			// 150, the first argument is 190 - 150 + 30 = 70.
			_friendsListPanel.Reset((int)(containerH - _friendsListPanel.winHeight + _FriendBoxesDistance), -1);
        }

		void AddFriend(string friendName)
		{
			if ( string.IsNullOrEmpty(friendName) ) {
				GUISystem.ShowPopupDialog("^2Friends without names are not allowed!^0\nIf even The Doctor has a name, then your friend must have one too!");
				return;
			}
			if ( PlayersSystem.Friends.Contains(friendName) ) {
				GUISystem.ShowPopupDialog("^2" + friendName + "^0\nis already in your friends list");
				return;
			}
			
			GUISystem.ShowPopup("Verifying that this is not an imaginary friend");
			// Asynchronous call: the friend is stored only in AddFriend_VerificationComplete.
			ConnectionManager.scoreoid.PlayerExists(AddFriend_VerificationComplete, friendName);
		}

		void AddFriend_VerificationComplete(ScoreoidResult scrResult, bool exists)
		{
			if ( !exists ) {
				// The name shown comes from the service's result, not from the typed input.
				GUISystem.ShowPopupDialog("Sorry,\n^2" + scrResult.player + "^0\ndoesn't exist in Goscurry leaderboards");
				return;
			}
			
			GUISystem.ClosePopup();
			PlayersSystem.Friends.Add(scrResult.player);
			// Sorting after each add keeps the boxes in sorted order.
			PlayersSystem.Friends.Sort();
			SaveManager.SaveFriends();
			ChangeState(State.FriendsList);
			RefreshFriendsList();
		}

		IEnumerator ConfirmDeleteFriendCoroutine(bool doConfirm, string friendName=null)
		{
			// Waits 0.2 s of scaled time, then shows the list again on both confirm and cancel,
			// since it was hidden while the dialog was open.
			yield return new WaitForSeconds(0.2f);
			
			_friendsListPanel.gameObject.SetActive(true);
			if ( doConfirm ) {
				PlayersSystem.Friends.Remove(friendName);
				SaveManager.SaveFriends();
				RefreshFriendsList();
			}
		}

		#endregion

		#region Event handlers

		void FriendsCommandHandler(FriendsCommandArgs e)
		{
			switch ( e.type ) {
			case FriendsCommandArgs.EType.DeleteFriend:
				// The list is hidden while the dialog is up and shown again by
				// ConfirmDeleteFriendCoroutine.
				_friendsListPanel.gameObject.SetActive(false);
				GUISystem.ShowPopupDialog("Are you sure you want to remove ^2" + e.friendName + "^0 from your friends?",
					"REMOVE", "CANCEL",
					delegate { StartCoroutine(ConfirmDeleteFriendCoroutine(true, e.friendName)); },
					delegate { StartCoroutine(ConfirmDeleteFriendCoroutine(false)); }
				);
				break;
			}
		}

		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			// Presses are ignored while global interactivity is off.
			if ( !InteractivityManager.interactivityEnabled ) return;

			switch ( e.type ) {
			case HOtk2dButtonEventType.Release:
				if ( e.target == _btOpenAddFriendsPanel ) {
					ChangeState(State.AddFriend);
				} else if ( e.target == _btCloseAddFriendsPanel ) {
					ChangeState(State.FriendsList);
				} else if ( e.target == _btAddFriend ) {
					AddFriend(_addFriendPanel.nameInput.text);
				}
				break;
			}
		}

		void TextInputEventHandler(TextInputEventArgs e)
		{
			switch ( e.type ) {
			case TextInputEventArgs.EType.Enter:
				// Enter adds a friend only while the add-friend panel is open.
				if ( _state == State.AddFriend ) AddFriend(_addFriendPanel.nameInput.text);
				break;
			}
		}
		
		#endregion

		#region Destroy

		public override void Destroy()
		{
			if ( destroyed ) return;

			// Stops any pending delete coroutine so it cannot touch the list after teardown.
			StopAllCoroutines();
			FriendBox.FriendsCommand -= FriendsCommandHandler;
			foreach ( HOtk2dButton bt in _buttons ) bt.Press -= ButtonsEventHandler;
			_addFriendPanel.nameInput.TextInputEvent -= TextInputEventHandler;

			base.Destroy();
		}

		#endregion

		#region Interfaces

		/// <summary>
		/// Explicit interface members forward to the component's own gameObject and transform.
		/// </summary>
		GameObject IPanel.gameObject { get {
			return gameObject;
		} }
		Transform IPanel.transform { get {
			return transform;
		} }

		#endregion
	}
}
