/*
 * Callback signature taking a single PlayerShipEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void PlayerShipEventDelegate( PlayerShipEventArgs e );
}
