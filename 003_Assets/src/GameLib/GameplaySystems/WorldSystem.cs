/*
 * Owns the World and its WorldData and keeps a fixed run of blocks ahead of the player ship. Init
 * must run first: it builds the data and the world, then chains block data until the farthest data
 * id reaches 59. Startup creates the first 8 blocks, and each time the ship changes block, blocks
 * ahead are topped up and those behind are cleared. Destroy unsubscribes and destroys the world.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems
{
    /// <summary>
    /// Responsible for managing the whole world. Once created it becomes a MonoBehaviour anyway.
    /// </summary>
    public class WorldSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
    {
        #region CONSTS
        /// <summary>
        /// Lead of block data kept beyond the farthest built block, so that new blocks have data
        /// ready ahead of them.
        /// </summary>
        const int _MinFrontalBlockDatas = 60;
        const int _MinFrontalBlocks = 8;
        #endregion

        #region PROPERTIES
        public World world { get; private set; }
        public WorldData worldData { get; private set; }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// INTERNAL. To be used exclusively by the GameLib.
        /// </summary>
        public void Init()
        {
            worldData = new WorldData();
            world = new World(worldData);
            // Create an amount of block datas and populate them
            worldData.CreateBlockDatasChain();
            while (worldData.farthestBlockDataId < _MinFrontalBlockDatas-1) worldData.CreateBlockDatasChain();
        }

        #endregion

        #region MonoBehaviour Methods

        void Start()
        {
            GameplaySystem.GameplayEvent += GameplayEventHandler;
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        public override void Destroy()
        {
            if (destroyed) return;

            GameplaySystem.GameplayEvent -= GameplayEventHandler;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            if (world != null) {
                world.Destroy();
                world = null;
            }
            base.Destroy();
        }
        #endregion

        #region METHODS

        void RefreshBlocks()
        {
            // Example: with the farthest block at 20 and the ship on block 15, 5 blocks lie ahead,
            // so 3 are needed. Data is chained until it leads block 20 by at least max(3, 60) =
            // 60, and then 3 blocks are built.
            int totFrontalBlocks = world.farthestBlockId - GameplaySystem.playerShip.currentBlock.data.id;
            int neededBlocks = _MinFrontalBlocks - totFrontalBlocks; // Remaining blocks to fill _MinFrontalBlocks length
            if (neededBlocks > 0) {
                while (worldData.farthestBlockDataId - world.farthestBlockId < Mathf.Max(neededBlocks, _MinFrontalBlockDatas))
                    worldData.CreateBlockDatasChain();
                world.CreateBlocks(neededBlocks);
            }
            // Cleanup behind the ship runs on every refresh, even when no blocks were added.
            world.ClearBackBlocks(GameplaySystem.playerShip.currentBlock);
            worldData.ClearBackBlockDatas(GameplaySystem.playerShip.currentBlock.data);
        }

        #endregion

        #region EVENT HANDLERS

        void GameplayEventHandler(GameplayEventArgs e)
        {
            switch (e.type) {
            case GameplayEventArgs.EType.StartupInitiated:
                world.CreateBlocks(_MinFrontalBlocks);
                break;
            }
        }

        void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            switch (e.type) {
            case PlayerShipEventArgs.EType.BlockChange:
                // Skipped while the ship has no current block, since RefreshBlocks reads that
                // block's data id.
                if (GameplaySystem.playerShip.currentBlock != null) RefreshBlocks();
                break;
            }
        }

        #endregion
    }
}
