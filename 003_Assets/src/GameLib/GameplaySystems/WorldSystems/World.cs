using System.Collections.Generic;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.WorldSystems
{
  /// <summary>
  /// Builds and animates the scene blocks for the block data held by a WorldData, and keeps one end
  /// block per open branch.
  /// </summary>
  public class World : IDestroyable
  {
    #region enums and constants ////////////////////////////////////////////////////////

    private const float _GapBetweenTweens = 0.04f;

    #endregion

    #region statics and public properties ////////////////////////////////////////////////////////

    /// <summary>
    /// Static and shared, so it is cleared both when a World is built and when it is destroyed.
    /// Lookups then only ever hit the current world's blocks.
    /// </summary>
    public static readonly Dictionary<Transform, Block> TransformToBlock = new Dictionary<Transform, Block>();

    public int farthestBlockId
    {
      // Returns -1 until the first blocks are created.
      get { return _endBlocks.Count == 0 ? -1 : _endBlocks[0].data.id; }
    }

    public bool destroyed { get; private set; }

    #endregion

    #region private vars ////////////////////////////////////////////////////////

    readonly WorldData _worldData;
    readonly Transform _worldTransform;
    readonly List<Block> _endBlocks = new List<Block>();

    #endregion

    // █ PUBLIC METHODS ████████████████████████████████████████████████████████████████████████████████████████████████████████
    #region █████ PUBLIC METHODS ////////////////////////////////////////////

    public World(WorldData worldData)
    {
      // Clear blocks data from previous world (if any)
      TransformToBlock.Clear();
      _worldData = worldData;
      _worldTransform = new GameObject("World").transform;
      // Destroy is the only place that unsubscribes, so it must be called or the static event
      // keeps this instance alive.
      PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
    }

    /// <summary>
    /// Creates and adds the given number of blocks, appending them to the world data on which this instance is based on,
    /// in proper order.
    /// </summary>
    /// <param name="totToCreate">N. of blocks to create.</param>
    /// <param name="appendToBlock">Currently ignored.</param>
    public void CreateBlocks(int totToCreate, Block appendToBlock = null)
    {
      // On the first call the start block is created directly, so only totToCreate - 1 more are
      // appended and the total is still totToCreate.
      if (_endBlocks.Count == 0) {
        AppendBlocksTo(CreateBlock(_worldData.startBlockData), totToCreate - 1);
        return;
      }

      // Put together an array representing all branches to which new blocks must be appended,
      // then clears _endBlocks (which is a different array) so it can be refilled with the new end blocks
      List<Block> branchBlocks = new List<Block>(_endBlocks);
      _endBlocks.Clear();

      // Create new blocks for each branch in branchBlocks
      foreach (Block appendTo in branchBlocks) {
        AppendBlocksTo(appendTo, totToCreate);
        // If this block is a dual branch, we must append it also to the other side
        if (appendTo.data.blockType == BlockType.RoadDualBranch) AppendBlocksTo(appendTo, totToCreate, 1);
      }
    }

    /// <summary>
    /// Removes and destroys all the blocks before the given one.
    /// </summary>
    /// <param name="startingBlock">The starting block.</param>
    public void ClearBackBlocks(Block startingBlock)
    {
      if (startingBlock == null) return;

      BlockData currentBlockData = startingBlock.data;
      BlockData prevBlockData = startingBlock.data.prevBlockData;
      // The walk stops at the first block already being cleared. Repeated calls therefore only
      // process the part behind the previous starting block.
      while (prevBlockData != null && prevBlockData.block != null && !prevBlockData.block.isBeingCleared) {
        Block prevBlock = prevBlockData.block;
        prevBlock.isBeingCleared = true;

        AnimateOutBlock(prevBlock);

        // Remove all other branches linked to this block
        if (prevBlock.data.blockType == BlockType.RoadDualBranch) {
          // The side the path came through is kept and the other side is cleared.
          int unusedBranchSide = prevBlock.data.nextBlockDatas[0] == currentBlockData ? 1 : 0;
          ClearUnusedBranch(prevBlock.data.nextBlockDatas[unusedBranchSide]);
        }

        currentBlockData = prevBlock.data;
        prevBlockData = prevBlock.data.prevBlockData;
      }
    }

    public void Destroy()
    {
      if (destroyed) return;

      destroyed = true;
      PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
      // Stops every world tween, both animate-in and animate-out.
      HOTween.HOTween.Kill(TweenId.World);

      TransformToBlock.Clear();
    }

    #endregion

    // █ INTERNAL METHODS ████████████████████████████████████████████████████████████████████████████████████████████████████
    #region █████ INTERNAL METHODS ////////////////////////////////////////////

    Block CreateBlock(BlockData blockData, float tweenDelay = 0)
    {
      Block block = new Block(blockData, _worldTransform);
      block.transform.localScale = new Vector3(1, 1, 0.99f);
      // The animation duration shrinks as the ship gets faster: at speed 8 it lasts 0.5 s. As a
      // From tween, the block starts at scale 0.1 and offset -4 on Y, then settles into place.
      HOTween.HOTween.From(block.transform, 4 / GameplaySystem.playerShip.speed,
                           new TweenParms()
                          .IntId(TweenId.World)
                          .Delay(tweenDelay)
                          .Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f))
                          .Prop("position", new PlugVector3Y(-4, EaseType.EaseOutQuart, true))
                          .Ease(Vars.options.blockEaseIn));
      return block;
    }

    /// <summary>
    /// Creates and adds/appends the given number of blocks to the given appendToBlock and the consecutive ones.
    /// </summary>
    void AppendBlocksTo(Block appendToBlock, int tot, int branchSide = 0, float startDelay = 0.0f)
    {
      // Create and animate in blocks
      float tweenDelay = startDelay;
      Block lastCreatedBlock = null;
      while (tot > 0) {
        tot--;
        BlockData nextBlockData = appendToBlock.data.nextBlockDatas[branchSide];
        lastCreatedBlock = CreateBlock(nextBlockData, tweenDelay);
        // branchSide applies only to the first block appended.
        branchSide = 0; // From next block on, always append on default side
        appendToBlock = lastCreatedBlock;
        // This staggers the animations: the fifth block starts startDelay + 0.16 s.
        tweenDelay += _GapBetweenTweens;
        // If this block is a dual branch, we must append it also to the other side
        if (lastCreatedBlock.data.blockType == BlockType.RoadDualBranch && tot > 0) {
          AppendBlocksTo(lastCreatedBlock, tot, 1, tweenDelay);
        }

      }
      // Add last created block to _endBlocks
      if (lastCreatedBlock != null) _endBlocks.Add(lastCreatedBlock);
    }

    /// <summary>
    /// Searches recursively for unused branches starting from the given block
    /// and animates out all used blocks, stopping at the first unused one (and all its consecutive ones).
    /// </summary>
    /// <param name="fromBlockData">The starting block.</param>
    void ClearUnusedBranch(BlockData fromBlockData)
    {
      BlockData curData = fromBlockData;
      while (curData != null && curData.block != null && !curData.block.isBeingCleared) {
        Block curBlock = curData.block;
        // Removed so CreateBlocks never extends a branch that is being cleared.
        _endBlocks.Remove(curBlock);
        AnimateOutBlock(curBlock);
        // Move recursively down the block path
        if (curData.nextBlockDatas.Count > 1) ClearUnusedBranch(curData.nextBlockDatas[1]); // Extra branch
        if (curData.nextBlockDatas.Count == 0) return;
        curData = curData.nextBlockDatas[0]; // Main branch
      }
    }

    void AnimateOutBlock(Block block)
    {
      // Killing first stops a running animate-in from fighting the animate-out.
      HOTween.HOTween.Kill(block.transform);
      // Outside the Normal state the block is neither animated out nor destroyed here.
      if (GameplaySystem.playerShip.state != PlayerShipState.Normal) return;

      HOTween.HOTween.To(block.transform, 0.5f,
                         new TweenParms()
                        .IntId(TweenId.World)
                        .Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f))
                        .Prop("position", new PlugVector3Y(-2, EaseType.EaseInQuart, true))
                        .Ease(EaseType.EaseInQuad)
                        .OnComplete(block.Destroy));
    }

    #endregion

    // █ EVENT HANDLERS ███████████████████████████████████████████████████████████████████████████████████████████████████████
    #region █████ EVENT HANDLERS /////////////////////////////////////////////

    void PlayerShipEventHandler(PlayerShipEventArgs e)
    {
      switch (e.type) {
      case PlayerShipEventArgs.EType.StateChange:
        // These states freeze every world block where it is.
        switch (GameplaySystem.playerShip.state) {
        case PlayerShipState.Falling:
        case PlayerShipState.Exploding:
        case PlayerShipState.Ensnaring:
          HOTween.HOTween.Kill(TweenId.World);
          break;
        case PlayerShipState.Destroyed:
          break;
        }
        break;
      }
    }
    #endregion
  }
}
