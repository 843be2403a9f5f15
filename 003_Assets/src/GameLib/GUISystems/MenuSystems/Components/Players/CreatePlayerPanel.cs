/*
 * Drives the form for making a new player: a name field, a password field, an avatar picker and
 * three buttons for local player, full player and cancel. Component references are cached once by
 * StoreObjects, which Awake, Enable and Refresh each call behind the _initialized check, so the
 * panel works whichever of them runs first. Releasing a create button validates the form in a
 * fixed order and shows the first failure in the warning color. A full player goes to
 * PlayersSystem with a callback and opens the summary panel only on success, while a local player
 * opens it at once.
 */
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players
{
	public class CreatePlayerPanel:ABSDestroyableMonoBehaviour,IPanel
	{
		/// <summary>
		/// Minimum lengths checked in ButtonsEventHandler; a 2-character name such as "Al" is
		/// rejected, while 3 characters pass.
		/// </summary>
		private const int _MinPlayerChars = 3;
		private const int _MinPasswordChars = 3;
		
		[SerializeField] private Color _warningColor = Color.red; // Feedback color for text when showing wrong infos
	
		[SerializeField] private AvatarSelector _avatarSelector;
		[SerializeField] private TextInput _nameInput; // Text input for player's name
		[SerializeField] private TextInput _passwordInput; // Text input for player's password
		[SerializeField] private GameObject _txtFeedbackGO; // Text that gives feedback (and error messages)
		[SerializeField] private HOtk2dButton _createLocalPlayerButton; // Start button
		[SerializeField] private HOtk2dButton _createFullPlayerButton; // Start button
		[SerializeField] private HOtk2dButton _cancelButton; // Cancel button
	
		private bool _initialized;
		/// <summary>
		/// Read from the feedback mesh in StoreObjects so Refresh can restore the normal color
		/// after a warning.
		/// </summary>
		private Color _defaultColor;
		private IHOtk2dTextMesh _txtFeedback; // Text that gives feedback (and error messages)
		/// <summary>
		/// Filled by StoreObjects in the order local, full, cancel; Start, Destroy and Enable
		/// iterate it, so StoreObjects must have run first.
		/// </summary>
		private HOtk2dButton[] _buttons;

	// UNITY METHODS -------------------------------------
	
		private void Awake()
		{
			if( _initialized == false ) StoreObjects();
		}
		
		private void Start()
		{
			Refresh();
			// All three buttons share one handler, which tells them apart by e.target.
			foreach( HOtk2dButton button_ in _buttons ) button_.Press += ButtonsEventHandler;
			_nameInput.TextInputEvent += TextInputEventHandler;
			_passwordInput.TextInputEvent += TextInputEventHandler;
		}

		public override void Destroy()
		{
			// Returns early when already destroyed, so teardown and base.Destroy run only once.
			if( destroyed ) return;
			
			foreach( HOtk2dButton button_ in _buttons ) button_.Press -= ButtonsEventHandler;
			_nameInput.TextInputEvent -= TextInputEventHandler;
			_passwordInput.TextInputEvent -= TextInputEventHandler;
			StopAllCoroutines();
			
			base.Destroy();
		}
	
		private void Update()
		{
			// Tab switches focus from the name field to the password field, and from any other
			// case, including no focus at all, back to the name field.
			if( Input.GetKeyDown( KeyCode.Tab ) ) {
				if( _nameInput.hasFocus ) _passwordInput.Focus( true );
				else _nameInput.Focus( true );
			}
		}

	// METHODS -------------------------------------
	
		public void Enable( bool doEnable )
		{
			if( _initialized == false ) StoreObjects();
			foreach( HOtk2dButton button_ in _buttons ) button_.enabled = doEnable;
			_avatarSelector.Enable( doEnable );
			// Disabling the panel also removes focus from the name field, since doEnable is passed
			// straight to Focus.
			_nameInput.Focus( doEnable );
		}

		public void Refresh()
		{
			if( _initialized == false ) StoreObjects();
			
			_nameInput.SetText( "" );
			_passwordInput.SetText( "" );
			_txtFeedback.SetTextMesh( "CREATE NEW PLAYER (or claim existing full player)", _defaultColor );
			// Cancel is hidden during Intro; the cancel handler acts only in the Home state.
			_cancelButton.gameObject.SetActive( Vars.gameState != GameState.Intro );
		}

		private void StoreObjects()
		{
			if( _initialized ) return;
			_initialized = true;
		
			_txtFeedback = _txtFeedbackGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_defaultColor = _txtFeedback.color;
			_buttons = new[]{ _createLocalPlayerButton, _createFullPlayerButton, _cancelButton };
		}
		
		private void CreateOrClaimFullPlayer()
		{
			// Passes true as the full-player flag and CreateFullPlayerResult as the callback, so
			// the panel changes only after PlayersSystem reports back.
			PlayersSystem.CreateOrClaimPlayer( _nameInput.GetText(), _passwordInput.text, true, _avatarSelector.GetAvatarId(), CreateFullPlayerResult );
		}

		private void CreateFullPlayerResult( bool success )
		{
			// On failure the panel stays open and this method sets no feedback text of its own.
			if( success == false ) return;
			GUISystem.DispatchPlayersGUICommand( new PlayersGUICommandArgs( PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel ) );
		}

		private void CreateLocalPlayer()
		{
			// A local player gets no password and no callback, so the summary panel opens without
			// waiting for any result.
			PlayersSystem.CreateOrClaimPlayer( _nameInput.GetText(), null, false, _avatarSelector.GetAvatarId(), null );
			GUISystem.DispatchPlayersGUICommand( new PlayersGUICommandArgs( PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel ) );
		}
		
	// EVENT HANDLERS ------------------------------------
		
		private void ButtonsEventHandler( HOtk2dButtonEvent e )
		{
			// All presses are ignored while global interactivity is off.
			if( InteractivityManager.interactivityEnabled == false ) return;
			
			if( e.type == HOtk2dButtonEventType.Release ) {
				if( e.target == _createFullPlayerButton || e.target == _createLocalPlayerButton ) {
					// START button: try to log-in
					// check form
					string name_ = _nameInput.text;
					string pw_ = _passwordInput.text;
					// Checks run in order and stop at the first failure, so only one message
					// shows; the two password checks apply only to the full-player button.
					if( name_ == "" ) {
						_txtFeedback.SetTextMesh( "You need a name up there, don't you?", _warningColor );
						return;
					}
					if( name_.Length < _MinPlayerChars ) {
						_txtFeedback.SetTextMesh( "Name must be composed of at least "+_MinPlayerChars+" characters", _warningColor );
						return;
					}
					// Duplicate names are rejected for both player kinds before any password
					// check.
					if( PlayersSystem.PlayerNameExists( name_ ) == true ) {
						_txtFeedback.SetTextMesh( "You already created a player with that name!", _warningColor );
						return;
					}
					if( e.target == _createFullPlayerButton && pw_ == "" ) {
						_txtFeedback.SetTextMesh( "You need to set up a password if you want a full player", _warningColor );
						return;
					}
					// Example: the password "ab" with the full-player button fails here because 2
					// < 3.
					if( e.target == _createFullPlayerButton && pw_.Length < _MinPasswordChars ) {
						_txtFeedback.SetTextMesh( "Password must be composed of at least "+_MinPasswordChars+" characters", _warningColor );
						return;
					}
					// Good success
					if( e.target == _createFullPlayerButton ) CreateOrClaimFullPlayer();
					else CreateLocalPlayer();
					
					return;
				}
				if( e.target == _cancelButton ) {
					// Outside the Home state a cancel press does nothing.
					if( Vars.gameState == GameState.Home ) {
						// There's an ongoing user
						GUISystem.DispatchPlayersGUICommand(new PlayersGUICommandArgs(PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel));
						return;
					}
				}
			}
		}

		private void TextInputEventHandler( TextInputEventArgs e )
		{
			switch( e.type )
			{
				case TextInputEventArgs.EType.Focus:
					// Change input focus
					if( e.target == _nameInput ) _passwordInput.Focus( false );
					else _nameInput.Focus( false );
					break;
			}
		}
	}
}
