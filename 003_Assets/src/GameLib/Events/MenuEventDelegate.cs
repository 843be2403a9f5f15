/*
 * Callback signature taking a single MenuEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void MenuEventDelegate( MenuEventArgs e );
}
