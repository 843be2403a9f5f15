/*
 * Callback type that takes an InputManagerEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void InputManagerEventDelegate( InputManagerEventArgs e );
}
