/*
 * Callback signature taking a single StatsEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void StatsEventDelegate( StatsEventArgs e );
}
