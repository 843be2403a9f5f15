// The host's scene and prefab lists: what Unity's scenes and prefabs hold, as far as the code needs it.
// Serialized fields left null here get blank placeholders from the engine stand-in.
using System.Reflection;
using Holoville.GameCore;
using Holoville.GameCore.Components;
using Holoville.GameLib.Brains;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.SoundSystems;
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
			EngineHost.Scenes.Add(Intro);
			EngineHost.Scenes.Add(Home);
			EngineHost.Scenes.Add(Gameplay);
			EngineHost.Prefabs["LevelLoadScreen"] = () => new GameObject("LevelLoadScreen", typeof(LevelLoadScreen), typeof(HOtk2dSprite));
			EngineHost.Prefabs["_Systems/GUISystem"] = GUISystemPrefab;
			EngineHost.Prefabs["_Systems/MenuControlSystem"] = () => new GameObject("MenuControlSystem", typeof(MenuControlSystem));
			EngineHost.Prefabs["_Systems/SoundSystem"] = () => new GameObject("SoundSystem", typeof(SoundSystem));
			foreach (string pool in WorldElementPools) EngineHost.Prefabs["WorldElements/" + pool] = () => new GameObject(pool);
		}

		static readonly string[] WorldElementPools = {
			"Road", "RoadCorner", "RoadDualBranch", "RoadGap", "RoadSpeedFreak", "Wall", "AltWall", "Divider", "AltDivider",
			"SmashWallParticles", "BonusText", "BonusTextMessage", "BonusSpecial"
		};

		static GameObject GUISystemPrefab()
		{
			var guiSystem = new GameObject("GUISystem", typeof(GUISystem));
			var popup = new GameObject("PopupDialog", typeof(PopupDialog));
			popup.transform.parent = guiSystem.transform;
			// The dialog writes its buttons' labels, and places its OK button opposite to its CANCEL button, on one row
			GameObject ok = LabelledButton("BT Ok", popup), cancel = LabelledButton("BT Cancel", popup);
			cancel.transform.localPosition = new Vector3(70, -40, 0);
			Set(popup.GetComponent<PopupDialog>(), "_okButton", ok.GetComponent<HOtk2dButton>());
			Set(popup.GetComponent<PopupDialog>(), "_cancelButton", cancel.GetComponent<HOtk2dButton>());
			Set(guiSystem.GetComponent<GUISystem>(), "_popupDialog", popup.GetComponent<PopupDialog>());
			return guiSystem;
		}

		static void Intro()
		{
			var brain = new GameObject("IntroBrain", typeof(IntroBrain)).GetComponent<IntroBrain>();
			// The brain switches on one of its two contents, both off in the scene: the intro and the pirate intro (a button to the official site)
			Set(brain, "_defaultContent", Inactive(new GameObject("IntroGUI", typeof(IntroGUI))));
			GameObject pirate = Inactive(new GameObject("IntroPirateGUI", typeof(IntroPirateGUI)));
			new GameObject("BT Continue", typeof(HOtk2dButton)).transform.parent = pirate.transform;
			Set(brain, "_pirateVersionContent", pirate);
		}

		static void Home()
		{
			new GameObject("HomeBrain", typeof(HomeBrain));
			var menu = new GameObject("MainMenu", typeof(MainMenu));
			// The players panel's avatar selectors offer avatars (buttons whose sprite is the avatar) in three windows
			var players = Child(menu, "_playersPanel", typeof(PlayersPanel));
			Set(menu.GetComponent<MainMenu>(), "_playersPanel", players.GetComponent<PlayersPanel>());
			foreach (var panel in new[] { new { field = "_createPlayerPanel", type = typeof(CreatePlayerPanel) }, new { field = "_editPlayerPanel", type = typeof(EditPlayerPanel) } }) {
				GameObject go = Child(players, panel.field, panel.type);
				Set(players.GetComponent<PlayersPanel>(), panel.field, go.GetComponent(panel.type));
				GameObject selector = Child(go, "_avatarSelector", typeof(AvatarSelector));
				Set(go.GetComponent(panel.type), "_avatarSelector", selector.GetComponent<AvatarSelector>());
				foreach (string window in new[] { "Males", "Females", "Aliens" }) {
					GameObject win = Child(selector, "_win" + window);
					Set(selector.GetComponent<AvatarSelector>(), "_win" + window, win);
					for (int i = 1; i <= 2; ++i) Child(win, window.Substring(0, window.Length - 1) + "0" + i, typeof(HOtk2dButton)).GetComponent<HOtk2dSprite>().SetSprite(window.Substring(0, window.Length - 1) + "0" + i);
				}
			}
			new GameObject("HomeBackground", typeof(HomeBackground));
			// These two show a sprite and a text of their own object
			new GameObject("UpdateButton", typeof(HOtk2dSprite), typeof(UpdateButton));
			new GameObject("VersionText", typeof(HOtk2dTextMesh), typeof(VersionText));
		}

		static GameObject Child(GameObject parent, string name, params System.Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.parent = parent.transform;
			return go;
		}

		static GameObject LabelledButton(string name, GameObject parent)
		{
			var button = new GameObject(name, typeof(HOtk2dButton));
			button.transform.parent = parent.transform;
			new GameObject("Label", typeof(HOtk2dTextMesh)).transform.parent = button.transform;
			return button;
		}

		static GameObject Inactive(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		/// <summary>Sets a serialized private field, as the scene file does.</summary>
		static void Set(Component c, string field, object value)
		{
			c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(c, value);
		}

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
	}
}
