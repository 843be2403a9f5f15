/*
 * Callback type that takes a ChangeStateEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void ChangeStateEventDelegate( ChangeStateEventArgs e );
}
