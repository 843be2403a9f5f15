/*
 * Shows its GameObject only while the input manager's current control scheme equals the configured
 * one. It checks once in Start, then rechecks on every ControlSchemeChanged event until Destroy
 * unsubscribes.
 */
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;

namespace Holoville.GameLib.GUISystems.Components
{
	public class ControlSchemeDependentObject : Core.Bases.ABSDestroyableMonoBehaviour
	{
		#region Editor vars

		public ControlScheme showIfControlScheme;
	
		#endregion
	
		#region MonoBehaviour Methods

		void Start()
		{
			// Deactivating the object here does not abort Start, so the subscription below still
			// happens and can reactivate the object later.
			gameObject.SetActive(InputManager.currControlScheme == showIfControlScheme);
			
			InputManager.InputManagerEvent += InputManagerEventHandler;
		}

		#endregion
	
		#region Event handlers
		
		void InputManagerEventHandler(InputManagerEventArgs e)
		{
			switch ( e.type ) {
			case InputManagerEventArgs.EType.ControlSchemeChanged:
				gameObject.SetActive(InputManager.currControlScheme == showIfControlScheme);
				break;
			}
		}

		#endregion

		#region Destroy

		public override void Destroy()
		{
			// The guard keeps a repeated Destroy from unsubscribing twice or calling the base
			// again.
			if ( destroyed ) return;

			InputManager.InputManagerEvent -= InputManagerEventHandler;

			base.Destroy();
		}
		
		#endregion
	}
}
