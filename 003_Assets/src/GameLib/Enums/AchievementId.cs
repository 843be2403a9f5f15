namespace Holoville.GameLib.Enums
{
    /// <summary>
    /// Ids are plain int constants from 0 to 5 and must stay unique.
    /// </summary>
    public class AchievementId
    {
        public const int FlyFor = 0;
        public const int UnlockOneCity = 1; // unlock a city
        public const int UnlockAllCities = 2; // unlock all cities
        public const int RuleBreakingAvoidance = 3;
        public const int DoA360 = 4; // do a 360
        public const int DoA1440 = 5; // do a 1440
    }
}
