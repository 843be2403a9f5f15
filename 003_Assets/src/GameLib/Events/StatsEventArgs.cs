using System;
using Holoville.GameLib.Enums;

namespace Holoville.GameLib.Events
{
    public class StatsEventArgs: EventArgs
    {
        #region EVENT TYPE
        /// <summary>
        /// Consumers can switch on these values, so adding a member can leave a switch without a
        /// matching case.
        /// </summary>
        public enum EType
        {
            StatsReloaded, // Collection of stats has reloaded
            CurrentStatsChange, // Stats changed
            TimeUnitElapsed, // One unit of time elapsed, saved in TIME section of ABSPlayerStatsCollection
            JumpGapBonusCaught,
            JumpWallBonusCaught,
            EvadeDividerBonusCaught,
            SmashWallBonusCaught,
            SmashDividerBonusCaught,
            DistanceMultiplier100Reached,
            DistanceMultiplier500Reached,
            DistanceMultiplier1000Reached,
            SpeedfreakComplete,
            RuleBrakingAvoidance, // Player performed a Rule-Breaking avoid manoeuvre
            GotNewAchievement // A new Achievement has been achieved
        }
        #endregion

        /// <summary>
        /// Set only by the constructor, so it never changes after the event is raised.
        /// </summary>
        public StatsEventArgs.EType type { get; private set; }

        public StatsEventArgs(StatsEventArgs.EType type)
        {
            this.type = type;
        }
    }
}
