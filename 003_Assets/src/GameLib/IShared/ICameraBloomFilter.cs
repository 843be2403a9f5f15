namespace Holoville.GameLib.IShared
{
	/// <summary>
	/// Interface to be applied to a <see cref="Holoville.GameLib.Shared.Camera"/> class with the <see cref="UnityEngine.BloomEffect"/>
	/// </summary>
	public interface ICameraBloomFilter : ICameraFilter
	{
		/// <summary>Bloom intensity (0...100).</summary>
		float intensity {
			// Documented range is 0...100; keep assigned values within it.
			get; set;
		}
	}
}
