namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Control scheme used, based on the input options
	/// </summary>
	public enum ControlScheme
	{ 
		/// <summary>
		/// Keyboard is value zero, so an unset ControlScheme reads as Keyboard.
		/// </summary>
		Keyboard, // Keyboard control scheme
		Gamepad // Gamepad control scheme
	}
}
