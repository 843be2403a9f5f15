/*
 * Generates the road layout as a linked tree of BlockData, one chain at a time, each block one
 * unit along x or z from its predecessor. CreateBlockDatasChain raises the difficulty and grows
 * every open end in _endBlockDatas through AppendBlockDatasTo. For each new block,
 * AppendBlockDatasTo decides whether it is speed-freak, branch, corner, gap or plain road, picks a
 * prop, then turns and places it. The static checks walk back along prevBlockData links to enforce
 * spacing rules, and every random draw is scaled by the chain difficulty. ClearBackBlockDatas
 * drops the open ends of branches that do not lead to a given block, so later chains grow only
 * that path.
 */
using System.Collections.Generic;
using Holoville.GameLib.Enums;
using Holoville.GameLib.PlayersSystems;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.WorldSystems
{
	public class WorldData
	{
		#region Constants

		/// <summary>
		/// Blocks per chain. The first chain counts its start block as one of them, so it appends
		/// one fewer.
		/// </summary>
		private const int BlocksChainSize = 30;
		/// <summary>
		/// Added to globalDifficulty on each chain, so 0.2 becomes 0.25, until capped by the
		/// options' maxDifficulty.
		/// </summary>
		private const float DifficultyIncreaseXChain = 0.05f;
		private const int MaxCornersInARow = 2;
		private const int MaxGapsInARow = 1;
		private const int MinDistanceBeforeGeneralDirectionChange = 30;
		private const int MinDistanceBeforeFirstSpeedFreak = 100;
		private const int MinDistanceBetweenBranches = 18;
		private const int MinDistanceBetweenSpeedFreakSegments = 150;
		private const int MinStraightEasyPathAtStartup = 9;
		private const int MinStraightEasyPathAfterUTurn = 6;
		private const int MinStraightEasyPathAfterSpeedFreak = 12;
		private const int MinStraightEasySpeedFreakPath = 10;
		private const int MinNonBackwardBlocksBeforeSpeedFreak = 4;

		// Probabilities
		private const float MaxSpeedFreakProbability = 0.1f;
		/// <summary>
		/// These Max probabilities are multiplied by currChainDifficulty before each draw: with a
		/// chain difficulty of 0.4, a corner is chosen with chance 0.2.
		/// </summary>
		private const float MaxCornerProbability = 0.5f;
		private const float MaxBranchProbability = 0.8f;
		private const float MaxGapsProbability = 0.25f;
		private const float MaxPropProbability = 0.3f;

		#endregion

		/// <summary>
		/// Static, so it is shared by all instances and reset by each constructor. RandomPropType
		/// reads it, which keeps the first prop of a world an alternate wall or divider in Paranoid
		/// mode.
		/// </summary>
		private static bool _firstPropPlaced;
		/// <summary>
		/// Kept across chains so Freak mode can alternate speed-freak types.
		/// </summary>
		private SpeedFreakType _lastSpeedfreakType;

		/// <summary>
		/// Inclusive range for a speed-freak segment's length in blocks. The constructor raises it
		/// to 100 to 200 in Freak mode.
		/// </summary>
		readonly int _minSpeedFreakBlocks = 30;
		readonly int _maxSpeedFreakBlocks = 80;
		/// <summary>
		/// Open ends of the road tree: the last block of each path appended so far, which the next
		/// CreateBlockDatasChain grows.
		/// </summary>
		readonly List<BlockData> _endBlockDatas = new List<BlockData>();
	
		#region Properties ===============================================================================================================

		public float globalDifficulty { get; private set; }
		public float currChainDifficulty { get; private set; }
		public int totChainsCreated { get; private set; }
		public BlockData startBlockData { get; private set; }
		/// <summary>
		/// Reads the first open end, and throws if there are none yet. Each pass of
		/// AppendBlockDatasTo gives all its ends the same id, because a branch recursion gets the
		/// same remaining count as the loop it came from. A branch at id 40 with 10 blocks left
		/// ends both sides at 50.
		/// </summary>
		public int farthestBlockDataId { get { return _endBlockDatas[0].id; } }

		#endregion

		#region Main ======================================================================================================================
	
		/// <summary>
		/// The starting difficulty is set in order: the debug value or 0, then 0.35 for the Psycho
		/// ship, then Freak or Paranoid overrides it with 0.2 or 0.3.
		/// </summary>
		public WorldData()
		{
			globalDifficulty = Vars.options.isDebugMode ? Vars.options.debugStartDifficulty : 0;
			_firstPropPlaced = false;

			// Modify startup conditions according to player ship
			if (PlayersSystem.currPlayer.shipType == PlayerShipType.Psycho) globalDifficulty = 0.35f;

			// Modify startup conditions according to game mode
			switch (Vars.options.gameDifficulty) {
			case GameDifficulty.Freak:
				_minSpeedFreakBlocks = 100;
				_maxSpeedFreakBlocks = 200;
				globalDifficulty = 0.2f;
				break;
			case GameDifficulty.Paranoid:
				globalDifficulty = 0.3f;
				break;
			}
		}

		/// <summary>
		/// Each call first raises the global difficulty, then draws this chain's difficulty between
		/// half and all of it: 0.3 gives 0.15 to 0.3. That value scales every random feature in the
		/// chain.
		/// </summary>
		public void CreateBlockDatasChain()
		{
			totChainsCreated++;
			globalDifficulty += DifficultyIncreaseXChain;
			if (globalDifficulty > Vars.options.maxDifficulty) globalDifficulty = Vars.options.maxDifficulty;
			currChainDifficulty = globalDifficulty*Random.Range(0.5f, 1);

			// The first call builds the root at the origin facing forward, plus 29 more blocks for
			// a 30-block chain.
			if (startBlockData == null) {
				startBlockData = new BlockData(0, Vector3.zero, Direction.Forward, Direction.Forward, null);
				AppendBlockDatasTo(startBlockData, BlocksChainSize - 1);
			}
			else {
				// The ends are copied and the list cleared before the loop, because
				// AppendBlockDatasTo adds new ends to _endBlockDatas while the loop runs.
				List<BlockData> ebds = new List<BlockData>(_endBlockDatas);
				_endBlockDatas.Clear();
				foreach (BlockData ebd in ebds) {
					AppendBlockDatasTo(ebd, BlocksChainSize);
					// An end that is a dual branch gets both sides: the first call turns with
					// branchSide 0, this one with branchSide 1.
					if (ebd.blockType == BlockType.RoadDualBranch) AppendBlockDatasTo(ebd, BlocksChainSize, 1);
				}
			}
		}

		/// <summary>
		/// Walks back from startingBlockData to the root. At each dual branch with children, the
		/// child other than the one just walked from counts as unused, and its open ends are
		/// dropped so later chains stop growing it. The blocks stay linked; only _endBlockDatas
		/// changes.
		/// </summary>
		public void ClearBackBlockDatas(BlockData startingBlockData)
		{
			if (startingBlockData == null) return;

			BlockData prevBd = startingBlockData;
			for (BlockData tBd = startingBlockData.prevBlockData; tBd != null; tBd = tBd.prevBlockData) {
				if (tBd.blockType == BlockType.RoadDualBranch && tBd.nextBlockDatas.Count > 0) {
					// If child 0 is on the walked path, the unused side is index 1; otherwise it
					// is index 0.
					int i = tBd.nextBlockDatas[0] == prevBd ? 1 : 0;
					ClearUnusedBranch(tBd.nextBlockDatas[i]);	
				}
				prevBd = tBd;
			}
		}

		#endregion

		#region Methods ===================================================================================================================

		/// <summary>
		/// Appends tot blocks in a line after appendToBlockData. A nonzero branchSide picks
		/// RotateBy90(true), and it affects only the first block, when the start is a dual branch.
		/// Dual branches met on the way recurse for their other side, and the last block each call
		/// appends becomes an open end.
		/// </summary>
		void AppendBlockDatasTo(BlockData appendToBlockData, int tot, int branchSide = 0)
		{
			BlockData prevBd = appendToBlockData;
			BlockData appBd = null;
			while (tot > 0) {
				tot--;

				// A new block starts from its predecessor: id plus one, position, heading, general
				// heading and speed-freak markers. Later steps change its type, prop, direction
				// and position.
				appBd = new BlockData(prevBd.id + 1, prevBd.position, prevBd.direction, prevBd.generalDirection, prevBd);
				appBd.lastSpeedFreakStartupId = prevBd.lastSpeedFreakStartupId;
				appBd.lastSpeedFreakEndId = prevBd.lastSpeedFreakEndId;
				prevBd.nextBlockDatas.Add(appBd);
				bool prevWasBranch = false;

				// Special blocks
				if (GameplaySystem.isTutorialMode && appBd.id < TutorialSystem.TotTutorialBlocks) {
					prevWasBranch = false;
					switch (appBd.id) {
					case TutorialSystem.WallBlockId: // Line with props
						appBd.prop = PropType.Wall;
						break;
					case TutorialSystem.GapBlockId: // Line with gap
						appBd.blockType = BlockType.Gap;
						break;
					case TutorialSystem.DividerBlockId: // Line with divider
						appBd.prop = PropType.Divider;
						break;
					case TutorialSystem.RightCornerBlockId: // Corner
						appBd.blockType = BlockType.RoadCorner;
						appBd.direction = Direction.Right;
						break;
					case TutorialSystem.BoostStartBlockId: // Speed-freak start
						appBd.specialFeature = BlockSpecialFeatureType.TutorialBoostStart;
						break;
					case TutorialSystem.BoostEndBlockId: // Speed-freak end
						appBd.specialFeature = BlockSpecialFeatureType.TutorialBoostEnd;
						break;
					case TutorialSystem.EndTutorialBlockId: // End
						appBd.specialFeature = BlockSpecialFeatureType.TutorialEnd;
						break;
					default:
						break;
					}
				}
				else {
					prevWasBranch = prevBd.blockType == BlockType.RoadDualBranch;

					#region Attributes and specialFeature ====================================================

					// A running speed-freak segment forces this block to continue it. When the
					// segment has just finished, the predecessor's id is stored as the segment
					// end.
					bool blockMustBeSpeedFreak = BlockMustBeSpeedFreak(appBd);
					if (!blockMustBeSpeedFreak && prevBd.specialFeature == BlockSpecialFeatureType.SpeedFreakMode) appBd.lastSpeedFreakEndId = prevBd.id;
                    // Straight-easy blocks get no random feature or prop. They are the first 9
                    // blocks, the 6 after two corners in a row, and the 12 after a speed-freak
                    // segment ends (3 in Freak).
                    bool blockMustBeStraightEasy = !blockMustBeSpeedFreak && (appBd.id < MinStraightEasyPathAtStartup || !HasMinDistanceSinceLastUTurn(appBd, MinStraightEasyPathAfterUTurn) || !HasMinDistanceSinceLastSpeedFreakEnd(
                        appBd,
                        Vars.options.gameDifficulty == GameDifficulty.Freak ? 3 : MinStraightEasyPathAfterSpeedFreak));
					if (!blockMustBeStraightEasy) {
						// yLen is the integer part of the ship's current max speed times
						// CitySystem.CityChangeDuration. onYStraight holds for ids above
						// citiesDistance whose remainder by it is at most yLen: with 200 and 20,
						// ids 201 to 220 and 400 to 420. It also needs an id no more than
						// lastCityDistance plus yLen and a city that can change. Such blocks get
						// no branch, corner, gap or prop.
						int yLen = (int) (GameplaySystem.playerShip.currMaxSpeed * CitySystem.CityChangeDuration);
						bool onYStraight = appBd.id <= CitySystem.lastCityDistance + yLen && CitySystem.canChangeCity && appBd.id > GameplaySystem.settings.citiesDistance
						                   && appBd.id % GameplaySystem.settings.citiesDistance <= yLen;
						// In Freak mode, any block allowed to be speed-freak becomes one.
						// Elsewhere the chance is 0.1 times the chain difficulty, so 4% at 0.4.
						bool isSpeedfreak = blockMustBeSpeedFreak
						                    || BlockCanBeSpeedFreak(appBd) && (Vars.options.gameDifficulty == GameDifficulty.Freak || GameUtils.NextRandom() <= MaxSpeedFreakProbability*currChainDifficulty);
						if (isSpeedfreak) {
							appBd.specialFeature = BlockSpecialFeatureType.SpeedFreakMode;
							if (prevBd.specialFeature != BlockSpecialFeatureType.SpeedFreakMode) {
								// First block of a speedfreak mode
								appBd.speedFreakType = NextSpeedFreakType(_lastSpeedfreakType);
								_lastSpeedfreakType = appBd.speedFreakType;
								// Random.Range with ints excludes the upper bound, hence the +1:
								// 30 to 80 blocks inclusive by default.
								appBd.speedFreakSegmentLength = Random.Range(_minSpeedFreakBlocks, _maxSpeedFreakBlocks + 1);
								appBd.speedFreakId = 0;
								appBd.lastSpeedFreakStartupId = appBd.id;
								if (CitySystem.canChangeCity) {
									// Check if speedfreak section overlaps next y-distance and if so remove that distance from the section
									if (onYStraight) {
										// A segment starting inside the straight stretch is
										// lengthened by the stretch's remaining blocks: id 410
										// with citiesDistance 200 and yLen 20 gives 400 and adds
										// 10.
										int lastCityYDistance = (appBd.id/GameplaySystem.settings.citiesDistance)*GameplaySystem.settings.citiesDistance;
										appBd.speedFreakSegmentLength += yLen - (appBd.id - lastCityYDistance);
									}
									else {
										// Integer division finds the last multiple of
										// citiesDistance the segment reaches. If that is at or
										// after the start, the segment is lengthened by yLen: id
										// 350 with length 80 reaches 400.
										int newLastY = (appBd.id + appBd.speedFreakSegmentLength)/GameplaySystem.settings.citiesDistance*GameplaySystem.settings.citiesDistance;
										if (newLastY >= appBd.id) appBd.speedFreakSegmentLength += yLen;
									}
								}
							}
							else {
								// Speedfreak section continues
								appBd.speedFreakType = prevBd.speedFreakType;
								appBd.speedFreakSegmentLength = prevBd.speedFreakSegmentLength;
								appBd.speedFreakId = prevBd.speedFreakId + 1;
							}

							// Optional corner
							if (!onYStraight && appBd.speedFreakType == SpeedFreakType.CornersWithoutProps && appBd.speedFreakId >= MinStraightEasySpeedFreakPath
							    && BlockCanBeCorner(appBd)
							    && GameUtils.NextRandom() <= 1*currChainDifficulty) {
								appBd.blockType = BlockType.RoadCorner;
							}
						}
						else if (!onYStraight) {
							// Branch, corner and gap are tried in that order, each with its own
							// draw. At most one is set, and each later one is tried only if the
							// earlier one failed.
							if (BlockCanBeBranch(appBd) && GameUtils.NextRandom() <= MaxBranchProbability*currChainDifficulty) {
								// Add branch
								appBd.blockType = BlockType.RoadDualBranch;
							}
							else if (BlockCanBeCorner(appBd) && GameUtils.NextRandom() <= MaxCornerProbability*currChainDifficulty) {
								// Add corner
								appBd.blockType = BlockType.RoadCorner;
							}
							else if (BlockCanBeGap(appBd) && GameUtils.NextRandom() <= MaxGapsProbability*currChainDifficulty) {
								// Add gap
								appBd.blockType = BlockType.Gap;
							}
						}

					#endregion

					#region PropType =========================================================================

						if (!onYStraight) {
							// Props are more likely in speed-freak blocks and in Paranoid mode:
							// 0.6 instead of 0.3, times the chain difficulty.
							float propProbability = appBd.specialFeature == BlockSpecialFeatureType.SpeedFreakMode || Vars.options.gameDifficulty == GameDifficulty.Paranoid
								?
									// Speed-freak
									0.6f
								:
									// Normal probability
									MaxPropProbability;
							if (BlockCanHaveProp(appBd) && GameUtils.NextRandom() <= propProbability*currChainDifficulty) {
								appBd.prop = RandomPropType();
								if (!_firstPropPlaced) _firstPropPlaced = true;
							}
						}

					#endregion
					}

					#region Orientation (for corners OR dualBranches) ========================================

					// There are three cases. A block off its general heading, with enough blocks
					// since the last general change, flips the general heading (Left to Right, any
					// other value to Left) and takes it. A block on its general heading turns 90
					// degrees. Otherwise the block turns back to the general heading.
					if (appBd.blockType == BlockType.RoadCorner) {
						// Corner orientation
						bool generalDirectionCanChange = BlockCanChangeGeneralDirection(appBd);
						if (appBd.direction != appBd.generalDirection && generalDirectionCanChange) {
							appBd.generalDirection = appBd.generalDirection == Direction.Left ? Direction.Right : Direction.Left;
							appBd.direction = appBd.generalDirection;
						}
						else if (appBd.direction == appBd.generalDirection) {
							// Harder modes always pick a random side. Easier ones first look at
							// the two previous blocks for a corner and, if one is found, take the
							// heading of the block before that corner.
							switch (Vars.options.gameDifficulty) {
							case GameDifficulty.Pro:
							case GameDifficulty.Insane:
							case GameDifficulty.Freak:
							case GameDifficulty.Paranoid:
								appBd.direction = RandomRotateDirectionBy90(appBd.direction);
								break;
							default:
								bool hasCornerIn2LastBlocks = false;
								BlockData tempData = appBd.prevBlockData;
								for (int n = 0; n < MaxCornersInARow && tempData.prevBlockData != null; tempData = tempData.prevBlockData, n++) {
									if (tempData.blockType != BlockType.RoadCorner) continue;
									appBd.direction = tempData.prevBlockData.direction;
									hasCornerIn2LastBlocks = true;
									break;
								}
								if (!hasCornerIn2LastBlocks) appBd.direction = RandomRotateDirectionBy90(appBd.direction); // It's a fresh new corner
								break;
							}
						}
						else appBd.direction = appBd.generalDirection; // Can't change general direction
					}

					#endregion
				}

				#region Contextual Orientation (branches) ========================================================

				// A block is placed one step along its predecessor's heading, so a corner's new
				// direction only moves the block after it.
				Direction orientation = prevBd.direction;

				// Branch --> rotate 90 degrees different from the one behind
				if (prevWasBranch) {
					// The first block after a dual branch turns 90 degrees from it, to the side
					// set by branchSide. If that heading points against its general heading, it
					// becomes the general heading. branchSide is cleared so a later branch in the
					// same call turns with side 0.
					orientation = appBd.direction = prevBd.direction.RotateBy90(branchSide != 0);
					if (appBd.direction.IsOppositeTo(appBd.generalDirection)) // Never allow opposite side to general direction
						appBd.generalDirection = appBd.direction;
					branchSide = 0;
				}

				#endregion

				#region Position =================================================================================

				// Forward and Backward step along z, Left and Right along x, one unit each.
				switch (orientation) {
				case Direction.Forward:
					appBd.position.z++;
					break;
				case Direction.Backward:
					appBd.position.z--;
					break;
				case Direction.Left:
					appBd.position.x--;
					break;
				case Direction.Right:
					appBd.position.x++;
					break;
				}

				// The other side of a new branch is grown first, recursively, with the same
				// remaining count. Both sides therefore end at the same id, and the recursion's
				// path becomes child 0 of the branch.
				if (appBd.blockType == BlockType.RoadDualBranch) AppendBlockDatasTo(appBd, tot, 1);

				#endregion

				prevBd = appBd;
			}

			// End of datas
			if (appBd != null) _endBlockDatas.Add(appBd);
		}

		/// <summary>
		/// Removes every block of the subtree from _endBlockDatas. It follows child 0 and recurses
		/// into child 1 wherever a block has two children.
		/// </summary>
		void ClearUnusedBranch(BlockData fromBlockData)
		{
			BlockData tBd = fromBlockData;
			while (tBd != null) {
				_endBlockDatas.Remove(tBd);
				if (tBd.nextBlockDatas.Count > 1) ClearUnusedBranch(tBd.nextBlockDatas[1]);
				if (tBd.nextBlockDatas.Count == 0) return;
				tBd = tBd.nextBlockDatas[0];
			}
		}

		#endregion

		#region Static Methods ================================================================================================================

		/// <summary>
		/// True only when 30 blocks in a row, this one included, share its general heading;
		/// Training and Hard never allow a change. If only 12 blocks share the heading, dist stops
		/// at 12 and the result is false.
		/// </summary>
		static bool BlockCanChangeGeneralDirection(BlockData blockData)
		{
			switch (Vars.options.gameDifficulty) {
			case GameDifficulty.Training:
			case GameDifficulty.Hard:
				return false;
			}
			int dist = 1;
			Direction gd = blockData.generalDirection;
			BlockData bd = blockData.prevBlockData;
			while (bd != null && bd.generalDirection == gd && dist < MinDistanceBeforeGeneralDirectionChange) {
				dist++;
				bd = bd.prevBlockData;
			}

			return dist >= MinDistanceBeforeGeneralDirectionChange;
		}

		/// <summary>
		/// True while the previous block is in a speed-freak segment that has not reached its last
		/// index. With length 50, predecessors at speedFreakId 0 to 48 force another block, so the
		/// segment has 50 blocks with ids 0 to 49.
		/// </summary>
		static bool BlockMustBeSpeedFreak(BlockData blockData)
		{
			if (Vars.options.gameDifficulty == GameDifficulty.Training) return false;

			BlockData prevBd = blockData.prevBlockData;
			if (prevBd.specialFeature != BlockSpecialFeatureType.SpeedFreakMode) return false;

			return prevBd.speedFreakId < blockData.prevBlockData.speedFreakSegmentLength - 1;
		}

		/// <summary>
		/// Freak allows every block and Training none. Otherwise a block needs an id of 100 or more
		/// and the noSpeedfreaks option off. It also needs no backward heading on itself or its 4
		/// predecessors, and more than 150 blocks since the last segment ended.
		/// </summary>
		static bool BlockCanBeSpeedFreak(BlockData blockData)
		{
			switch (Vars.options.gameDifficulty) {
			case GameDifficulty.Training:
				return false;
			case GameDifficulty.Freak:
				return true;
			}

			if (Vars.options.noSpeedfreaks || blockData.id < MinDistanceBeforeFirstSpeedFreak) return false;

			if (blockData.lastSpeedFreakEndId == -1) {
				// Never a speed-freak: needs min number of blocks not going backwards before trying to create one
				return blockData.direction != Direction.Backward && HasMinDistanceSinceLastBackwardDirection(blockData, MinNonBackwardBlocksBeforeSpeedFreak);
			}
			else {
				// Already a speed-freak before: needs a minimum distance from previous and min number of blocks not going backwards
				return blockData.direction != Direction.Backward
				       && blockData.id - blockData.lastSpeedFreakEndId > MinDistanceBetweenSpeedFreakSegments
				       && HasMinDistanceSinceLastBackwardDirection(blockData, MinNonBackwardBlocksBeforeSpeedFreak);
			}
		}

        /// <summary>
        /// The loop runs once and checks only the predecessor. There is no gap after a corner or
        /// branch, none when the predecessor or the block before it has a hazard, and none when the
        /// predecessor is the root.
        /// </summary>
        static bool BlockCanBeGap(BlockData blockData)
        {
			if (Vars.options.gameDifficulty == GameDifficulty.Training) return false;

			BlockData tBd = blockData.prevBlockData;
	        for (int n = 1; n > 0 && tBd != null; tBd = tBd.prevBlockData) {
		        n--;
                if (n == 0 && tBd.blockType == BlockType.RoadCorner || tBd.blockType == BlockType.RoadDualBranch) return false;
                if(BlockHasHazard(tBd) || tBd.prevBlockData == null || BlockHasHazard(tBd.prevBlockData)) continue;
		        return true;
	        }

	        return false;
        }

		/// <summary>
		/// Outside Pro mode, a corner never directly follows another. The loop then looks back up
		/// to two blocks: plain road or a gap allows the corner, and a branch forbids it. A corner
		/// forbids it when it faces the general heading of the block after it, or when that block
		/// cannot change general heading. In Pro two corners in a row can pass, but a third finds
		/// no road within two blocks and fails.
		/// </summary>
		static bool BlockCanBeCorner(BlockData blockData)
		{
			if (Vars.options.straightRoad) return false;

			// Check if prev block is a corner
			BlockData curBd = blockData.prevBlockData;
			if (curBd != null 
			    && Vars.options.gameDifficulty != GameDifficulty.Pro
			    && curBd.blockType == BlockType.RoadCorner) return false;

			for (int n = 2; n > 0 && curBd != null; curBd = curBd.prevBlockData) {
				n--;
				if (curBd.blockType == BlockType.Road || curBd.blockType == BlockType.Gap) return true;
				if (curBd.blockType == BlockType.RoadDualBranch) return false;
				// Previous block is a corner
				if (curBd.blockType == BlockType.RoadCorner
				    && (curBd.direction == blockData.generalDirection || !BlockCanChangeGeneralDirection(blockData))) return false;
				blockData = curBd;
			}

			return false;
		}

		/// <summary>
		/// Needs 18 predecessors that are neither corners nor branches; fewer than 18 blocks back
		/// to the root also fails. A block off its general heading must also be allowed to change
		/// it.
		/// </summary>
		static bool BlockCanBeBranch(BlockData blockData)
		{
			if (Vars.options.straightRoad) return false;
			if (blockData.direction != blockData.generalDirection && !BlockCanChangeGeneralDirection(blockData)) return false;

			// Check if min distance is respected
			int n = 0;
			BlockData prevBd = blockData.prevBlockData;
			while (n < MinDistanceBetweenBranches) {
				n++;
				if (prevBd == null || prevBd.blockType == BlockType.RoadCorner || prevBd.blockType == BlockType.RoadDualBranch) return false;
				prevBd = prevBd.prevBlockData;
			}

			return true;
		}

		/// <summary>
		/// A prop needs a plain road block right after a plain road block that has no prop, and no
		/// hazard two blocks back. In speed-freak segments, the corners type never gets props, and
		/// other types wait past their first 10 blocks.
		/// </summary>
		static bool BlockCanHaveProp(BlockData blockData)
		{
			if (Vars.options.gameDifficulty == GameDifficulty.Training) return false;

			if(blockData.specialFeature == BlockSpecialFeatureType.SpeedFreakMode) {
				if(blockData.speedFreakType == SpeedFreakType.CornersWithoutProps || blockData.speedFreakId < MinStraightEasySpeedFreakPath) return false;
			}

			return blockData.blockType == BlockType.Road
				&& blockData.prevBlockData.blockType == BlockType.Road
				&& blockData.prevBlockData.prop == PropType.None
				&& !BlockHasHazard(blockData.prevBlockData.prevBlockData);
		}

		/// <summary>
		/// Harder modes skip the check. Otherwise any corner among the last minDistance
		/// predecessors fails it; the root is not checked.
		/// </summary>
		static bool HasMinDistanceToMakeWideUTurn(BlockData blockData, int minDistance)
		{
			switch (Vars.options.gameDifficulty) {
			case GameDifficulty.Pro:
			case GameDifficulty.Insane:
			case GameDifficulty.Freak:
			case GameDifficulty.Paranoid:
				return true;
			}

			BlockData bd = blockData.prevBlockData;
			for (int n = 0; n < minDistance && bd != null && bd.prevBlockData != null; bd = bd.prevBlockData, n++) {
				if (bd.blockType != BlockType.RoadCorner) continue;
				return false;
			}

			return true;
		}

		/// <summary>
		/// A corner directly preceded by another corner within the last minDistance blocks counts
		/// as a recent U-turn and fails the check.
		/// </summary>
		static bool HasMinDistanceSinceLastUTurn(BlockData blockData, int minDistance)
		{
			BlockData bd = blockData.prevBlockData;
			for (int n = 0; n < minDistance && bd != null && bd.prevBlockData != null; bd = bd.prevBlockData, n++) {
				if(bd.blockType == BlockType.RoadCorner && bd.prevBlockData.blockType == BlockType.RoadCorner) return false;
			}

			return true;
		}

		/// <summary>
		/// Fails if any of the last minDistance predecessors heads Backward. A path with fewer
		/// blocks than that passes.
		/// </summary>
		static bool HasMinDistanceSinceLastBackwardDirection(BlockData blockData, int minDistance)
		{
			BlockData bd = blockData.prevBlockData;
			for (int n = 0; n < minDistance && bd != null; bd = bd.prevBlockData, n++) {
				if (bd.direction == Direction.Backward) return false;
			}

			return true;
		}

		/// <summary>
		/// -1 means no segment has finished yet. With an end at id 200 and minDistance 12, the
		/// first id to pass is 213.
		/// </summary>
		static bool HasMinDistanceSinceLastSpeedFreakEnd(BlockData blockData, int minDistance)
		{
			return blockData.lastSpeedFreakEndId == -1 || blockData.id - blockData.lastSpeedFreakEndId > minDistance;
		}

		#region Random methods

		/// <summary>
		/// Turns either way with equal chance.
		/// </summary>
		static Direction RandomRotateDirectionBy90(Direction direction)
		{
			return direction.RotateBy90(GameUtils.NextRandom() > 0.5f);
		}

		/// <summary>Returns a random propType</summary>
		static PropType RandomPropType()
		{
			// Half the props are walls and half dividers. In Paranoid mode the plain form is
			// possible only after the first prop has been placed; before that, and on half of the
			// later draws, the alternate form is used.
			if (GameUtils.NextRandom() > 0.5f) {
				// Wall and alt-wall
				if (Vars.options.gameDifficulty == GameDifficulty.Paranoid) {
					return _firstPropPlaced && GameUtils.NextRandom() > 0.5f ? PropType.Wall : PropType.AltWall;
				}
				return PropType.Wall;
			}
			else if(Vars.options.gameDifficulty == GameDifficulty.Paranoid) return _firstPropPlaced && GameUtils.NextRandom() > 0.5f ? PropType.Divider : PropType.AltDivider;
			return PropType.Divider;
		}

		/// <summary>
		/// Freak alternates between the two types and picks at random when the previous value is
		/// neither. Paranoid always uses straight segments with props, and other modes flip a coin.
		/// </summary>
		static SpeedFreakType NextSpeedFreakType(SpeedFreakType prevType)
		{
			switch (Vars.options.gameDifficulty) {
			case GameDifficulty.Freak:
				switch (prevType) {
				case SpeedFreakType.StraightWithProps:
					return SpeedFreakType.CornersWithoutProps;
				case SpeedFreakType.CornersWithoutProps:
					return SpeedFreakType.StraightWithProps;
				}
				return GameUtils.RandomBool() ? SpeedFreakType.StraightWithProps : SpeedFreakType.CornersWithoutProps;
			case GameDifficulty.Paranoid:
				return SpeedFreakType.StraightWithProps;
			default:
				return GameUtils.RandomBool() ? SpeedFreakType.StraightWithProps : SpeedFreakType.CornersWithoutProps;
			}
		}

		#endregion

		/// <summary>
		/// A gap, or any wall or divider in plain or alternate form, counts as a hazard.
		/// </summary>
		static bool BlockHasHazard(BlockData blockData)
		{
			return blockData.blockType == BlockType.Gap || blockData.prop == PropType.Wall || blockData.prop == PropType.Divider
				|| blockData.prop == PropType.AltWall || blockData.prop == PropType.AltDivider;
		}

		#endregion
	}
}
