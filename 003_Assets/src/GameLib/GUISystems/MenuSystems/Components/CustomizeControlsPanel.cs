namespace Holoville.GameLib.GUISystems.MenuSystems.Components {

	using System.Collections;
	using Holoville.GameLib;
	using Holoville.GameLib.Core.Bases;
	using Holoville.GameLib.Events;
	using Holoville.GameLib.Enums;
	using Holoville.GameCore;
	using Holoville.GameCore.Extensions;
	using Holoville.HOTween;
	using Holoville.HOTween.Core;
	using Holoville.HO2DToolkit;
	using UnityEngine;
	
	
	/// <summary>
	/// CutomizeControlsPanel components menu controller.
	/// </summary>
	public class CustomizeControlsPanel : ABSDestroyableMonoBehaviour, IPanel {

		#region PUBLIC EXPOSED VARS

		[SerializeField]
		HOtk2dButton _btApply ; // Apply button
		[SerializeField]
		HOtk2dButton _btCancel ; // Cancel button
		[SerializeField]
		HOtk2dButton _btReset ; // Reset button
		[SerializeField]
		HOtk2dButton _btPrevScheme ; // Previous scheme button (visible only if a gamepad is available
		[SerializeField]
		HOtk2dButton _btNextScheme ; // Next scheme button (visible only if a gamepad is available
		[SerializeField]
		HOtk2dButton _btTurnCW ; // Turn clockwise button (set turn clockwise control)
		[SerializeField]
		HOtk2dButton _btTurnCCW ; // Turn counter-clockwise button (set turn counter-clockwise control)
		[SerializeField]
		HOtk2dButton _btJump ; // Jump button (set jump control)
		[SerializeField]
		HOtk2dButton _btEvade ; // Evade button (set evade control)
		[SerializeField]
		HOtk2dButton _btBoost ; // Boost button (set boost control)
		[SerializeField]
		HOtk2dButton _btNextSong ; // Next song button (set skipTrack control)
		[SerializeField]
		HOtk2dButton _btPrevSong ; // Previous song button (set previousTrack control)
		[SerializeField]
		HOtk2dButton _btPause ; // Pause button (set pause control)
		[SerializeField]
		HOtk2dButton _btToggleBoost ; // ToggleBoost button (sets the boost behaviour, not a control key)
		[SerializeField]
		GameObject _txtControlSchemeGO ; // TextMesh that shows the current control scheme


		#endregion

		#region VARS

		public event PanelEventDelegate PanelEvent;
		private void DispatchPanelEvent( PanelEventArgs e ) { if( PanelEvent != null ) PanelEvent(e); }

		// The actual keys/buttons the player must press to display special keys in the controls popup dialog.
		// I wrote KeyCodes instead of buttons, cause KeyCodes contain also gamepad buttons (I added a name
		// for each gamepad button in Initializer)
		readonly KeyCode[] _specialKeys = new KeyCode[] { 
			KeyCode.LeftShift, 
			KeyCode.RightShift, 
			KeyCode.Mouse0,
			KeyCode.Mouse1,
			KeyCode.Mouse2,
			KeyCode.JoystickButton0,
			KeyCode.JoystickButton1,
			KeyCode.JoystickButton2,
			KeyCode.JoystickButton3,
			KeyCode.JoystickButton4,
			KeyCode.JoystickButton5,
			KeyCode.JoystickButton6,
			KeyCode.JoystickButton7,
			KeyCode.JoystickButton8,
			KeyCode.JoystickButton9,
			KeyCode.JoystickButton10,
			KeyCode.JoystickButton11,
			KeyCode.JoystickButton12,
			KeyCode.JoystickButton13,
			KeyCode.JoystickButton14,
			KeyCode.JoystickButton15,
			KeyCode.JoystickButton16,
			KeyCode.JoystickButton17,
			KeyCode.JoystickButton18,
			KeyCode.JoystickButton19,
		};
		/// <summary>
		/// Slot layout, as filled by Reset: 0 TurnCCW, 1 TurnCW, 2 Jump, 3 Evade, 4 Boost, 5
		/// NextSong, 6 PrevSong, 7 Pause. StoreNewKey uses the InputId passed to OpenKeyWindow
		/// directly as the slot index, so these InputId values must equal these indexes.
		/// </summary>
		private readonly KeyCode[] _storedScheme = new KeyCode[8]; // The key scheme that will eventually by stored
		private bool _storedToggleBoost; // Stored toggle boost value
		private bool _initialized; // TRUE after the Init method has been called
		private bool _waitingForKeySet; // TRUE if the game is waiting for new key to be pressed
		private int _currInputToSet; // InputId of the input that will be set when player presses a key
		private bool _readyToCaptureKeyCodes; // TRUE when the popup has been timed, so we can start capturing key codes
		private KeyCode _lastKeyCodePressed; // Last KeyCode pressed when popup is open
		private HOtk2dButton[] _buttons; // Array of all _btX buttons
		private HOtk2dButton[] _schemeButtons; // Array of all buttons that assign a specific key
		private IHOtk2dTextMesh _txtControlScheme; // Reference to _txtControlSchemeGO.HOTk2dTextMesh

		#endregion

		#region METHODS - INIT/DESTROY

		void Awake()
		{
			// Enable and Refresh also call Initialize, so they work even if invoked before Awake.
			// The _initialized flag makes repeated calls no-ops.
			Initialize();
		}

		void Start()
		{
			// Listen for menu button events
			foreach( HOtk2dButton bt in _buttons ) {
				bt.Press += ButtonEventHandler;
			}
		}
		
		void Update()
		{
			// LISTEN FOR KEY PRESS - Must be in Update and not OnGUI to catch modifier keys
			if( !_waitingForKeySet )
				return;

			if( !_readyToCaptureKeyCodes && InputManager.IsEnterUp() ) {
				// Enter key is over, can now start capturing key codes
				_readyToCaptureKeyCodes = true;
			}

			// A key can come from two sources: a keyCode recorded by OnGUI, or a special key
			// polled below through Input.GetKeyDown.
			if( _readyToCaptureKeyCodes && ( Input.anyKeyDown || _lastKeyCodePressed != KeyCode.None ) ) {
				// ACTUAL KEY CODE CAPTURING

				if( InputManager.IsPause() ) {
					// Exit
					CloseKeyWindow(true);
					return;
				}

				KeyCode key;
				// Special keys are checked before the OnGUI key, so a special key wins when both
				// arrive in the same frame.
				if( SpecialKeyPressed(out key) ) {
					// Special key btn pressed
					StoreNewKey( _currInputToSet, key );
					// The capture flags are reset at once, but the popup itself closes on the next
					// frame.
					CloseKeyWindow(true);
					Refresh();
				} else if( _lastKeyCodePressed != KeyCode.None ) {
					// Regular key pressed
					StoreNewKey( _currInputToSet, _lastKeyCodePressed );
					CloseKeyWindow(true);
					Refresh();
				}
			}
		}

		void OnGUI()
		{
			// KEY CODE CAPTURING
			if( !_waitingForKeySet )
				return;

			if( !_readyToCaptureKeyCodes && ( Event.current.type == EventType.KeyUp || Event.current.type == EventType.MouseUp ) ) {
				// A key/mousebutton was released, can now start capturing key codes (doesn't work for modifier keys)
				_readyToCaptureKeyCodes = true;
			}

			if( _readyToCaptureKeyCodes && Event.current.keyCode != KeyCode.None ) {
				// ACTUAL KEY CODES CAPTURING
				if( Event.current.type == EventType.KeyDown ) {
					_lastKeyCodePressed = Event.current.keyCode;
				}
			}
		}

		/// <see cref="IPanel.Enable"/>
		public void Enable( bool doEnable )
		{
			Initialize();
			foreach( HOtk2dButton bt in _buttons ) bt.enabled = doEnable;
		}

		/// <summary>
		/// Resets the scheme to the current key scheme o to the defaults.
		/// </summary>
		/// <param name="toDefaults">If TRUE reloads to default contorl system</param>
		public void Reset( bool toDefaults = false )
		{
			// Clearing sets every slot to KeyCode.None. The gamepad defaults leave slots 0 and 1
			// as None. Apply starts at slot 2 on gamepad, so those empty slots never block it.
			System.Array.Clear( _storedScheme, 0, _storedScheme.Length );
			if( toDefaults ) {
				// Behave as on first installation, with the exception that toggleBoost defaults to FALSE instead of TRUE
				// for simplicity (do not change it)
				_storedToggleBoost = false;
				switch( InputManager.currControlScheme ) {
					case ControlScheme.Gamepad:
						_storedScheme[2] = KeyCode.JoystickButton16;
						_storedScheme[3] = KeyCode.JoystickButton17;
						_storedScheme[4] = KeyCode.JoystickButton14;
						_storedScheme[5] = KeyCode.JoystickButton19;
						_storedScheme[6] = KeyCode.JoystickButton18;
						_storedScheme[7] = KeyCode.JoystickButton9;
						break;
					default: // Keyboard
						_storedScheme[0] = KeyCode.LeftArrow; // Leftarrow
						_storedScheme[1] = KeyCode.RightArrow; // Rightarrow
						_storedScheme[2] = KeyCode.UpArrow; // Uparrow
						_storedScheme[3] = KeyCode.DownArrow; // Downarrow
						_storedScheme[4] = KeyCode.Space; // Space
						_storedScheme[5] = KeyCode.M; // M
						_storedScheme[6] = KeyCode.N; // N
						_storedScheme[7] = KeyCode.Escape; // Escape
						break;
				}
			} else {
				// Store current control scheme
				_storedToggleBoost = InputManager.toggleBoost;
				_storedScheme[0] = InputManager.GetInputKeyCode( InputId.TurnCCW );
				_storedScheme[1] = InputManager.GetInputKeyCode( InputId.TurnCW );
				_storedScheme[2] = InputManager.GetInputKeyCode( InputId.Jump );
				_storedScheme[3] = InputManager.GetInputKeyCode( InputId.Evade );
				_storedScheme[4] = InputManager.GetInputKeyCode( InputId.Boost );
				_storedScheme[5] = InputManager.GetInputKeyCode( InputId.NextSong );
				_storedScheme[6] = InputManager.GetInputKeyCode( InputId.PrevSong );
				_storedScheme[7] = InputManager.GetInputKeyCode( InputId.Pause );
			}
			Refresh();
		}

		/// <summary>
		/// Refresh labels and states, so that they're in sinc
		/// with the previously set control scheme.
		/// </summary>
		public void Refresh()
		{
			Initialize();

			_txtControlScheme.SetTextMesh( InputManager.currControlScheme.ToString().ToUpper() );

			// On gamepad the turn labels are overwritten further down with fixed text.
			if( InputManager.currControlScheme == ControlScheme.Keyboard ) {
				_btTurnCCW.text = _storedScheme[0].ToFormattedString();
				_btTurnCW.text = _storedScheme[1].ToFormattedString();
			}
			_btJump.text = _storedScheme[2].ToFormattedString();
			_btEvade.text = _storedScheme[3].ToFormattedString();
			_btBoost.text = _storedScheme[4].ToFormattedString();
			_btNextSong.text = _storedScheme[5].ToFormattedString();
			_btPrevSong.text = _storedScheme[6].ToFormattedString();
			_btPause.text = _storedScheme[7].ToFormattedString();

			if( _storedToggleBoost )
				_btToggleBoost.ToggleOn(true);
			else
				_btToggleBoost.ToggleOff(true);

			// Also set to Gamepad (disables the gamepad turn buttons too)
			_btTurnCCW.enabled = _btJump.enabled && InputManager.currControlScheme == ControlScheme.Keyboard;
			// _btJump.enabled stands in for whether the whole panel is enabled, since Enable
			// switches every button together. Calling Refresh while the panel is disabled keeps
			// the turn buttons disabled.
			_btTurnCW.enabled = _btJump.enabled && InputManager.currControlScheme == ControlScheme.Keyboard;
			_btTurnCCW.sprite.color = _btTurnCCW.sprite.color.CloneAndChangeAlpha( InputManager.currControlScheme==ControlScheme.Keyboard ? 1f : 0.5f );
			_btTurnCW.sprite.color = _btTurnCW.sprite.color.CloneAndChangeAlpha( InputManager.currControlScheme==ControlScheme.Keyboard ? 1f : 0.5f );

			if( InputManager.currControlScheme == ControlScheme.Gamepad ) {
				// When on gamepad force gamepad buttons for turn buttons (they're not used)
				_btTurnCCW.text = "Left";
				_btTurnCW.text = "Right";
			}
		}

		public override void Destroy()
		{
			if( destroyed ) return;	// Already executed by DestroyEx
			StopAllCoroutines(); // In case jump is going on, so the delayedcall doesn't execute.
			CloseKeyWindow(false); // Close keyWindow if it's open so WindowManager doesn't remain with a non-removed item.
			foreach( HOtk2dButton bt in _buttons ) bt.Press -= ButtonEventHandler;
			base.Destroy();
		}

		void Initialize()
		{
			if( _initialized ) return;
			
			_initialized = true;

			_buttons = new[]{ _btApply, _btCancel, _btReset, _btPrevScheme, _btNextScheme, _btTurnCW, _btTurnCCW, _btJump, _btEvade, _btBoost, _btNextSong, _btPrevSong, _btToggleBoost, _btPause  };
			// This array is only used as a membership test in ButtonEventHandler to route presses
			// to OpenKeyWindow.
			_schemeButtons = new[]{ _btTurnCW, _btTurnCCW, _btJump, _btEvade, _btBoost, _btNextSong, _btPrevSong, _btPause };

			_txtControlScheme = (_txtControlSchemeGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh);
			
			// Evaluated only once, on the first Initialize. A gamepad connected later does not
			// reveal the scheme buttons.
			_btPrevScheme.gameObject.SetActive( InputManager.isGamepadConnected );
			_btNextScheme.gameObject.SetActive( InputManager.isGamepadConnected );
		}

		#endregion

		#region METHODS

		/// <summary>
		/// Checks current storedScheme for missing keys, then applies it to InputManager and SaveManager.
		/// In the process doesn't check against duplicates because there's no need to (StoreNewKey automatically removes duplicates).
		/// </summary>
		private void ApplyModifiedControlScheme()
		{
			// On gamepad, slots 0 and 1 (turn) are neither checked nor applied. A single None slot
			// cancels the whole apply, and nothing is set or saved.
			int startId = InputManager.currControlScheme==ControlScheme.Keyboard ? 0 : 2;
			for( int i = startId; i < _storedScheme.Length; i++ ) {
				KeyCode key = _storedScheme[i];
				if( key == KeyCode.None ) {
					// Missing key, do not apply
					GUISystem.ShowPopupDialog( "You forgot to set some " + (InputManager.currControlScheme==ControlScheme.Keyboard ? "key" : "button"), "OOOPS !" );
					return;
				}
			}
			switch( InputManager.currControlScheme ) {
				case ControlScheme.Keyboard:
					InputManager.SetInput( InputId.TurnCCW, _storedScheme[0] );
					InputManager.SetInput( InputId.TurnCW, _storedScheme[1] );
					break;
				case ControlScheme.Gamepad:
					// On gamepad the Enter input is bound to the same button as Jump.
					InputManager.SetInput( InputId.Enter, _storedScheme[2] );
					break;
			}	
			InputManager.SetInput( InputId.Jump, _storedScheme[2] );
			InputManager.SetInput( InputId.Evade, _storedScheme[3] );
			InputManager.SetInput( InputId.Boost, _storedScheme[4] );
			InputManager.SetInput( InputId.NextSong, _storedScheme[5] );
			InputManager.SetInput( InputId.PrevSong, _storedScheme[6] );
			InputManager.SetInput( InputId.Pause, _storedScheme[7] );
			InputManager.toggleBoost = _storedToggleBoost;
			
			// Saving happens only after every input has been set, and only when no slot was
			// missing.
			SaveManager.SaveControlSchemes();
			
			DispatchPanelEvent( new PanelEventArgs(PanelEventArgs.EType.Applied, this) );
		}

		private void StoreNewKey( int inputId, KeyCode keyCode )
		{
			// Assigning a key already used in another slot clears that other slot to None. For
			// example, with Jump = Space, assigning Space to Boost empties Jump, and Apply then
			// reports a missing key until Jump is set again.
			_storedScheme[inputId] = keyCode;

			// Avoid duplicates
			for( int i = 0; i < _storedScheme.Length; i++ ) {
				if( i == inputId ) continue;
				if( _storedScheme[i] == keyCode ) _storedScheme[i] = KeyCode.None;
			}
		}

		void OpenKeyWindow( int inputId )
		{
			// While this flag is set, Update and OnGUI capture keys, and ButtonEventHandler
			// ignores all panel buttons.
			_waitingForKeySet = true;
			_currInputToSet = inputId;
			GUISystem.ShowPopup( "Press " + (InputManager.currControlScheme==ControlScheme.Keyboard ? "key" : "button") );
		}

		/// <summary>
		/// Closes the key set window.
		/// </summary>
		/// <param name="waitAFrame">If TRUE waits until the next frame before effectively closing the popup,
		/// otherwise the popup and all its children are destroyed as soon as the method is called (default: FALSE).</param>
		void CloseKeyWindow( bool waitAFrame = false )
		{
			if( !_waitingForKeySet ) return; // Requested by PopupDialog.destroy, so must return here
			_waitingForKeySet = false;
			_lastKeyCodePressed = KeyCode.None;
			_readyToCaptureKeyCodes = false;
			if( waitAFrame ) StartCoroutine(ClosePopupCoroutine());
			else GUISystem.ClosePopup();
		}
		IEnumerator ClosePopupCoroutine()
		{
			// Yielding 0 waits exactly one frame.
			yield return 0;
			GUISystem.ClosePopup();
		}
		
		/// <summary>
		/// Checked if a special key (shift, mouse or gamepad button) is pressed.
		/// </summary>
		/// <param name="keyCode">Returns the pressed KeyCode</param>
		bool SpecialKeyPressed( out KeyCode keyCode )
		{
			// The first pressed key in _specialKeys order is returned.
			foreach( KeyCode specialKeyCode in _specialKeys ) {
				if( Input.GetKeyDown(specialKeyCode) ) {
					keyCode = specialKeyCode;
					return true;
				}
			}
			keyCode = KeyCode.None;
			return false;
		}

		void ButtonEventHandler( HOtk2dButtonEvent e )
		{
			// While waiting for key set accept no button from background panel
			if( _waitingForKeySet ) return;

			switch( e.type ) {
				case HOtk2dButtonEventType.Release:
					// APPLY
					if( e.target == _btApply ) {
						ApplyModifiedControlScheme();
					// RESET
					} else if( e.target == _btReset ) {
						Reset(true);
					// CANCEL
					} else if( e.target == _btCancel ) {
						DispatchPanelEvent( new PanelEventArgs(PanelEventArgs.EType.Canceled, this) );
					// PREVIOUS / NEXT CONTROL SCHEME
					} else if( e.target == _btPrevScheme || e.target == _btNextScheme ) {
						// There are only two schemes, so both prev and next simply toggle. Reset()
						// then reloads the stored slots from InputManager for the new scheme,
						// discarding unapplied edits.
						if( InputManager.currControlScheme == ControlScheme.Keyboard ) InputManager.currControlScheme = ControlScheme.Gamepad;
						else InputManager.currControlScheme = ControlScheme.Keyboard;
						Reset();
						DispatchPanelEvent( new PanelEventArgs(PanelEventArgs.EType.LayoutChange, this) );
					// TOGGLE BOOST
					} else if( e.target == _btToggleBoost ) {
						// Only the stored value changes here. InputManager gets it on Apply.
						_storedToggleBoost = _btToggleBoost.selected;
					// KEY SET BUTTONS
					} else if( System.Array.IndexOf(_schemeButtons, e.target) != -1 ) {
						if( e.target == _btTurnCCW ) OpenKeyWindow(InputId.TurnCCW);
						if( e.target == _btTurnCW ) OpenKeyWindow(InputId.TurnCW);
						if( e.target == _btJump ) OpenKeyWindow(InputId.Jump);
						if( e.target == _btEvade ) OpenKeyWindow(InputId.Evade);
						if( e.target == _btBoost ) OpenKeyWindow(InputId.Boost);
						if( e.target == _btNextSong ) OpenKeyWindow(InputId.NextSong);
						if( e.target == _btPrevSong ) OpenKeyWindow(InputId.PrevSong);
						if( e.target == _btPause ) OpenKeyWindow(InputId.Pause);
					}
					break;
			}
		}

		#endregion
	}
}
