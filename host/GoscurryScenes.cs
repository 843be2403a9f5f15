// The host's scene and prefab lists: what Unity's scenes and prefabs hold, as far as the code needs it.
// Serialized fields left null here get blank placeholders from the engine stand-in.
using Holoville.ConnectionLib;
using Holoville.GameCore;
using Holoville.GameCore.Components;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.HO2DToolkit;
using Holoville.HOPoolOperatorV2;
using Holoville.HOPoolOperatorV2.CoreEditor;
using UnityEngine;

namespace Goscurry.Host
{
	public static class GoscurryScenes
	{
		/// <summary>Fills the engine's scene list (build indices 0 Intro, 1 Home, 2 Gameplay) and prefab list.</summary>
		public static void Register()
		{
			EngineHost.Scenes.Clear();
			EngineHost.Scenes.Add(() => new GameObject("IntroBrain", typeof(Boot)));
			EngineHost.Scenes.Add(() => { });
			EngineHost.Scenes.Add(Gameplay);
			EngineHost.Prefabs["LevelLoadScreen"] = () => new GameObject("LevelLoadScreen", typeof(LevelLoadScreen), typeof(HOtk2dSprite));
			foreach (string pool in WorldElementPools) EngineHost.Prefabs["WorldElements/" + pool] = () => new GameObject(pool);
		}

		static readonly string[] WorldElementPools = {
			"Road", "RoadCorner", "RoadDualBranch", "RoadGap", "RoadSpeedFreak", "Wall", "AltWall", "Divider", "AltDivider",
			"SmashWallParticles", "BonusText", "BonusTextMessage", "BonusSpecial"
		};

		static void Gameplay()
		{
			// The pool operator needs its id and its pools (id and prefab each) or it spawns nothing
			var poolOperator = new GameObject("WorldElementsPOP", typeof(PoolOperator)).GetComponent<PoolOperator>();
			poolOperator.id = "WorldElementsPOP";
			foreach (string pool in WorldElementPools) {
				var data = new PoolData(poolOperator);
				data.pool.id = pool;
				data.pool._prefab = (GameObject)Resources.Load("WorldElements/" + pool);
				poolOperator.insp_poolDatas.Add(data);
			}
		}

		/// <summary>Scene 0 until the brains join the build: starts the game and the core systems as CoreBrain does
		/// and, once the intro is ready, loads the Home scene with a hint.</summary>
		class Boot : MonoBehaviour, IBrain
		{
			void Awake()
			{
				Game.Init();
				Game.GameEvent += OnGameEvent;
				GameObject coreSystems = new GameObject("- - Core Systems");
				DontDestroyOnLoad(coreSystems);
				this.InstantiateSystemComponent<ConnectionManager>(true, coreSystems.transform);
				this.InstantiateSystemComponent<DepthManager>(true, coreSystems.transform);
				ConnectionManager.Startup(LeaderboardType.Final);
			}
			void OnDestroy() { Game.GameEvent -= OnGameEvent; }
			void OnGameEvent(GameEventArgs e)
			{
				if (e.type == GameEventArgs.EType.LevelIsReady && Game.currentLevel == 0) Game.LoadLevel(1, true);
			}
		}
	}
}
