/*
 * A pooled world prop that reacts when the player ship's collider enters its trigger. Solid types
 * report a plain hit. The alternate types mark their block data as smashed, report a smashing hit,
 * spawn smash particles and hide their renderer. OnSpawn turns the renderer back on so that reused
 * instances are visible.
 */
using System;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.HOPoolOperatorV2;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    /// <summary>
    /// Contains a single prop to show in the world.
    /// </summary>
    public class Prop : MonoBehaviour
    {
        #region VARS
        public PropType type;
        /// <summary>
        /// Assigned by other code, and cleared after a smash so the prop no longer refers to its
        /// block.
        /// </summary>
        [NonSerialized] public BlockData blockData;
        #endregion

        #region METHODS

        void OnSpawn()
        {
            renderer.enabled = true;
        }

        #endregion

        #region EVENT HANDLERS

        void OnTriggerEnter(Collider otherCollider)
        {
            if (otherCollider == GameplaySystem.playerShip.shipCollider) {

                switch (type) {
                case PropType.Divider: case PropType.Wall:
                    GameplaySystem.playerShip.PropHit(this, false);
                    break;
                case PropType.AltDivider: case PropType.AltWall:
                    // The block data is flagged before PropHit runs, and then the reference is
                    // dropped.
                    blockData.propSmashed = true;
                    blockData = null;
                    GameplaySystem.playerShip.PropHit(this, true);
                    Smash();
                    break;
                }

            }
        }

        /// <summary>
        /// Called when this Prop is smashed by the ship.
        /// </summary>
        void Smash()
        {
            switch (type) {
            case PropType.AltWall: case PropType.AltDivider:
                HOPoolManager.Spawn(WorldElementsPoolId.SmashWallParticles, transform.position, transform.rotation);
                break;
            }
            renderer.enabled = false;
        }

        #endregion
    }
}
