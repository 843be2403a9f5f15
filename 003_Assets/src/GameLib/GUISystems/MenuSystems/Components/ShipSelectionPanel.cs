/*
 * Lets the current player pick a ship from a set of selection boxes and reports back through a
 * static MenuCommand event. Every box button and the close button share one release handler. The
 * close button only asks listeners to close the panel, and a locked box shows a popup naming its
 * unlock requirement. An unlocked box sets the current player's ship, saves all players,
 * dispatches PlayerShipChanged and then asks for the panel to close.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class ShipSelectionPanel:ABSDestroyableMonoBehaviour
	{
		#region Events

		// EVENT DECLARATIONS --------------------------------------
		private static MenuCommandDelegate _menuCommand; // Event object

		// EVENT DECLARATIONS --------------------------------------
		// Event management
		public static event MenuCommandDelegate MenuCommand
		{
			add { _menuCommand += value; }
			remove { _menuCommand -= value; }
		}

		// Event dispatching
		private static void DispatchMenuCommand(MenuCommandArgs e)
		{
			if (_menuCommand != null) _menuCommand(e);
		}

		#endregion

		#region Instance Fields

		[SerializeField] private ShipSelectionBox[] _shipBoxes;
		[SerializeField] private HOtk2dButton _btClose;

		#endregion
	
	// UNITY METHODS ------------------------
	
		private void Start()
		{
			foreach( ShipSelectionBox sbox_ in _shipBoxes ) {
				sbox_.button.Press += ButtonsEventHandler;
			}
			_btClose.Press += ButtonsEventHandler;
		}

		public override void Destroy()
		{
			if( destroyed ) return;
			
			// The null check lets teardown proceed when the serialized array was never assigned.
			if( _shipBoxes != null ) {
				foreach( ShipSelectionBox sbox_ in _shipBoxes ) {
					sbox_.button.Press -= ButtonsEventHandler;
				}
			}
			_btClose.Press -= ButtonsEventHandler;

			base.Destroy();
		}

	// EVENT HANDLERS ------------------------
	
		private void ButtonsEventHandler( HOtk2dButtonEvent e )
		{
			if( e.type != HOtk2dButtonEventType.Release ) return;
			if( e.target == _btClose ) {
				DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.CloseShipSelectionPanel));
				return;
			}
			// Any target other than the close button is expected to carry a ShipSelectionBox
			// component.
			ShipSelectionBox targetBox_ = e.target.GetComponent<ShipSelectionBox>();
			if( targetBox_.isLocked ) {
				// Each rank case appends its number after the ^2 code; for example, Biker gives
				// "...Rank^0 of ^25 ^0to unlock this ship". Dragon and any unlisted type replace
				// the whole text instead.
				string txt_ = "You need a ^3Score Achievements Rank^0 of ^2";
				switch( targetBox_.shipType )
				{
					case PlayerShipType.Rascal:
						txt_ += 2+" ^0to unlock this ship";
						break;
					case PlayerShipType.Biker:
						txt_ += 5+" ^0to unlock this ship";
						break;
					case PlayerShipType.Sailor:
						txt_ += 10+" ^0to unlock this ship";
						break;
					case PlayerShipType.Dragon:
						txt_ = "You need to ^2find all cities^0 to unlock this ship\n(^3TIP:^0 The End is not really the end)";
						break;
					case PlayerShipType.Psycho:
						txt_ += 20+" ^0to unlock this ship";
						break;
					default:
						txt_ = "Coming Soon";
						break;
				}
				GUISystem.ShowPopupDialog( txt_ );
				return;
			}
			// The choice is saved before PlayerShipChanged is dispatched and before the close
			// request.
			PlayersSystem.currPlayer.shipType = targetBox_.shipType;
			SaveManager.SavePlayers();
			PlayersSystem.DispatchPlayersEvent( new PlayersEventArgs( PlayersEventArgs.EType.PlayerShipChanged, PlayersSystem.currPlayer ) );
			
			DispatchMenuCommand(new MenuCommandArgs(MenuCommandArgs.EType.CloseShipSelectionPanel));
		}
	}
}
