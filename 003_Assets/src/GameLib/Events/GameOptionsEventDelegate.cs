/*
 * Callback type that takes a GameOptionsEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void GameOptionsEventDelegate( GameOptionsEventArgs e );
}
