/*
 * Event payload that says which kind of ship event happened and on which ship. Both values are
 * fixed at construction because their setters are private.
 */
using System;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.PlayersSystems;
namespace Holoville.GameLib.Events
{
    public class PlayerShipEventArgs : System.EventArgs
    {
        /// <summary>
        /// The handlers in this document switch on BlockChange and BaseSpeedIncrease and ignore the
        /// other kinds.
        /// </summary>
        public enum EType
        {
            StateChange,
            BlockChange,
            DirectionChange,
            Jump,
            Evade,
            SpeedChange,
            BaseSpeedIncrease,
            BoostStart,
            BoostStop,
            SmashWall,
            Made360,
            Made1440,
            RuleBreakingAvoidance
        }

        public EType type { get; private set; }
        public PlayerShip target { get; private set; }

        public PlayerShipEventArgs(EType type, PlayerShip target)
        {
            this.type = type;
            this.target = target;
        }
    }
}
