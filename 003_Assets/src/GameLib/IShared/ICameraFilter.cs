namespace Holoville.GameLib.IShared
{
	/// <summary>
	/// Interface to be applied to a camera filter (image effect) component
	/// </summary>
	public interface ICameraFilter
	{
		/// <summary>If FALSE the filter is not applied.</summary>
		bool enabled {
			// Lowercase name lets a MonoBehaviour's own enabled property satisfy this interface.
			get; set;
		}
	}
}
