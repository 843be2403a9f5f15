namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the different graphics quality types.<br/>
	/// The effects associated to each are detailed in <see cref="Holoville.GameLib.MainMenus.Components.GraphicsSettings.SetQuality"/>.
	/// </summary>
	public enum GraphicsQuality
	{
		/// <summary>
		/// Ordered lowest to highest, so numeric comparison ranks quality levels.
		/// </summary>
		Lowest,
		Low,
		Medium,
		High
	}
}
