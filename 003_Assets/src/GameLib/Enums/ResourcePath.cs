/*
 * Builds resource path strings by putting a folder prefix in front of each item name. Callers can
 * then read paths such as "_Systems/GUISystem" or "_Ships/Rascal" from these constants instead of
 * assembling them.
 */
namespace Holoville.GameLib.Enums
{
    public static class ResourcePath
    {
        /// <summary>
        /// Every folder prefix ends in a slash, so joining one to a name gives "folder/name".
        /// </summary>
        const string _SystemsPath = "_Systems/";
        const string _ShipsResourcesPath = "_Ships/";
        const string _TextResourcesPath = "_Texts/";
        const string _DebugResourcesPath = "_Debug/";
        public const string GUISystem = _SystemsPath + "GUISystem";
        public const string MenuControlSystem = _SystemsPath + "MenuControlSystem";
        public const string SoundSystem = _SystemsPath + "SoundSystem";
        public const string CitySystem = _SystemsPath + "CitySystem";
        public const string CityMessages = _TextResourcesPath + "CityMessages";
        public const string DeathMessages = _TextResourcesPath + "DeathMessages";
        public const string PlayerShipEffects = _ShipsResourcesPath + "PlayerShipEffects";
        public const string FpsGraph = _DebugResourcesPath + "FPS Graph";
        /// <summary>
        /// Has no folder prefix, so the name stands on its own.
        /// </summary>
        public const string CityBlockTextMat = "CityBlockTextMaterial";
        /// <summary>
        /// Joining a string to an enum value uses the member's name, so "_Ships/" +
        /// PlayerShipType.Rackety gives "_Ships/Rackety". The field is static readonly rather than
        /// const because arrays cannot be const. Callers can still overwrite its elements.
        /// </summary>
        public static readonly string[] PlayerShips = new[]{
            _ShipsResourcesPath + PlayerShipType.Rackety,
            _ShipsResourcesPath + PlayerShipType.Rascal,
            _ShipsResourcesPath + PlayerShipType.Sailor,
            _ShipsResourcesPath + PlayerShipType.Dragon,
            _ShipsResourcesPath + PlayerShipType.Psycho,
            _ShipsResourcesPath + PlayerShipType.Biker
        };
    }
}
