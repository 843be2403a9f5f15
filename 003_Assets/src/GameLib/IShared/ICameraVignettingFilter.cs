namespace Holoville.GameLib.IShared
{
	/// <summary>
	/// Interface to be applied to a <see cref="Holoville.GameLib.Shared.Camera"/>
	/// with the <see cref="UnityEngine.VignettingAberrationEffect"/>
	/// </summary>
	public interface ICameraVignettingFilter : ICameraFilter
	{
		/// <summary>The Vignetting Amount adjusts how strongly pixels on the edge of screen get blackened. (0...1)</summary>
		float vignetting {
			// Both vignetting and aberration use 0...1, unlike bloom intensity's 0...100; don't
			// pass one filter's scale to another.
			get; set;
		}
		/// <summary>The strength of the Aberration effect. Higher values translate to greater splitting between color channels. (0...1)</summary>
		float aberration {
			get; set;
		}
	}
}
