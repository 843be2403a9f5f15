/*
 * Callback signature taking a single GameplayEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void GameplayEventDelegate( GameplayEventArgs e );
}
