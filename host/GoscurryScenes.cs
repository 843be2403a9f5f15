// The host's scene and prefab lists: what Unity's scenes and prefabs hold, as far as the code needs it.
// Serialized fields left null here get blank placeholders from the engine stand-in.
using Holoville.GameCore;
using Holoville.GameCore.Components;
using Holoville.GameCore.Events;
using Holoville.HO2DToolkit;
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
			EngineHost.Scenes.Add(() => { });
			EngineHost.Prefabs["LevelLoadScreen"] = () => new GameObject("LevelLoadScreen", typeof(LevelLoadScreen), typeof(HOtk2dSprite));
		}

		/// <summary>Scene 0 until the brains join the build: starts the game and, once the intro is ready, loads the Home scene with a hint.</summary>
		class Boot : MonoBehaviour
		{
			void Awake()
			{
				Game.Init();
				Game.GameEvent += OnGameEvent;
			}
			void OnDestroy() { Game.GameEvent -= OnGameEvent; }
			void OnGameEvent(GameEventArgs e)
			{
				if (e.type == GameEventArgs.EType.LevelIsReady && Game.currentLevel == 0) Game.LoadLevel(1, true);
			}
		}
	}
}
