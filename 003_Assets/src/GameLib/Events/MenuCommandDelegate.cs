/*
 * Callback type that takes a MenuCommandArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void MenuCommandDelegate( MenuCommandArgs e );
}
