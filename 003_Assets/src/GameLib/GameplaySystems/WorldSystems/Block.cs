/*
 * Builds and removes the scene object for one track block from its BlockData. The constructor
 * links the data back to this block and spawns a pooled road piece chosen by the block's feature
 * and type. It then spawns a pooled prop as a child when the data has one, rotates the road about
 * Y, and registers the transform in World.TransformToBlock. Destroy undoes those steps: it
 * unregisters the transform, clears and drops the data, and despawns the prop and then the road.
 * Static helpers pick pool ids and rotation from the data alone.
 */
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.HOPoolOperatorV2;
using UnityEngine;
namespace Holoville.GameLib.GameplaySystems.WorldSystems
{
    public class Block : IDestroyable
    {
        /// <summary>
        /// Not set anywhere in this class; NonSerialized keeps it out of serialization.
        /// </summary>
        [System.NonSerialized]
        public bool isBeingCleared;

        public bool destroyed { get; private set; }
        public BlockData data { get; private set; }
        public Transform transform { get; private set; }
        public Transform propTransform { get; private set; }

        public Block(BlockData data, Transform parent)
        {
            this.data = data;
            // Two-way link so the data can reach its block; Destroy calls data.Clear before
            // dropping the reference.
            this.data.block = this;
            transform = HOPoolManager.Spawn(PoolElementId(data), data.position);
            transform.parent = parent;
            // The prop is parented under the road before SetBlockRotation runs, so it is turned
            // together with the road. The Prop component is given the same data.
            if (data.prop != PropType.None) {
                propTransform = HOPoolManager.Spawn(PoolElementIdFromPropType(data.prop), data.position);
                propTransform.parent = transform;
                propTransform.GetComponent<Prop>().blockData = data;
            }
            SetBlockRotation(this);
            // Destroy removes this entry again.
            World.TransformToBlock.Add(transform, this);
        }

        public void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            // The key check lets removal proceed even when the transform is no longer registered.
            if (World.TransformToBlock.ContainsKey(transform)) World.TransformToBlock.Remove(transform);
            data.Clear();
            data = null;
            // The prop is despawned before its parent road.
            if (propTransform != null) propTransform.Despawn();
            transform.Despawn();
            transform = null;
            propTransform = null;
        }

        private static string PoolElementId(BlockData data)
        {
            // SpeedFreakMode is checked before block type, so even a corner in that mode uses the
            // speed-freak road piece.
            if (data.specialFeature == BlockSpecialFeatureType.SpeedFreakMode) return WorldElementsPoolId.RoadSpeedFreak;
            switch (data.blockType) {
                case BlockType.RoadCorner:
                    return WorldElementsPoolId.RoadCorner;
                case BlockType.RoadDualBranch:
                    return WorldElementsPoolId.RoadDualBranch;
                case BlockType.Gap:
                    return WorldElementsPoolId.RoadGap;
                default:
                    return WorldElementsPoolId.Road;
            }
        }
        private static string PoolElementIdFromPropType(PropType propType)
        {
            switch (propType) {
                case PropType.Divider:
                    return WorldElementsPoolId.Divider;
                case PropType.AltDivider:
                    return WorldElementsPoolId.AltDivider;
                case PropType.AltWall:
                    return WorldElementsPoolId.AltWall;
                // Any prop type not listed, including Wall, maps to the wall piece.
                default: // Wall
                    return WorldElementsPoolId.Wall;
            }
        }

        /// <summary>
        /// Turns the road about Y by an angle taken from its direction. Non-corner blocks, and
        /// corners in SpeedFreakMode, use Forward 0, Right 90, Left -90, Backward 180.
        /// </summary>
        private static void SetBlockRotation(Block block)
        {
            float yRot = 0;
            if (block.data.blockType == BlockType.RoadCorner) {
                if (block.data.specialFeature == BlockSpecialFeatureType.SpeedFreakMode) {
                    switch (block.data.direction) {
                        case Direction.Left:
                            yRot = -90;
                            break;
                        case Direction.Right:
                            yRot = 90;
                            break;
                        case Direction.Backward:
                            yRot = 180;
                            break;
                    }
                } else {
                    // Other corners depend on both their own direction and the previous block's
                    // direction. For example, Left after Forward gives 90 and Left otherwise gives
                    // 180; Right after Forward gives 0 and Right otherwise gives -90. These cases
                    // read prevBlockData, so it must be set.
                    switch (block.data.direction) {
                        case Direction.Left:
                            yRot = block.data.prevBlockData.direction == Direction.Forward ? 90 : 180;
                            break;
                        case Direction.Right:
                            yRot = block.data.prevBlockData.direction == Direction.Forward ? 0 : -90;
                            break;
                        case Direction.Forward:
                            yRot = block.data.prevBlockData.direction == Direction.Left ? -90 : 180;
                            break;
                        case Direction.Backward:
                            yRot = block.data.prevBlockData.direction == Direction.Left ? 0 : 90;
                            break;
                    }
                }
            } else {
                switch (block.data.direction) {
                    case Direction.Left:
                        yRot = -90;
                        break;
                    case Direction.Right:
                        yRot = 90;
                        break;
                    case Direction.Backward:
                        yRot = 180;
                        break;
                }
            }
            block.transform.Rotate(0, yRot, 0);
        }
    }
}
