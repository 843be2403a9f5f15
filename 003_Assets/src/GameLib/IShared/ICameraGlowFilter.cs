using UnityEngine;

namespace Holoville.GameLib.IShared
{
	/// <summary>
	/// Interface to be applied to a <see cref="Holoville.GameLib.Shared.Camera"/> class
	/// with the BulbFilter from <see cref="Holoville.GameLib.ThirdParty"/>
	/// </summary>
	public interface ICameraGlowFilter : ICameraFilter
	{
		/// <summary>Color tint</summary>
		Color tint {
			// Color is a struct, so the getter returns a copy; reassign to apply.
			get; set;
		}
	}
}
