/*
 * Callback type that takes a PlayersEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void PlayersEventDelegate( PlayersEventArgs e );
}
