namespace Holoville.GameLib.Events
{
	/// <summary>
	/// Event delegator for events passed from Slider classes.
	/// </summary>
	public delegate void SliderEventDelegate( SliderEventArgs e );
}
