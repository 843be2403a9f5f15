namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Atmosphere event type delegator.
	/// </summary>
	public delegate void AtmosphereEventDelegate( AtmosphereEventArgs e );
}
