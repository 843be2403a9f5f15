namespace Holoville.GameLib.GUISystems.Components {

	using Holoville.GameLib.Core.Bases;
	using Holoville.GameCore;
	using Holoville.GameCore.Events;
	using Holoville.GameCore.Extensions;
	using Holoville.HOTween;
	using Holoville.HOTween.Core;
	using Holoville.HO2DToolkit;
	using UnityEngine;
	
	
	/// <summary>
	/// Open/Close popups with an animation.
	/// </summary>
	public class PopupDialog : ABSDestroyableMonoBehaviour {

		#region PUBLIC EXPOSED VARS

		[SerializeField]
		GameObject _backgroundGO ; // PopupDialog background HOSlicedSprite
		[SerializeField]
		GameObject _txtMessageGO ; // PopupDialog message HOTextMesh
		[SerializeField]
		Transform _panelTrans ; // PopupDialog scale tween object
		[SerializeField]
		HOtk2dButton _okButton ; // Left (or middle - when only this is visible) PopupDialog button
		[SerializeField]
		HOtk2dButton _cancelButton ; // Right PopupDialog button

		#endregion

		#region PROPERTIES

		public bool isOpen { get; private set; }

		#endregion

		#region VARS
		
		private bool _initialized; // TRUE after Init has been called the first time
		private int _defaultTxtY; // Default _txtMesageGO.transform.localPosition.y;
		private int _dualButtonsOffsetX; // Button X shift when dual buttons are visible (the other shift is -)
		private Sequence _openSequence; // Open/Close tween sequence
		private IHOtk2dTextMesh _txtOk;
		private IHOtk2dTextMesh _txtCancel;
		private HOtk2dButton[] _buttons; // Contains reference to all buttons
		GameAction _onOk; // Action to exec when OK_BUTTON is tapped
		GameAction _onCancel; // Action to exec when CANCEL_BUTTON is tapped
		private IHOtk2dSlicedSprite _backgroundSprite;
		private IHOtk2dTextMesh _txtMessage;


		#endregion

		#region METHODS - INIT/DESTROY
		
		/// <summary>
		/// Lazy setup on the first Open: caches layout values, builds the reusable sequence and
		/// subscribes listeners. Later calls return at once.
		/// </summary>
		void Init()
		{
			if( _initialized ) return;

			_initialized = true;

			// One array is used both to subscribe and to unsubscribe, so the same buttons get
			// both.
			_buttons = new[]{ _okButton, _cancelButton };
			// Read from the scene layout on the first Open. Later Opens reuse these values, not
			// the current positions.
			_defaultTxtY = (int)_txtMessageGO.transform.localPosition.y;
			// The cancel button's scene X is the dual offset, and OK takes its negative. A cancel
			// button at X 120 puts OK at -120.
			_dualButtonsOffsetX = (int)_cancelButton.trans.localPosition.x;

			_backgroundSprite = _backgroundGO.GetComponent( typeof(IHOtk2dSlicedSprite) ) as IHOtk2dSlicedSprite;

			_txtMessage = (_txtMessageGO.GetComponent( typeof(IHOtk2dTextMesh) ) as IHOtk2dTextMesh);
			_txtOk = _okButton.GetComponentInChildren( typeof(IHOtk2dTextMesh) ) as IHOtk2dTextMesh;
			_txtCancel = _cancelButton.GetComponentInChildren( typeof(IHOtk2dTextMesh) ) as IHOtk2dTextMesh;

			// Init open sequence
			_openSequence = new Sequence( new SequenceParms()
				.UpdateType( UpdateType.TimeScaleIndependentUpdate )
				.AutoKill( false )
				.OnRewinded( RewindedHandler )
			);
			// The sequence ignores time scale so it plays while the game is paused. It is not
			// auto-killed, so every Open and Close can replay it.
			Color c = _backgroundSprite.color;
			c.a = 0;
			// From tweens run from these values to the current ones: alpha from 0 to the sprite's
			// alpha, and scale from 0.2 to the panel's scale.
			_openSequence.Append( HOTween.From(_backgroundSprite, 0.25f, new TweenParms().Prop("color", c)) );
			// Inserted at 0, so it runs alongside the fade. Both last 0.25 s, so opening takes
			// 0.25 s.
			_openSequence.Insert( 0, HOTween.From(_panelTrans, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.2f, 0.2f, 0.2f)).Ease(EaseType.EaseOutBack, 1.7f)) );
			
			// START Listeners
			// Screen events
			ScreenManager.ScreenEvent += ScreenEventHandler;
			// Button events
			foreach( HOtk2dButton bt in _buttons ) bt.Press += ButtonsEventHandler;
		}

		/// <summary>
		/// Fires when Close's backward play reaches the start. The popup is hidden only then, after
		/// the close animation.
		/// </summary>
		void RewindedHandler()
		{
			gameObject.SetActive( false );
		}

		#endregion

		#region METHODS
		/// <summary>
		/// Opens the popup.
		/// </summary>
		/// <param name="message">The message to show</param>
		/// <param name="okTxt">(Optional) Text to be displayed on OK button. If NULL the button is not shown at all</param>
		/// <param name="cancelTxt">(Optional) Text to be displayed on CANCEL button. If NULL the button is not shown at all</param>
		/// <param name="onOk">(Optional) Method to call when OK button is pressed</param>
		/// <param name="onCancel">(Optional) Method to call when CANCEL button is pressed</param>
		/// <param name="allowKeyboardNavigation">(Optional) Enable HOMenuControlSystem to activate the first item in the menu (default: FALSE)</param>
		public void Open( string message, string okTxt=null, string cancelTxt=null, GameAction onOk=null, GameAction onCancel=null, bool allowKeyboardNavigation=false )
		{
			// Set first, so screen changes during opening already resize the popup.
			isOpen = true;
			Init();

			_onOk = onOk;
			_onCancel = onCancel;

			// Must be active before it is positioned and tweened. Only RewindedHandler hides it
			// again.
			gameObject.SetActive( true );
			
			SetSizeAndPosition();

			if( okTxt != null ) {
				_txtOk.SetTextMesh( okTxt );
				_okButton.gameObject.SetActive( true );
				_okButton.trans.SetLocalPositionX( cancelTxt != null ? -_dualButtonsOffsetX : 0 ); // Dual buttons = shift / no dual = shift
				_txtMessage.transform.SetLocalPositionY( _defaultTxtY );
			} else {
				_okButton.gameObject.SetActive( false );
				_txtMessage.transform.SetLocalPositionY( 0 ); // Buttons are hidden, message goes at default Y 0
			}
			if( cancelTxt != null ) {
				_txtCancel.SetTextMesh( cancelTxt );
				_cancelButton.gameObject.SetActive( true );
			} else {
				_cancelButton.gameObject.SetActive( false );
			}

			_txtMessage.SetTextMesh( message );

			// The OnComplete callback is replaced on every Open, so keyboard navigation follows
			// the latest call's flag.
			_openSequence.ApplyCallback( CallbackType.OnComplete, new TweenDelegate.TweenCallback( ()=>{
				if( allowKeyboardNavigation ) HOMenuControlSystem.Activate(transform, null, true); // Its buttons change from one opening to the next
			} ) );
			// Plays forward from the current point, so reopening during a close resumes from the
			// half-closed state.
			_openSequence.PlayForward();
		}

		/// <summary>
		/// Changes the popup message.
		/// </summary>
		public void ChangeMessage( string message )
		{
			_txtMessage.SetTextMesh( message );
		}

		public void Close()
		{
			// Close while already closed does nothing, so the close animation never plays twice.
			if( !isOpen ) return;
			isOpen = false;
			// The popup stays active until the backward play finishes and RewindedHandler hides
			// it.
			_openSequence.PlayBackwards();
		}

		public override void Destroy()
		{
			if( destroyed ) return;	// Already executed by DestroyEx
			// Listeners
			// Screen events
			ScreenManager.ScreenEvent -= ScreenEventHandler;
			// Button events
			if( _buttons != null ) foreach( HOtk2dButton bt in _buttons ) bt.Press -= ButtonsEventHandler;
			// Other
			if( _openSequence != null ) {
				// AutoKill is off, so HOTween never kills the sequence on completion; it is killed
				// here.
				_openSequence.Kill();
				_openSequence = null;
			}
			base.Destroy();
		}

		/// <summary>
		/// Set screen dimensions and center the popup panel.
		/// </summary>
		void SetSizeAndPosition()
		{
			// NOTE: must use ints or the Zoom camera effect creates white horizontal lines caused by antialiasing
			transform.position = new Vector3(
				(int)(Screen.width * 0.5f),
				(int)(Screen.height * 0.5f),
				(int)(HOtk2dGUIManager.defaultGuiCamera.transform.position.z + 5f)
			);
			// The background covers the whole screen.
			_backgroundSprite.dimensions = new Vector2( Screen.width, Screen.height );
		}
		
		#endregion

		#region EVENT HANDLERS

		private void ScreenEventHandler( ScreenEventArgs e )
		{
			// Resizes while closed are ignored, because Open calls SetSizeAndPosition itself.
			if( !isOpen )
				return;

			switch( e.type ) {
			case ScreenEventArgs.EType.Changed:
				SetSizeAndPosition();
				break;
			}
		}

		private void ButtonsEventHandler( HOtk2dButtonEvent e )
		{
			switch( e.type ) {
				// Only Release triggers actions; other button events are ignored.
				case HOtk2dButtonEventType.Release:
					// Close runs before the callback, so a callback that calls Open again gets a
					// fresh opening.
					Close();
					if( e.target == _okButton && _onOk != null ) _onOk();
					else if( e.target == _cancelButton && _onCancel != null ) _onCancel();
					break;
			}
		}

		#endregion
	}
}
