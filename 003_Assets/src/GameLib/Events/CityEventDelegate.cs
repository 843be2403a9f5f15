/*
 * Callback signature taking a single CityEventArgs and returning no value.
 */
namespace Holoville.GameLib.Events
{
	public delegate void CityEventDelegate( CityEventArgs e );
}
