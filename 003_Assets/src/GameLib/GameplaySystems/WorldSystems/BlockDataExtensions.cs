/*
 * Runs depth-limited, depth-first searches forward through nextBlockDatas, following every branch.
 * nextBlocksCount is how many steps ahead to look: 1 checks only the direct next blocks, 2 also
 * checks their next blocks. The starting block is checked only when includeFirstBlock is true, and
 * recursive calls never check it again.
 */
using Holoville.GameLib.Enums;
using UnityEngine;
namespace Holoville.GameLib.GameplaySystems.WorldSystems
{
	public static class BlockDataExtensions
	{
		public static bool HasPropWithinNextBlocks(this BlockData blockData, int nextBlocksCount, PropType pType, bool includeFirstBlock = false)
		{
			// A count of 0 or less finds nothing, even with includeFirstBlock set.
			if (nextBlocksCount <= 0) return false;

			if (includeFirstBlock && blockData.prop == pType) return true;

			var nextBlocks = blockData.nextBlockDatas;
			for (int i = 0, count = nextBlocks.Count; i < count; ++i) {
				BlockData bData = nextBlocks[i];
				if (bData.prop == pType) return true;
				// The count drops by one at each level; with a count of 2 the recursive call
				// checks the grandchildren, and its own calls stop at 0.
				if (HasPropWithinNextBlocks(bData, nextBlocksCount - 1, pType)) return true;
			}
			return false;
		}
		public static Transform PropWithinNextBlocks(this BlockData blockData, int nextBlocksCount, PropType pType, bool includeFirstBlock = false)
		{
			if (nextBlocksCount <= 0) return null;

			if (includeFirstBlock && blockData.prop == pType) {
				// A matching block with no Block or prop transform returns null at once, ending
				// the search even if a later block has the prop.
				return blockData.block == null || blockData.block.propTransform == null ? null : blockData.block.propTransform;
			}

			var nextBlocks = blockData.nextBlockDatas;
			for (int i = 0, count = nextBlocks.Count; i < count; ++i) {
				BlockData bData = nextBlocks[i];
				if (bData.prop == pType) return bData.block == null || bData.block.propTransform == null ? null : bData.block.propTransform;
				Transform prop = PropWithinNextBlocks(bData, nextBlocksCount - 1, pType);
				if (prop != null) return prop;
			}
			return null;
		}

		public static bool HasTurnWithinNextBlocks(this BlockData blockData, int nextBlocksCount, bool includeFirstBlock = false)
		{
			if (nextBlocksCount <= 0) return false;

			if (includeFirstBlock) {
				// Corners and dual branches count as turns.
				if ((blockData.blockType == BlockType.RoadCorner) || (blockData.blockType == BlockType.RoadDualBranch)) return true;
			}

			var nextBlocks = blockData.nextBlockDatas;
			for (int i = 0, count = nextBlocks.Count; i < count; ++i) {
				BlockData bData = nextBlocks[i];
				if (bData.blockType == BlockType.RoadCorner || bData.blockType == BlockType.RoadDualBranch) return true;
				if (HasTurnWithinNextBlocks(bData, nextBlocksCount - 1, false)) return true;
			}

			return false;
		}
	}
}
