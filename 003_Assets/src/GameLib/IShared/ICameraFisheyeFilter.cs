namespace Holoville.GameLib.IShared
{
	/// <summary>
	/// Interface to be applied to a <see cref="Holoville.GameLib.Shared.Camera"/> class
	/// with the FisheyeFilter from <see cref="Holoville.GameLib.ThirdParty"/>
	/// </summary>
	public interface ICameraFisheyeFilter : ICameraFilter
	{
		/// <summary>Fish-eye effect strength. It is the ratio of the radius of the circular picture to be transformed to the radius of the screen. In other words, it is the ratio of the focal length of the fish-eye lens to the focal length of a regular lens. (2 - 100)</summary>
		float strength {
			// Documented range is 2 to 100, so zero and one fall outside it, unlike the other
			// filters' ranges.
			get; set;
		}
	}
}
