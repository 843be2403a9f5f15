using Holoville.GameCore.Interfaces;

namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Types of road blocks.
	/// </summary>
	public enum BlockType
	{
		/// <summary>
		/// Gap is value zero, so an unassigned BlockType reads as Gap.
		/// </summary>
		Gap,
		Road,
		RoadCorner,
		RoadDualBranch
	}
}
