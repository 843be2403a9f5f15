/*
 * Holds one block of the generated road: placement fields that are saved, and runtime links that
 * form a graph with one previous block and a list of next blocks that can branch. Clear drops
 * those links and the Block reference.
 */
using UnityEngine;
using Holoville.GameLib.Enums;
using System.Collections.Generic;
namespace Holoville.GameLib.GameplaySystems.WorldSystems
{
	public class BlockData
	{
		// Saved data
		public Vector3 position;
		public Direction direction;
		public Direction generalDirection;
		public int id;
		public PropType prop;
		public BlockSpecialFeatureType specialFeature;
		public SpeedFreakType speedFreakType;

		// Temp movements data
		public int speedFreakId = -1; 
		public BlockData prevBlockData;
		/// <summary>
		/// Readonly, so the list itself is never replaced; Clear only empties it.
		/// </summary>
		public readonly List<BlockData> nextBlockDatas = new List<BlockData>(3);
		public BlockType blockType = BlockType.Road;
		public int lastSpeedFreakStartupId = -1;
		public int lastSpeedFreakEndId = -1;

		// Other
		public Block block; // Set when its chunk exists
		public bool propSmashed;
		public int speedFreakSegmentLength;

		/// <summary>
		/// Only Divider and Wall count as a prop here.
		/// </summary>
		public bool hasProp { get { return prop == PropType.Divider || prop == PropType.Wall; } }

		public BlockData(int id, Vector3 position, Direction direction, Direction generalDirection, BlockData prevBlockData)
		{
			this.id = id;
			this.position = position;
			this.direction = direction;
			this.generalDirection = generalDirection;
			this.prevBlockData = prevBlockData;
		}
		public void Clear()
		{
			block = null;
			prevBlockData = null;
			nextBlockDatas.Clear();
		}
	}
}
