/*
 * Callback signature taking a single MainMenuEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void MainMenuEventDelegate( MainMenuEventArgs e );
}
