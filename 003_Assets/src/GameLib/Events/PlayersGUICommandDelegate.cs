namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Players GUI command type delegator.
	/// </summary>
	public delegate void PlayersGUICommandDelegate( PlayersGUICommandArgs e );
}
