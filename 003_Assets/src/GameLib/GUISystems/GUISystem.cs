using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using UnityEngine;

namespace Holoville.GameLib.GUISystems
{
	/// <summary>
	/// Shows the popup dialog and dispatches the GUI commands and events shared between panels.
	/// </summary>
	public class GUISystem : MonoBehaviour, ISystem
	{
		#region Events

		/// <summary>
		/// Static backing fields keep subscribers across scenes, so listeners must remove
		/// themselves.
		/// </summary>
		static PlayersGUICommandDelegate _ePlayersGUICommand;
		public static event PlayersGUICommandDelegate PlayersGUICommand
		{
			add { _ePlayersGUICommand += value; }
			remove { _ePlayersGUICommand -= value; }
		}
		public static void DispatchPlayersGUICommand(PlayersGUICommandArgs e) { if (_ePlayersGUICommand != null) _ePlayersGUICommand(e); }

		static MainMenuEventDelegate _eMainMenuEvent;
		public static event MainMenuEventDelegate MainMenuEvent
		{
			add { _eMainMenuEvent += value; }
			remove { _eMainMenuEvent -= value; }
		}
		public static void DispatchMainMenuEvent(MainMenuEventArgs e) { if (_eMainMenuEvent != null) _eMainMenuEvent(e); }

		#endregion

		[SerializeField] PopupDialog _popupDialog;

		static GUISystem _instance;

		/// <summary>
		/// TRUE while the popup dialog is open
		/// </summary>
		public static bool isPopupOpen { get { return _instance._popupDialog.isOpen; } }

		#region ISystem

		public void Init()
		{
			// Every static member below dereferences _instance and so requires Init to have run; a
			// later Init replaces the instance.
			_instance = this;
			// Starts hidden; Popup() reactivates the object before each open.
			_popupDialog.gameObject.SetActive(false);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Opens the popup dialog with the given message and buttons.
		/// </summary>
		/// <param name="okTxt">Text of the OK button (if NULL the button is hidden)</param>
		/// <param name="cancelTxt">Text of the CANCEL button (if NULL the button is hidden)</param>
		/// <param name="allowKeyboardNavigation">If TRUE the buttons can be focused by keyboard/pad</param>
		public static void ShowPopupDialog(string message, string okTxt = "OK", string cancelTxt = null, GameAction onOk = null, GameAction onCancel = null, bool allowKeyboardNavigation = true)
		{
			Popup().Open(message, okTxt, cancelTxt, onOk, onCancel, allowKeyboardNavigation);
		}

		/// <summary>
		/// Opens the popup dialog with the given message and a single button (OK if <paramref name="okTxt"/> is NULL).
		/// </summary>
		public static void ShowPopupDialog(string message, string okTxt, bool allowKeyboardNavigation)
		{
			// A null okTxt becomes "OK", so this overload always shows exactly one button.
			ShowPopupDialog(message, okTxt ?? "OK", null, null, null, allowKeyboardNavigation);
		}

		/// <summary>
		/// Opens the popup with the given message and no buttons: it stays open until <see cref="ClosePopup"/> is called.
		/// </summary>
		public static void ShowPopup(string message)
		{
			Popup().Open(message);
		}

		public static void ChangePopupMessage(string message)
		{
			// Does not activate the dialog; it is meant for a popup that is already open.
			_instance._popupDialog.ChangeMessage(message);
		}

		public static void ClosePopup()
		{
			_instance._popupDialog.Close();
		}

		#endregion

		#region Methods

		// The dialog, active (it hides itself when closed)
		static PopupDialog Popup()
		{
			_instance._popupDialog.gameObject.SetActive(true);
			return _instance._popupDialog;
		}

		#endregion
	}
}
