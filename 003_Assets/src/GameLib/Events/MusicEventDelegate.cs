namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Music event type delegator.
	/// </summary>
	public delegate void MusicEventDelegate( MusicEventArgs e );
}
