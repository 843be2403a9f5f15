/*
 * Callback type that takes a PanelEventArgs and returns nothing.
 */
namespace Holoville.GameLib.Events
{
	public delegate void PanelEventDelegate( PanelEventArgs e );
}
