namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Global command type delegator.
	/// </summary>
	public delegate void GlobalCommandDelegate( GlobalCommandArgs e );
}
