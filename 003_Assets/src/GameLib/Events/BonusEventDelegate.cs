namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Bonus event type delegator.
	/// </summary>
	public delegate void BonusEventDelegate( BonusEventArgs e );
}
