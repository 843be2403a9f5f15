/*
 * Callback signature taking a single VarsEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void VarsEventDelegate( VarsEventArgs e );
}
