/*
 * Holds game settings as a Unity ScriptableObject. Designer and debug settings are plain public
 * fields, and read-only properties expose the debug switches only while isDebugMode is on. User
 * options sit behind setters that raise the shared static GameOptionsEvent, but only when the
 * value actually changes. Reset restores those user options from a temporary default instance. The
 * file also defines the serializable atmosphere collection and setting classes, each of which can
 * produce an independent copy through Clone.
 */
using System.Collections.Generic;
using Holoville.ConnectionLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.SoundSystems;
using UnityEngine;

namespace Holoville.GameLib
{ 
    /// <summary>
    /// Stores options for the game.
    /// </summary>
    [System.Serializable]
    public class GameOptions : ScriptableObject
    {
        #region DEFAULT VALUES - (NOTE: when updating anything here update also <code>GameOptionsInspector.AddGlobalDefaultsButton()</code>)
        /// <summary>
        /// A const is not an instance field, so Unity never writes it into the asset, and every
        /// reader sees the same value.
        /// </summary>
        public const string ResourceFilePath = "-GoscurryOptionsData";
        public LeaderboardType leaderboardType = LeaderboardType.Final;
        public bool allowCheats = false;
        public bool unlockAllModes = false;
        public bool logTweenOverwriteWarnings = true;
        public bool staticBatchedCity = true;
        public bool isDebugMode = false;
        /// <summary>
        /// Has no initializer, so it starts at 0.
        /// </summary>
        public float debugStartDifficulty;
        /// <summary>
        /// Each foo-prefixed switch is read through a matching property below. That property ANDs
        /// the switch with isDebugMode, or substitutes a fixed value, so the switch has no effect
        /// there while debug mode is off.
        /// </summary>
        public bool fooAskPlayerCreationAtStartup = false;
        public bool fooOverridePlayerShipSpeed = false;
        public float debugPlayerShipSpeed = 5;
        public float debugVolume = 1;
        public bool fooLogDebugMessages = false;
        public bool fooShowDebugConsole = false;
        public bool fooShowGameConsole = false;
        public bool fooIgnoreHazards = false;
        public bool fooStraightRoad = false;
        public bool fooNoSpeedfreaks = false;
        public bool fooAutoPilot = false;
        public bool fooDeleteAllSavedData = false;
        public bool fooResetUserOptions = false;
        /// <summary>
        /// Its default of -1 is the same value that forceFps returns whenever isDebugMode is false.
        /// </summary>
        public int fooForceFps = -1;
        /// <summary>
        /// When debug mode is off, defaultTimeScale ignores this field and returns 1.
        /// </summary>
        public float fooDefaultTimeScale = 1;
        public bool rotateBackground = true;
        public float maxRotateBackground = 30;
        /// <summary>
        /// Starting with an empty curve means the field is never null on a fresh instance.
        /// </summary>
        public AnimationCurve rotateBackgroundCurve = new AnimationCurve();
        public float maxDifficulty = 1.5f;
        public int increaseSpeedEvery = 500;
        public float increaseSpeedEveryMultiplier = 0.9f;
        public AnimationCurve blockEaseIn = new AnimationCurve();
        public bool beatBlocks = true;
        public Gradient speedGUIGradient = new Gradient();
        public List<Color> bonusScoreTextColors = new List<Color>();
        /// <summary>
        /// The 10 is only the initial capacity. The list starts empty and can grow past 10.
        /// </summary>
        public List<AtmosphereCollection> atmosphereCollections = new List<AtmosphereCollection>(10);
        public float atmosphereTransitionSpeed = 5;
        public bool applySiteLock = true;
        public List<string> allowedSrcVals = new List<string>();
        public List<string> allowedAbsoluteUrls = new List<string>();
        public AudioClipsDataSource audioClipsDataSrc = new AudioClipsDataSource();
        public int selectedTab = 0;
        public bool buildForWindows = false;
        public bool buildForLinux = false;
        public bool buildForOSX = false;
        public bool deleteOlderBuilds = false;
        public bool mainOptionsFoldout = true;
        public bool additionalFunctionsFoldout = true;
        public bool bonusColorsFoldout = true;
        public bool atmosphereFoldout = true;
        public bool cityFoldout = true;
        public bool siteLockFoldout = true;
        public bool audioFoldout = true;
        #endregion

        #region PERSISTED USER OPTIONS
        /// <summary>
        /// This is the only field in this group marked for Unity serialization. The others are
        /// private without the attribute, so Unity does not store them with the asset.
        /// </summary>
        [SerializeField] float _generalVolume = 0.6f;                   // Add new Boolean and Integer here as well for instant updates
        bool _soundOn = true;                                           // Add new Boolean and Integer here as well for instant updates
        bool _isFullscreen;
        /// <summary>
        /// The resolution setter reads indices 0 and 1, so any replacement array needs at least two
        /// elements.
        /// </summary>
        int[] _resolution = new[]{ 800, 600 };
        GraphicsQuality _graphicsQuality = GraphicsQuality.High;
        bool _vsync = true;
        bool _fpsLimiter = true;
        GameDifficulty _gameDifficulty = GameDifficulty.Pro;
        #endregion

        #region TEMPORARY SESSION OPTIONS
        /// <summary>
        /// NonSerialized keeps these public fields out of Unity serialization, so they start from
        /// their initializers on each load.
        /// </summary>
        [System.NonSerialized] public bool playedHardOrProOnce = false;     // Tells if the player has started a session in the Hard or Pro modes once
        [System.NonSerialized] public string lastPlayedVersion;             // Contains last gameplay version (for Jump Mode detection)
        #endregion

        #region EVENTS
        /// <summary>
        /// The event is static, so subscribers hear changes made on any GameOptions instance,
        /// including the temporary one created in Reset.
        /// </summary>
        public static event GameOptionsEventDelegate GameOptionsEvent;
        public static void DispatchGameOptionsEvent(GameOptionsEventArgs e)
        {
            // Without the null check, raising the event with no subscribers would throw a
            // NullReferenceException.
            if (GameOptionsEvent != null) GameOptionsEvent(e);
        }
        #endregion

        #region BUILD Methods

        /// <summary>
        /// Restores the persisted user options to their defaults.
        /// </summary>
        public void Reset()
        {
            // A fresh instance runs every field initializer, which makes it a source of default
            // values.
            GameOptions defaults = CreateInstance<GameOptions>();
            // Each assignment goes through a property setter, so every option that differs from
            // its default raises its own Change event, and unchanged options raise none.
            soundOn = defaults.soundOn;
            generalVolume = defaults.generalVolume;
            isFullscreen = defaults.isFullscreen;
            // This stores the temporary instance's array object itself, not a copy of its values.
            resolution = defaults.resolution;
            graphicsQuality = defaults.graphicsQuality;
            vsync = defaults.vsync;
            fpsLimiter = defaults.fpsLimiter;
            gameDifficulty = defaults.gameDifficulty;
            // Runs only after every value has been read, because the temporary object is destroyed
            // immediately.
            DestroyImmediate(defaults);
        }
        #endregion

        #region Methods - PROPERTIES

        public bool overridePlayerShipSpeed
        {
            // For example, with isDebugMode false and fooOverridePlayerShipSpeed true, this
            // returns false.
            get { return isDebugMode && fooOverridePlayerShipSpeed; }
        }

        public bool askPlayerCreationAtStartup
        {
            get { return isDebugMode && fooAskPlayerCreationAtStartup; }
        }

        public int forceFps // QualitySettings.vSyncCount = 0 must be called first
        {
            // Returns -1 outside debug mode. In debug mode it returns fooForceFps unchanged.
            get { return !isDebugMode ? -1 : fooForceFps; }
        }

        public float defaultTimeScale
        {
            // Returns 1 unless debug mode is on.
            get { return !isDebugMode ? 1 : fooDefaultTimeScale; }
        }

        public bool logDebugMessages
        {
            get { return isDebugMode && fooLogDebugMessages; }
        }

        public bool showDebugConsole
        {
            get { return isDebugMode && fooShowDebugConsole; }
        }

        public bool showGameConsole
        {
            get { return isDebugMode && fooShowGameConsole; }
        }

        public bool deleteAllSavedData
        {
            get { return isDebugMode && fooDeleteAllSavedData; }
        }

        public bool resetUserOptions
        {
            get { return isDebugMode && fooResetUserOptions; }
        }

        public bool ignoreHazards
        {
            get { return isDebugMode && fooIgnoreHazards; }
        }

        public bool straightRoad
        {
            get { return isDebugMode && fooStraightRoad; }
        }

        public bool noSpeedfreaks
        {
            get { return isDebugMode && fooNoSpeedfreaks; }
        }

        public bool autoPilot
        {
            get { return isDebugMode && fooAutoPilot; }
        }


        public bool soundOn
        {
            get { return _soundOn; }
            set {
                // Returning early on an equal value keeps listeners from receiving an event when
                // nothing changed.
                if (_soundOn == value) return;
                _soundOn = value;
                // The second argument is false here. Only the graphicsQuality, vsync and
                // fpsLimiter setters pass true.
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, false));
            }
        }

        public float generalVolume
        {
            get { return _generalVolume; }
            set {
                // Mathf.Approximately treats tiny float differences as equal, so a value like 0.6
                // set again after rounding fires no event.
                if (Mathf.Approximately(_generalVolume, value)) return;
                _generalVolume = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, false));
            }
        }

        /// <summary>
        /// Is the game in Fullscreen?
        /// Windows: Resolution must be restarted for it to take effect.
        /// OS X: Tries changing resolution.
        /// </summary>
        public bool isFullscreen
        {
            get { return _isFullscreen; }
            set {
                if (_isFullscreen == value) return;
                _isFullscreen = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, false));
            }
        }

        public int[] resolution
        {
            get { return _resolution; }
            set {
                // Only the first two elements are compared. A null value, or one with fewer than
                // two elements, throws before anything is stored.
                if (_resolution[0] == value[0] && _resolution[1] == value[1]) return;
                // The caller's array is stored by reference. Later writes into that array change
                // the option without raising an event.
                _resolution = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, false));
            }
        }

        public GraphicsQuality graphicsQuality
        {
            get { return _graphicsQuality; }
            set {
                if (_graphicsQuality == value) return;
                _graphicsQuality = value;
                // Passes true, like vsync and fpsLimiter.
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, true));
            }
        }

        public bool vsync
        {
            get { return _vsync; }
            set {
                if (_vsync == value) return;
                _vsync = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, true));
            }
        }

        public bool fpsLimiter
        {
            get { return _fpsLimiter; }
            set {
                if (_fpsLimiter == value) return;
                _fpsLimiter = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, true));
            }
        }

        public GameDifficulty gameDifficulty
        {
            get { return _gameDifficulty; }
            set {
                if (_gameDifficulty == value) return;
                _gameDifficulty = value;
                DispatchGameOptionsEvent(new GameOptionsEventArgs(GameOptionsEventArgs.EType.Change, false));
            }
        }
        #endregion
    }

	#region Other classes (Atmosphere)

    /// <summary>
    /// Groups the atmosphere settings for one city type, along with how they are chosen.
    /// </summary>
    [System.Serializable]
    public class AtmosphereCollection
    {
        public enum AmtosphereBehavior
        {
            None,				// Only the first AtmosphereSetting should be active
            Rnd,				// Shuffle all the atmospheres together
            RndOrdered,			// Order by id: 1,1,1,2,2,2,3,3,3…
            RndAfterFirst		// Key atmosphere first, the shuffle others
        }

        public bool foldout = true;
        public bool enabled = true;
        public CityType cityType;
        public AmtosphereBehavior behavior;
        public List<AtmosphereSetting> atmospheres = new List<AtmosphereSetting>(20);

        /// <summary>
        /// Returns a copy whose list shares no AtmosphereSetting objects with this one. foldout is
        /// not copied, so the copy keeps its default of true.
        /// </summary>
        public AtmosphereCollection Clone()
        {
            AtmosphereCollection aCollClone = new AtmosphereCollection();
            aCollClone.enabled = enabled;
            aCollClone.cityType = cityType;
            aCollClone.behavior = behavior;
            // Each setting is cloned, so editing the copy's settings leaves this collection's
            // settings untouched.
            foreach (AtmosphereSetting atS in atmospheres) aCollClone.atmospheres.Add(atS.Clone());
            return aCollClone;
        }
    }

    /// <summary>
    /// Holds the lighting, fog, colour and post-effect values of one atmosphere.
    /// </summary>
    [System.Serializable]
    public class AtmosphereSetting
    {
        public bool enabled = true;
        public bool foldout = true;
        public string id = "";
        public Color fogColor = Color.white;
        public float fogDensity = 0.03f;
        public Color ambientLightColor = Color.white;
        public Color mainLightColor = Color.white;
        public float mainLightIntensity = 0.08f;
        public Color backgroundLightColor = Color.white;
        public float backgroundLightIntensity = 0.02f;
        public Vector3 backgroundLightRotation = new Vector3(297.288f, 346.870f, 0);
        public float backgroundIlluminMultiplier = 1;
        public Color backgroundCityColor = new Color(0.7333333f, 0.6235294f, 0.7254902f); // 188,159,185
        public Color interfaceColor = new Color(1, 1, 1, 0.4313726f); // R 255, G 255, B 255, A 110
        public float bloomIntensity = 0.5f;
        public float vignetting = -6;
        public Color bonusMessageColor = Color.red;

        /// <summary>
        /// Colors and Vector3 are structs, so they are copied by value, and the id string is
        /// immutable. The result therefore shares no editable state with this setting. foldout is
        /// left at its default of true.
        /// </summary>
        public AtmosphereSetting Clone()
        {
            return new AtmosphereSetting
            {
                enabled = enabled,
                id = id,
                fogColor = fogColor,
                fogDensity = fogDensity,
                ambientLightColor = ambientLightColor,
                mainLightColor = mainLightColor,
                mainLightIntensity = mainLightIntensity,
                backgroundLightColor = backgroundLightColor,
                backgroundLightIntensity = backgroundLightIntensity,
                backgroundLightRotation = backgroundLightRotation,
                backgroundIlluminMultiplier = backgroundIlluminMultiplier,
                backgroundCityColor = backgroundCityColor,
                interfaceColor = interfaceColor,
                bloomIntensity = bloomIntensity,
                vignetting = vignetting,
                bonusMessageColor = bonusMessageColor
            };
        }
    }

    #endregion
}
