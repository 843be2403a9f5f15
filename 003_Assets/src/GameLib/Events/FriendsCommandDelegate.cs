namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Friends command type delegator.
	/// </summary>
	public delegate void FriendsCommandDelegate( FriendsCommandArgs e );
}
