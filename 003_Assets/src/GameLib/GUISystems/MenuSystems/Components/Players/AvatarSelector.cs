/*
 * Lets the player pick an avatar picture. Three toggle buttons each open one of three windows of
 * avatar buttons over a shared background. Pressing an avatar button copies that button's sprite
 * name onto the avatar sprite and closes every window. Initialize runs lazily from Start, Enable
 * and GetAvatarId. It briefly activates the windows so that the buttons inside them are found and
 * can be subscribed to. An id set before initialization is kept in _avatarId and applied once the
 * sprite is resolved.
 */
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;
using System;

using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players {
/// <summary>
/// Manages the avatar selection.
/// </summary>
public class AvatarSelector:ABSDestroyableMonoBehaviour {

	[SerializeField] private GameObject _avatarGO = null;
	[SerializeField] private GameObject _winMales = null;
	[SerializeField] private GameObject _winFemales = null;
	[SerializeField] private GameObject _winAliens = null;
	[SerializeField] private GameObject _winBackground = null;
	[SerializeField] private HOtk2dButton _btOpenMalesWin = null;
	[SerializeField] private HOtk2dButton _btOpenFemalesWin = null;
	[SerializeField] private HOtk2dButton _btOpenAliensWin = null;

	/// <summary>
	/// Initialize also runs again while _buttons is empty, so this flag alone does not stop it.
	/// </summary>
	bool _initialized;
	IHOtk2dSprite _avatarSprite;
	/// <summary>
	/// Holds an id passed to SetAvatarId before _avatarSprite exists.
	/// </summary>
	string _avatarId;
	HOtk2dButton[] _buttons;
	GameObject[] _windows;
	
		
	
	
		
	/*	--------------------------------------------------------------------------------------------------------
	 *		--------------------------------------------------------------------------------------------------------
	 *		INITIALIZATION & DESTRUCTION
	 --------------------------------------------------------------------------------------------------------
	 */

	#region initialization_destruction
	
	void Start()
	{
		// Enable or GetAvatarId may already have initialized the component, and in that case this
		// returns at once.
		Initialize();
		
		foreach ( HOtk2dButton bt in _buttons ) {
			bt.Press += ButtonsEventHandler;
		}
	}
	
	void OnDisable()
	{
		// _windows is null only if Initialize has never run, so there is nothing to close.
		if ( _windows != null ) CloseAllWindows();
	}
	
	#endregion
	
	
	
	
	
	/*		------------------------------------------------------------------------------------------------------------
	 *		PUBLIC
	 ----------------------------------------------------------------------------------------------------------
	 */
	
	#region public
	
	/// <summary>
	/// Enables/disables the avatar selector buttons.
	/// </summary>
	public void Enable(bool doEnable)
	{
		Initialize();
		
		foreach ( HOtk2dButton bt in _buttons ) {
			bt.enabled = doEnable;
		}
	}
	/// <summary>
	/// Returns the current avatar id.
	/// </summary>
	public string GetAvatarId()
	{
		Initialize();

		// The id comes from the sprite that is shown, not from _avatarId.
		return _avatarSprite.GetSpriteName();
	}
	/// <summary>
	/// Sets the avatar id.
	/// </summary>
	public void SetAvatarId(string id)
	{
		_avatarId = id;
		// Before initialization only the stored id changes, and Initialize applies it later.
		if ( _avatarSprite != null ) _avatarSprite.SetSprite(id);
	}

	#endregion





	#region public_overrides
	
	public override void Destroy()
	{
		// Guards against running the unsubscribe twice.
		if ( destroyed ) return;

		// Start may not have run, in which case there are no buttons and no subscriptions.
		if ( _buttons != null ) {
			foreach ( HOtk2dButton bt in _buttons ) {
				bt.Press -= ButtonsEventHandler;
			}
		}

		base.Destroy();
	}
	#endregion
	
	
	
	
	/*		------------------------------------------------------------------------------------------------------------
	 *		PRIVATE
	 ----------------------------------------------------------------------------------------------------------
	 */

	#region private

	/// <summary>
	/// Initializes the component.
	/// </summary>
	void Initialize()
	{
		// Initialize runs again when the button search found nothing, so a later call can still
		// collect the buttons.
		if ( _initialized && _buttons != null && _buttons.Length > 0 ) return;
		
		_initialized = true;
		_avatarSprite = _avatarGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
		if ( _avatarId != null ) _avatarSprite.SetSprite(_avatarId);
		// The common parent of the windows must be active, otherwise activating the windows alone
		// would leave them hidden from the search below.
		_winMales.transform.parent.gameObject.SetActive(true);
		
		// Immediate setup needed for GetComponentsInChildren to work with buttons
		_windows = new GameObject[]{_winMales,_winFemales,_winAliens};
		foreach ( GameObject go in _windows ) go.SetActive(true);
		_buttons = GetComponentsInChildren<HOtk2dButton>();
		foreach ( GameObject go in _windows ) go.SetActive(false);
		
		// Every window starts closed, so the shared background starts hidden too.
		_winBackground.SetActive(false);
	}

	/// <summary>
	/// Opens the given window.
	/// </summary>
	/// <param name='window'>
	/// Window to open.
	/// </param>
	/// <param name='btPressed'>
	/// Pressed button (used to close the button state).
	/// </param>
	void OpenWindow(GameObject window, HOtk2dButton btPressed=null)
	{
		// Pressing the button of a window that is already open closes it. Pressing any other
		// opener switches windows. For example, with the males window open, pressing its button
		// hides all windows and the background and toggles that button off. Pressing the females
		// button instead hides males and shows females with the background.
		bool doClose = window.activeSelf;
		foreach ( GameObject go in _windows ) {
			go.SetActive(false);
		}
		window.SetActive(!doClose);
		_winBackground.SetActive(!doClose);

		if ( btPressed != null ) {
			// On a close, the opener button is set back to off so its toggle state matches the
			// hidden window.
			if ( doClose ) btPressed.ToggleOff(true);
		}
	}

	/// <summary>
	/// Closes all windows.
	/// </summary>
	void CloseAllWindows()
	{
		foreach ( GameObject go in _windows ) {
			go.SetActive(false);
		}
		_winBackground.SetActive(false);

		// Resets all three opener toggles, whichever window was open.
		_btOpenMalesWin.ToggleOff(true);
		_btOpenFemalesWin.ToggleOff(true);
		_btOpenAliensWin.ToggleOff(true);
	}
	#endregion






	#region events





	/// <summary>
	/// Called when one of the buttons gets pressed.
	/// </summary>
	/// <param name='e'>
	/// EventArgs.
	/// </param>
	void ButtonsEventHandler(HOtk2dButtonEvent e) {
		IHOtk2dSprite s;

		switch ( e.type ) {
		case HOtk2dButtonEventType.Press:
			// Button pressed

			if ( e.target == _btOpenMalesWin ) {
				// The buttons collected in Initialize are the three opener buttons plus the avatar
				// buttons inside the windows.
				OpenWindow(_winMales, e.target);
			} else if ( e.target == _btOpenFemalesWin ) {
				OpenWindow(_winFemales, e.target);
			} else if ( e.target == _btOpenAliensWin ) {
				OpenWindow(_winAliens, e.target);
			} else {
				// Avatar image selected
				s = e.target.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
				// Any other button counts as an avatar choice, and its own sprite name becomes the
				// new avatar id.
				SetAvatarId(s.GetSpriteName());
				CloseAllWindows();
			}
			break;
		}
	}
	#endregion
}
}
