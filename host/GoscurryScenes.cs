// The host's scene and prefab lists: what Unity's scenes and prefabs hold, as far as the code needs it.
// Serialized fields left null here get blank placeholders from the engine stand-in.
using System.Collections.Generic;
using System.Reflection;
using Holoville.GameCore;
using Holoville.GameCore.Components;
using Holoville.GameLib.Brains;
using Holoville.GameLib.DebugSystems;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.TutorialSystems;
using Holoville.GameLib.GUISystems.InterfaceSystems;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Trophies;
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
			EngineHost.Prefabs["LevelLoadScreen"] = LevelLoadScreenPrefab;
			EngineHost.Prefabs["FriendBox"] = () => new GameObject("FriendBox", typeof(FriendBox));
			EngineHost.Prefabs["_Systems/GUISystem"] = GUISystemPrefab;
			EngineHost.Prefabs["_Systems/MenuControlSystem"] = () => new GameObject("MenuControlSystem", typeof(MenuControlSystem));
			EngineHost.Prefabs["_Systems/SoundSystem"] = () => new GameObject("SoundSystem", typeof(SoundSystem));
			EngineHost.Prefabs["_Systems/CitySystem"] = () => new GameObject("CitySystem", typeof(CitySystem));
			EngineHost.Prefabs["_World/BackgroundPlane"] = () => new GameObject("BackgroundPlane", typeof(Renderer));
			EngineHost.Prefabs["_World/CityBlock"] = () => CityBlock("CityBlock");
			EngineHost.Prefabs["_World/CityBlockTower"] = () => CityBlock("CityBlockTower");
			foreach (PlayerShipType ship in System.Enum.GetValues(typeof(PlayerShipType))) EngineHost.Prefabs["_Ships/" + ship] = () => Ship(ship.ToString());
			EngineHost.Prefabs["_Ships/PlayerShipEffects"] = ShipEffects;
			foreach (string pool in WorldElementPools) EngineHost.Prefabs["WorldElements/" + pool] = () => WorldElement(pool);
		}

		/// <summary>The load screen: its background and its texts (the hint is the game's).</summary>
		static GameObject LevelLoadScreenPrefab()
		{
			var screen = new GameObject("LevelLoadScreen", typeof(LevelLoadScreen), typeof(HOtk2dSprite));
			foreach (var text in new[] { new { field = "_txtContinueTrans", text = "PRESS ANY KEY TO CONTINUE" }, new { field = "_txtLoadingTrans", text = "LOADING..." } }) {
				GameObject go = Child(screen, text.field, typeof(HOtk2dTextMesh));
				go.GetComponent<HOtk2dTextMesh>().text = text.text;
				Set(screen.GetComponent<LevelLoadScreen>(), text.field, go.transform);
			}
			return screen;
		}

		/// <summary>The tutorial's boxes, each closed by the command it teaches (the box's text says which).</summary>
		static void Tutorial()
		{
			var content = new GameObject("TutorialContent", typeof(TutorialContent)).GetComponent<TutorialContent>();
			var boxes = new[] {
				new { field = "startupBox", close = TutorialBox.CloseCommandType.Enter, text = "Welcome to Goscurry! Press ENTER" },
				new { field = "wallBox", close = TutorialBox.CloseCommandType.Jump, text = "A wall: press UP to jump over it" },
				new { field = "gapBox", close = TutorialBox.CloseCommandType.Jump, text = "A gap: press UP to jump over it" },
				new { field = "dividerBox", close = TutorialBox.CloseCommandType.Evade, text = "A divider: press DOWN to evade it" },
				new { field = "cornerBox", close = TutorialBox.CloseCommandType.TurnRight, text = "A corner: press RIGHT to turn" },
				new { field = "boostStartBox", close = TutorialBox.CloseCommandType.Boost, text = "Press SPACE to boost" },
				new { field = "boostEndBox", close = TutorialBox.CloseCommandType.Boost, text = "Press SPACE again to stop boosting" },
				new { field = "endTutorialBox", close = TutorialBox.CloseCommandType.Enter, text = "You're ready. Press ENTER" }
			};
			foreach (var b in boxes) {
				TutorialBox box = Child(content.gameObject, b.field, typeof(TutorialBox)).GetComponent<TutorialBox>();
				box.closeCommandType = b.close;
				Child(box.gameObject, "Text", typeof(HOtk2dTextMesh)).GetComponent<HOtk2dTextMesh>().text = b.text;
				Set(content, b.field, box);
			}
		}

		/// <summary>The ship's effects: each a particle effect with its emitter.</summary>
		static GameObject ShipEffects()
		{
			var effects = new GameObject("PlayerShipEffects", typeof(PlayerShipEffects));
			foreach (string effect in new[] { "_fallingEffectGO", "_explosionEffectGO", "_smashEffectGO", "_ensnareEffectGO", "_ensnareExplosionEffectGO", "_speedFreakEffectGO", "_speedIncreaseEffectGO", "_cityChangeEffectGO" }) {
				Set(effects.GetComponent<PlayerShipEffects>(), effect, Child(effects, effect, typeof(ParticleEmitter), typeof(ParticleEffect)));
			}
			return effects;
		}

		static GameObject CityBlock(string name)
		{
			var block = new GameObject(name, typeof(Renderer), typeof(CityBlock));
			new GameObject("Text", typeof(HOtk2dTextMesh)).transform.parent = block.transform;
			return block;
		}

		/// <summary>A ship: its collider (a child, so that the clips can move it) and the clips PlayerShip plays, by index.</summary>
		static GameObject Ship(string name)
		{
			var ship = new GameObject(name, typeof(Animation), typeof(PlayerShip));
			var collider = new GameObject("ShipCollider", typeof(BoxCollider));
			collider.transform.parent = ship.transform;
			collider.transform.localPosition = new Vector3(0, 0.2f, 0);
			collider.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.6f);
			ship.GetComponent<PlayerShip>().shipCollider = collider.GetComponent<BoxCollider>();
			Animation animation = ship.GetComponent<Animation>();
			AddClip(animation, "TurnLeft", 0.3f, null, 0, 0);
			AddClip(animation, "TurnRight", 0.3f, null, 0, 0);
			AddClip(animation, "Evade_L", 0.4f, "localPosition.x", -0.5f, 0); // Around a divider
			AddClip(animation, "Evade_R", 0.4f, "localPosition.x", 0.5f, 0);
			AddClip(animation, "Jump", 0.45f, "localPosition.y", 1.5f, 0.2f); // Over a wall or a gap
			AddClip(animation, "Falling", 1, "localPosition.y", -5, -5);
			return ship;
		}

		// A clip that moves the ship's collider to the given value during most of it, and then to the end value
		static void AddClip(Animation animation, string name, float length, string property, float middle, float end)
		{
			var clip = new AnimationClip { name = name, length = length };
			float start = property == "localPosition.y" ? 0.2f : 0;
			if (property != null) clip.SetCurve("ShipCollider", typeof(Transform), property, new AnimationCurve(new Keyframe(0, start), new Keyframe(length * 0.2f, middle), new Keyframe(length * 0.8f, middle), new Keyframe(length, end)));
			animation.AddClip(clip, name);
		}

		/// <summary>Roads: a collider on the roads layer, which the ship finds below itself. Props: a trigger the ship hits. The rest: what they show.</summary>
		static GameObject WorldElement(string pool)
		{
			var element = new GameObject(pool);
			PropType prop;
			if (pool.StartsWith("Road")) {
				element.layer = 16;
				element.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
			} else if (System.Enum.TryParse(pool, out prop)) {
				element.AddComponent<Renderer>();
				element.AddComponent<Prop>().type = prop;
				var trigger = element.AddComponent<BoxCollider>();
				trigger.isTrigger = true;
				// A wall spans the road, low enough to jump over; a divider stands in its middle
				trigger.size = pool.EndsWith("Wall") ? new Vector3(1, 0.6f, 0.2f) : new Vector3(0.3f, 0.6f, 0.3f);
				trigger.center = new Vector3(0, 0.3f, 0);
			} else if (pool == "SmashWallParticles") {
				element.AddComponent<ParticleEmitter>();
				element.AddComponent<SmashWallParticleEffect>();
			}
			else {
				element.AddComponent<HOtk2dTextMesh>();
				element.AddComponent<BonusText>();
			}
			return element;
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
			cancel.transform.localPosition = new Vector3(70, 0, 0);
			Set(popup.GetComponent<PopupDialog>(), "_okButton", ok.GetComponent<HOtk2dButton>());
			Set(popup.GetComponent<PopupDialog>(), "_cancelButton", cancel.GetComponent<HOtk2dButton>());
			Set(guiSystem.GetComponent<GUISystem>(), "_popupDialog", popup.GetComponent<PopupDialog>());
			return guiSystem;
		}

		static void Intro()
		{
			var brain = new GameObject("IntroBrain", typeof(IntroBrain)).GetComponent<IntroBrain>();
			// The brain switches on one of its two contents, both off in the scene: the intro and the pirate intro (a button to the official site)
			GameObject intro = new GameObject("IntroGUI", typeof(IntroGUI));
			Set(intro.GetComponent<IntroGUI>(), "_createPlayerPanel", PlayerPanel(intro, "_createPlayerPanel", typeof(CreatePlayerPanel)).transform);
			Set(brain, "_defaultContent", Inactive(intro));
			GameObject pirate = Inactive(new GameObject("IntroPirateGUI", typeof(IntroPirateGUI)));
			new GameObject("BT Continue", typeof(HOtk2dButton)).transform.parent = pirate.transform;
			Set(brain, "_pirateVersionContent", pirate);
		}

		static void Home()
		{
			new GameObject("HomeBrain", typeof(HomeBrain));
			var menu = new GameObject("MainMenu", typeof(MainMenu));
			Set(menu.GetComponent<MainMenu>(), "_highscoresPanel", Highscores(menu));
			// The score achievements: a box for each difficulty, with its four steps; the mixed achievements: a box copied for each
			GameObject achievements = Child(menu, "_achievementsPanel", typeof(AchievementsPanel));
			Set(menu.GetComponent<MainMenu>(), "_achievementsPanel", achievements.GetComponent<AchievementsPanel>());
			GameObject scores = Child(achievements, "_scoreStats", typeof(DifficultyAchievementsPanel));
			Set(achievements.GetComponent<AchievementsPanel>(), "_scoreStats", scores);
			foreach (GameDifficulty difficulty in System.Enum.GetValues(typeof(GameDifficulty))) {
				var box = Child(scores, difficulty + "Box", typeof(DifficultyAchievementBox)).GetComponent<DifficultyAchievementBox>();
				Set(box, "_difficulty", difficulty);
				var steps = new Transform[4];
				for (int i = 0; i < steps.Length; ++i) {
					steps[i] = Child(box.gameObject, "Step" + i, typeof(HOtk2dSprite)).transform;
					steps[i].localPosition = new Vector3(20 * i, 0, 0);
				}
				Set(box, "_icoStepsTrans", steps);
			}
			Set(achievements.GetComponent<AchievementsPanel>(), "_miscStats", Child(achievements, "_miscStats", typeof(MixedAchievementsPanel)));
			// The stats panel shows a trophy for each city
			GameObject statsPanel = Child(menu, "_statsPanel", typeof(StatsPanel));
			Set(menu.GetComponent<MainMenu>(), "_statsPanel", statsPanel.GetComponent<StatsPanel>());
			GameObject trophies = Child(statsPanel, "CityTrophies", typeof(CityTrophiesPanel));
			foreach (CityType city in System.Enum.GetValues(typeof(CityType))) {
				if (city == CityType.Undefined) continue;
				Child(trophies, city + "Trophy", typeof(CityTrophy)).GetComponent<CityTrophy>().cityType = city;
				Child(trophies.transform.Find(city + "Trophy").gameObject, "Count", typeof(HOtk2dTextMesh));
			}
			// Check boxes are toggle buttons
			GameObject play = Child(menu, "_playPanel", typeof(PlayPanel));
			Set(menu.GetComponent<MainMenu>(), "_playPanel", play.GetComponent<PlayPanel>());
			Toggle(play.GetComponent<PlayPanel>(), "_tutorialToggle");
			// One box (a button) for each ship
			GameObject ships = Child(play, "_shipSelectionPanel", typeof(ShipSelectionPanel));
			Set(play.GetComponent<PlayPanel>(), "_shipSelectionPanel", ships.GetComponent<ShipSelectionPanel>());
			var boxes = new List<ShipSelectionBox>();
			foreach (PlayerShipType ship in System.Enum.GetValues(typeof(PlayerShipType))) {
				boxes.Add(Child(ships, "Ship " + ship, typeof(HOtk2dButton), typeof(ShipSelectionBox)).GetComponent<ShipSelectionBox>());
				boxes[boxes.Count - 1].shipType = ship;
			}
			Set(ships.GetComponent<ShipSelectionPanel>(), "_shipBoxes", boxes.ToArray());
			var players = Child(menu, "_playersPanel", typeof(PlayersPanel));
			Set(menu.GetComponent<MainMenu>(), "_playersPanel", players.GetComponent<PlayersPanel>());
			Set(players.GetComponent<PlayersPanel>(), "_createPlayerPanel", PlayerPanel(players, "_createPlayerPanel", typeof(CreatePlayerPanel)));
			Set(players.GetComponent<PlayersPanel>(), "_editPlayerPanel", PlayerPanel(players, "_editPlayerPanel", typeof(EditPlayerPanel)));
			// The friend box is a prefab, copied for each friend
			var friends = Child(menu, "_friendsPanel", typeof(FriendsPanel)).GetComponent<FriendsPanel>();
			Set(menu.GetComponent<MainMenu>(), "_friendsPanel", friends);
			Set(friends, "_friendBoxPrefab", ((GameObject)Resources.Load("FriendBox")).GetComponent<FriendBox>());
			Options(menu.GetComponent<MainMenu>());
			new GameObject("HomeBackground", typeof(HomeBackground));
			// These two show a sprite and a text of their own object
			new GameObject("UpdateButton", typeof(HOtk2dSprite), typeof(UpdateButton));
			new GameObject("VersionText", typeof(HOtk2dTextMesh), typeof(VersionText));
		}

		/// <summary>A create or edit player panel: its avatar selector offers avatars (buttons whose sprite is the avatar) in three windows; a password shows as one.</summary>
		static Component PlayerPanel(GameObject parent, string name, System.Type type)
		{
			Component panel = Child(parent, name, type).GetComponent(type);
			GameObject selector = Child(panel.gameObject, "_avatarSelector", typeof(AvatarSelector));
			Set(panel, "_avatarSelector", selector.GetComponent<AvatarSelector>());
			foreach (string window in new[] { "Males", "Females", "Aliens" }) {
				GameObject win = Child(selector, "_win" + window);
				Set(selector.GetComponent<AvatarSelector>(), "_win" + window, win);
				for (int i = 1; i <= 2; ++i) Child(win, window.Substring(0, window.Length - 1) + "0" + i, typeof(HOtk2dButton)).GetComponent<HOtk2dSprite>().SetSprite(window.Substring(0, window.Length - 1) + "0" + i);
			}
			if (type != typeof(CreatePlayerPanel)) return panel;
			var password = Child(panel.gameObject, "_passwordInput", typeof(TextInput)).GetComponent<TextInput>();
			password.displayAsPassword = true;
			Set(panel, "_passwordInput", password);
			return panel;
		}

		/// <summary>The options panel: radio buttons for sound and quality, check boxes, the volume slider, and its two states' containers with the panels inside.</summary>
		static void Options(Component owner)
		{
			var options = Child(owner.gameObject, "_optionsPanel", typeof(OptionsPanel)).GetComponent<OptionsPanel>();
			Set(owner, "_optionsPanel", options);
			GameObject main = Child(options.gameObject, "_mainStateContainer"), controls = Child(options.gameObject, "_customizeControlsStateContainer");
			Set(options, "_mainStateContainer", main.transform);
			Set(options, "_customizeControlsStateContainer", controls.transform);
			GameObject delete = Child(main, "_deleteSaveDataContainer");
			Set(options, "_deleteSaveDataContainer", delete.transform);
			Set(options, "_btDeleteSavedData", LabelledButton("_btDeleteSavedData", delete).GetComponent<HOtk2dButton>());
			Toggle(options, "_soundOnButton", "sound", main);
			Toggle(options, "_soundOffButton", "sound", main);
			foreach (string quality in new[] { "Lowest", "Low", "Medium", "High" }) Toggle(options, "_quality" + quality + "Button", "quality", main);
			Checkbox(options, "_vsyncButton", main);
			Checkbox(options, "_fpsLimiterButton", main);
			// The slider is a button on its bar; the inner bar's width shows the volume
			GameObject slider = Child(main, "_volumeSlider", typeof(HOtk2dSlicedSprite), typeof(HOtk2dButton), typeof(Slider));
			slider.GetComponent<HOtk2dSlicedSprite>().dimensions = new Vector2(200, 20);
			Set(slider.GetComponent<Slider>(), "_innerBarGO", Child(slider, "_innerBarGO", typeof(HOtk2dSlicedSprite)));
			Set(options, "_volumeSlider", slider.GetComponent<Slider>());
			GameObject screen = Child(main, "_screenSettingsPanel", typeof(ScreenSettingsPanel));
			Set(options, "_screenSettingsPanel", screen.GetComponent<ScreenSettingsPanel>());
			Checkbox(screen.GetComponent<ScreenSettingsPanel>(), "_btFullscreen", screen);
			var customize = Child(controls, "_customizeControlsPanel", typeof(CustomizeControlsPanel)).GetComponent<CustomizeControlsPanel>();
			Set(options, "_customizeControlsPanel", customize);
			foreach (string key in new[] { "_btTurnCW", "_btTurnCCW", "_btJump", "_btEvade", "_btBoost", "_btNextSong", "_btPrevSong", "_btPause" }) Set(customize, key, LabelledButton(key, customize.gameObject).GetComponent<HOtk2dButton>());
			Checkbox(customize, "_btToggleBoost", customize.gameObject);
		}

		/// <summary>A check box: a toggle button showing X or - in its label.</summary>
		static void Checkbox(Component owner, string field, GameObject parent)
		{
			HOtk2dButton button = Toggle(owner, field, "", parent);
			button.gameObject.AddComponent<CheckboxButton>();
			Child(button.gameObject, "Label", typeof(HOtk2dTextMesh));
		}

		static GameObject Child(GameObject parent, string name, params System.Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>A highscores panel: radio buttons for the difficulty and the period, a check box for friends only.</summary>
		static HighscoresPanel Highscores(GameObject parent)
		{
			var panel = Child(parent, "_highscoresPanel", typeof(HighscoresPanel)).GetComponent<HighscoresPanel>();
			for (int i = 0; i < 6; ++i) Toggle(panel, "_difficultyButton" + i, "difficulty");
			foreach (string period in new[] { "_dailyButton", "_weeklyButton", "_monthlyButton", "_overallButton" }) Toggle(panel, period, "period");
			Toggle(panel, "_friendsOnlyToggle");
			return panel;
		}

		/// <summary>A toggle button (radio button, with a group) in the given field of the component.</summary>
		static HOtk2dButton Toggle(Component owner, string field, string group = "", GameObject parent = null)
		{
			var button = Child(parent ?? owner.gameObject, field, typeof(HOtk2dButton)).GetComponent<HOtk2dButton>();
			button.isToggle = true;
			button.toggleGroupId = group;
			Set(owner, field, button);
			return button;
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
			var brain = new GameObject("GameplayBrain", typeof(GameplayBrain)).GetComponent<GameplayBrain>();
			brain.gameoverPanel = Child(brain.gameObject, "gameoverPanel", typeof(GameoverPanel)).GetComponent<GameoverPanel>();
			HighscoresPanel highscores = Highscores(brain.gameoverPanel.gameObject);
			Set(brain.gameoverPanel, "_highscoresPanel", highscores);
			// A submit shows the highscores in place of the upper panel, where the submit button is
			Set(brain.gameoverPanel, "_highscoresPanelTrans", highscores.transform);
			GameObject upper = Child(brain.gameoverPanel.gameObject, "_upperPanelTrans");
			Set(brain.gameoverPanel, "_upperPanelTrans", upper.transform);
			Set(brain.gameoverPanel, "_submitScoreButton", Child(upper, "_submitScoreButton", typeof(HOtk2dButton)).GetComponent<HOtk2dButton>());
			brain.gameplayPausePanel = Child(brain.gameObject, "gameplayPausePanel", typeof(GameplayPausePanel)).GetComponent<GameplayPausePanel>();
			Options(brain.gameplayPausePanel);
			new GameObject("GameplayInterface", typeof(GameplayInterface));
			new GameObject("GameplayCamera", typeof(Camera), typeof(GameplayCamera), typeof(BloomFilter), typeof(VignettingFilter), typeof(FisheyeFilter), typeof(GlowFilter));
			new GameObject("BackgroundCamera", typeof(Camera), typeof(BackgroundCamera)).transform.position = new Vector3(0, 60, 0);
			new GameObject("MainLight", typeof(Light), typeof(MainLight));
			new GameObject("BackgroundLight", typeof(Light), typeof(BackgroundLight));
			Tutorial();
			new GameObject("SpecialText", typeof(HOtk2dTextMesh), typeof(SpecialText));
			// The track name slides in from the right edge
			new GameObject("MusicPopup", typeof(MusicPopup)).transform.position = new Vector3(300, 700, 0);
			new GameObject("DebugBeatReactor", typeof(HOtk2dSprite), typeof(DebugBeatReactor));
			// The route map is part of the game over screen; it sits on its frame, and the map's size is its scale
			GameObject map = Child(brain.gameoverPanel.gameObject, "MapPanel", typeof(HOtk2dSlicedSprite), typeof(MapPanel));
			Set(map.GetComponent<MapPanel>(), "_map", Child(map, "_map", typeof(Renderer)).transform);
			map.transform.Find("_map").localScale = new Vector3(200, 200, 1);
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
