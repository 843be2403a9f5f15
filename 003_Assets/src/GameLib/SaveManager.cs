/*
 * Persists game settings, control bindings, the local player roster, friends and per-player
 * statistics through the ES2 save API. It reads from and writes to shared static state:
 * Vars.options, InputManager, PlayersSystem and StatsAndAchievementsSystem. Most Load methods copy
 * a stored value only when its key exists, so missing keys leave the current value in place. Save
 * methods write that state back under fixed string keys. Per-player keys join a player name and a
 * suffix, and statistics keys also add a difficulty index from 0 to 5. The static constructor sets
 * up file-based settings and can wipe data or options before any other member of the class runs.
 */
using System;
using System.Collections.Generic;
using Holoville.GameCore;
using Holoville.GameCore.Enums;
using Holoville.GameLib.Enums;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using UnityEngine;

namespace Holoville.GameLib
{
	//##################################################
	/// <summary>
	/// Saves/loads data to/from disk, and deletes them.
	/// </summary>
	public static class SaveManager
	{
		#region PRIVATE METHODS - PreFS KEYS

		#region System

		/// <summary>
		/// Global option keys, not tied to any player. DeleteUserOptions removes the first eight of
		/// them; the last two are only read and written by the additional-options methods.
		/// </summary>
		const string _SoundOn = "soundOn";
		const string _GeneralVolume = "generalVolume";
		const string _Fullscreen = "fullscreen";
		const string _Resolution = "resolution";
		const string _Quality = "quality";
		const string _VSync = "vsync";
		const string _FPSLimiter = "fpsLimiter";
		const string _GameDifficulty = "gameDifficulty";
		const string _PlayedHardOrProOnce = "playedHardOrProOnce";
		const string _LastPlayedVersion = "lastPlayedVersion";

		#endregion

		#region Social

		/// <summary>
		/// Roster keys. _PlayersList holds the names of the players, and _LastPlayer holds the name
		/// to select as the current player on the next load.
		/// </summary>
		const string _PlayersList = "playersList";
		const string _FriendsList = "friendsList";
		const string _ShowFriendsOnlyScores = "showFriendsOnlyScores";
		const string _LastPlayer = "lastPlayer";

		#endregion

		#region Player prefs

		/// <summary>
		/// Profile keys are built as prefix + name + suffix. For a player named "Ann" the avatar
		/// key is "pl_Ann_avatarId".
		/// </summary>
		const string _PlayerPrefix = "pl_";
		const string _PlayerHasOnlineAccess = "_hasOnlineAccess";
		const string _PlayerAvatarId = "_avatarId";
		const string _PlayerShipType = "_shipType";

		#endregion

		#region Stats

		/// <summary>
		/// Statistics suffixes. Most are combined with the bare player name and a difficulty index,
		/// without _PlayerPrefix: for "Ann" at difficulty 3 the high score key is "Ann_highscore3".
		/// Unlocked cities and achievements use name + suffix with no index.
		/// </summary>
		const string _PlayerHighscore = "_highscore";
		const string _PlayerMaxDistanceFlown = "_maxDistanceFlown";
		const string _PlayerMaxSpeedfreaks = "_maxSpeedfreaks";
		const string _PlayerMaxTimeFlown = "_maxTimeFlown";
		const string _PlayerMaxSpeedMultiplier = "_maxSpeedMultiplier";
		const string _PlayerTotRuns = "_totRuns";
		const string _PlayerTotScore = "_totScore";
		const string _PlayerTotDistanceFlown = "_totDistanceFlown";
		const string _PlayerTotSpeedfreaks = "_totSpeedfreaks";
		const string _PlayerTotTimeFlown = "_totTimeFlown";
		const string _PlayerUnlockedCities = "_unlockedCities";
		const string _PlayerAchievements = "_achievements";

		#endregion

		#region Control schemes

		/// <summary>
		/// Control keys. _ToggleBoost is written and read with the schemes but is not removed by
		/// DeleteControlSchemes.
		/// </summary>
		const string _ControlScheme = "controlScheme";
		const string _KeyboardInputs = "keyboardInputs";
		const string _GamepadInputs = "gamepadInputs";
		const string _ToggleBoost = "toggleBoost";

		#endregion

		#endregion

		#region PRIVATE METHODS - VARS

		/// <summary>
		/// Passed to every Save and Load call so that those calls use a file as their save
		/// location.
		/// </summary>
		static readonly ES2Settings _SaveSettings;

		#endregion

		#region Constructor

		/// <summary>
		/// Static constructor.
		/// </summary>
		static SaveManager()
		{
			// Must be assigned first, because both deletion paths below run inside the static
			// constructor, before any other member can be used.
			_SaveSettings = new ES2Settings(){ saveLocation = ES2.SaveLocation.File };

			// A full wipe returns at once, so resetUserOptions is not checked: the option keys are
			// already gone.
			if (Vars.options.deleteAllSavedData) {
				DeleteAllSavedData();
				return;
			}
			if (Vars.options.resetUserOptions) {
				DeleteUserOptions();
			}
		}

		#endregion

		#region Deleters

		/// <summary>
		/// Deletes all PlayerPrefs, thus clearing all saved stats/options.
		/// </summary>
		public static void DeleteAllSavedData()
		{
			// Clears Unity PlayerPrefs as well as the ES2 default folder, so data stored through
			// either mechanism is removed.
			PlayerPrefs.DeleteAll();
			ES2.DeleteDefaultFolder();
		}

		/// <summary>
		/// Resets all the user options prefs (resolution, fullscreen, sound etc.)
		/// but leaves everything else (such as player prefs) untouched.
		/// </summary>
		public static void DeleteUserOptions()
		{
			// Each delete is guarded by Exists, so keys that were never saved are skipped.
			// _ShowFriendsOnlyScores, _PlayedHardOrProOnce and _LastPlayedVersion are not on this
			// list and survive a reset.
			if (ES2.Exists(_SoundOn)) ES2.Delete(_SoundOn);
			if (ES2.Exists(_GeneralVolume)) ES2.Delete(_GeneralVolume);
			if (ES2.Exists(_Fullscreen)) ES2.Delete(_Fullscreen);
			if (ES2.Exists(_Resolution)) ES2.Delete(_Resolution);
			if (ES2.Exists(_Quality)) ES2.Delete(_Quality);
			if (ES2.Exists(_VSync)) ES2.Delete(_VSync);
			if (ES2.Exists(_FPSLimiter)) ES2.Delete(_FPSLimiter);
			if (ES2.Exists(_GameDifficulty)) ES2.Delete(_GameDifficulty);
			
			// Key bindings and the scheme type count as user options, so they are reset together
			// with them.
			DeleteControlSchemes();
		}

		/// <summary>
		/// Deletes all PlayerPrefs concerning the quality settings.
		/// </summary>
		public static void DeleteGraphicQuality()
		{
			// Only the three graphics keys go; resolution and fullscreen stay stored.
			if (ES2.Exists(_Quality)) {
				ES2.Delete(_Quality);
			}
			if (ES2.Exists(_VSync)) {
				ES2.Delete(_VSync);
			}
			if (ES2.Exists(_FPSLimiter)) {
				ES2.Delete(_FPSLimiter);
			}
		}

		/// <summary>
		/// Deletes the control schemes prefs.
		/// </summary>
		public static void DeleteControlSchemes()
		{
			if (ES2.Exists(_ControlScheme)) ES2.Delete(_ControlScheme);
			if (ES2.Exists(_KeyboardInputs)) ES2.Delete(_KeyboardInputs);
			if (ES2.Exists(_GamepadInputs)) ES2.Delete(_GamepadInputs);
		}

		/// <summary>
		/// Resets all local players high scores.
		/// </summary>
		public static void ResetAllLocalPlayersHighScores()
		{
			// Writes 0 over the high score of each of the six difficulty indices for every player
			// currently in PlayersSystem.Players. Keys are overwritten rather than deleted, so
			// LoadStats later finds them and loads 0.
			foreach (PlayerData player in PlayersSystem.Players) {
				string plName = player.name;
				for (int i = 0; i < 6; i++) {
					ES2.Save(0, plName + _PlayerHighscore + i, _SaveSettings);
				}
			}
		}

		#endregion

		#region Loaders and Saver

		#region User options

		/// <summary>
		/// Loads the user options.
		/// </summary>
		public static void LoadUserOptions()
		{
			// Every option is loaded independently. A missing key keeps whatever value
			// Vars.options already holds, so a fresh install runs on those values.
			if (ES2.Exists(_SoundOn)) {
				Vars.options.soundOn = ES2.Load<bool>(_SoundOn, _SaveSettings);
			}
			if (ES2.Exists(_GeneralVolume)) {
				Vars.options.generalVolume = ES2.Load<float>(_GeneralVolume, _SaveSettings);
			}
			if (ES2.Exists(_Fullscreen)) {
				Vars.options.isFullscreen = ES2.Load<bool>(_Fullscreen, _SaveSettings);
			}
			if (ES2.Exists(_Resolution)) {
				// Stored as an int array; see SaveUserOptions, which skips this key on the web
				// player.
				Vars.options.resolution = ES2.LoadArray<int>(_Resolution, _SaveSettings);
			}
			if (ES2.Exists(_Quality)) {
				// Enums are stored as their int values, so changing the numeric order of
				// GraphicsQuality or GameDifficulty would remap values saved earlier.
				Vars.options.graphicsQuality = (GraphicsQuality)ES2.Load<int>(_Quality, _SaveSettings);
			}
			if (ES2.Exists(_VSync)) {
				Vars.options.vsync = ES2.Load<bool>(_VSync, _SaveSettings);
			}
			if (ES2.Exists(_FPSLimiter)) {
				Vars.options.fpsLimiter = ES2.Load<bool>(_FPSLimiter, _SaveSettings);
			}
			if (ES2.Exists(_GameDifficulty)) {
				Vars.options.gameDifficulty = (GameDifficulty)ES2.Load<int>(_GameDifficulty, _SaveSettings);
			}
			if (ES2.Exists(_ShowFriendsOnlyScores)) {
				// Stored with the user options although the value lives in
				// StatsAndAchievementsSystem, not in Vars.options.
				StatsAndAchievementsSystem.showFriendsOnlyScores = ES2.Load<bool>(_ShowFriendsOnlyScores, _SaveSettings);
			}
		}

		/// <summary>
		/// Saves the user options.
		/// </summary>
		public static void SaveUserOptions()
		{
			// Every key is written unconditionally, so after the first save all options exist and
			// LoadUserOptions restores each one.
			ES2.Save(Vars.options.soundOn, _SoundOn, _SaveSettings);
			ES2.Save(Vars.options.generalVolume, _GeneralVolume, _SaveSettings);
			ES2.Save(Vars.options.isFullscreen, _Fullscreen, _SaveSettings);
			if (GameInfo.genericPlatformType != GenericPlatformType.Webplayer) { // Don't save resolution on web platform
				ES2.Save(Vars.options.resolution, _Resolution, _SaveSettings);
			}
			// Cast to int to match the Load<int> and enum cast in LoadUserOptions.
			ES2.Save((int)Vars.options.graphicsQuality, _Quality, _SaveSettings);
			ES2.Save(Vars.options.vsync, _VSync, _SaveSettings);
			ES2.Save(Vars.options.fpsLimiter, _FPSLimiter, _SaveSettings);
			ES2.Save((int)Vars.options.gameDifficulty, _GameDifficulty, _SaveSettings);
			ES2.Save(StatsAndAchievementsSystem.showFriendsOnlyScores, _ShowFriendsOnlyScores, _SaveSettings);
		}

		/// <summary>
		/// Loads additional options.
		/// </summary>
		public static void LoadAdditionalOptions()
		{
			// Unlockable tutorial
			if (ES2.Exists(_PlayedHardOrProOnce)) {
				// Loaded apart from the user options, so DeleteUserOptions does not clear it.
				Vars.options.playedHardOrProOnce = ES2.Load<bool>(_PlayedHardOrProOnce, _SaveSettings);
			}
			// Last played version (for report bugs)
			if (ES2.Exists(_LastPlayedVersion)) {
				Vars.options.lastPlayedVersion = ES2.Load<string>(_LastPlayedVersion, _SaveSettings);
			}
		}

		/// <summary>
		/// Saves additional options.
		/// </summary>
		public static void SaveAdditionalOptions()
		{
			// Writes both values even if they are still at their defaults.
			ES2.Save(Vars.options.playedHardOrProOnce, _PlayedHardOrProOnce, _SaveSettings);
			ES2.Save(Vars.options.lastPlayedVersion, _LastPlayedVersion, _SaveSettings);
		}

		#endregion

		#region Control schemes

		/// <summary>
		/// Loads the control schemes.
		/// </summary>
		public static void LoadControlSchemes()
		{
			// Load toggling options
			if (ES2.Exists(_ToggleBoost)) {
				// The toggle flag is restored before the bindings, independently of them.
				InputManager.toggleBoost = ES2.Load<bool>(_ToggleBoost, _SaveSettings);
			}

			// Load control schemes
			if (ES2.Exists(_ControlScheme)) {
				// The chosen scheme type is applied even when no bindings are stored.
				InputManager.currControlScheme = (ControlScheme)ES2.Load<int>(_ControlScheme, _SaveSettings);
			}
			if (ES2.Exists(_KeyboardInputs)) { // Keyboard
				try {
					// The index order must match the array built in SaveControlSchemes: 0 TurnCCW,
					// 1 TurnCW, 2 Jump, 3 Evade, 4 Boost, 5 NextSong, 6 PrevSong, 7 Pause, 8
					// Enter. The last argument 0 marks the keyboard binding slot.
					int[] ks = ES2.LoadArray<int>(_KeyboardInputs, _SaveSettings);
					InputManager.SetInput(InputId.TurnCCW, (KeyCode)ks[0], 0);
					InputManager.SetInput(InputId.TurnCW, (KeyCode)ks[1], 0);
					InputManager.SetInput(InputId.Jump, (KeyCode)ks[2], 0);
					InputManager.SetInput(InputId.Evade, (KeyCode)ks[3], 0);
					InputManager.SetInput(InputId.Boost, (KeyCode)ks[4], 0);
					InputManager.SetInput(InputId.NextSong, (KeyCode)ks[5], 0);
					InputManager.SetInput(InputId.PrevSong, (KeyCode)ks[6], 0);
					InputManager.SetInput(InputId.Pause, (KeyCode)ks[7], 0);
					InputManager.SetInput(InputId.Enter, (KeyCode)ks[8], 0);
				} catch {
					Debug.LogWarning("Control Scheme could not be loaded correctly and thus it will be reset");
					InputManager.ResetInputs();
					// This return skips the menu navigation bindings and the gamepad block below,
					// so after a failed keyboard load only ResetInputs decides those bindings.
					return;
				}
			} else {
				// Keyboard defaults used when no bindings have been saved yet.
				InputManager.SetInput(InputId.TurnCCW, KeyCode.LeftArrow, 0);
				InputManager.SetInput(InputId.TurnCW, KeyCode.RightArrow, 0);
				InputManager.SetInput(InputId.Jump, KeyCode.UpArrow, 0);
				InputManager.SetInput(InputId.Evade, KeyCode.DownArrow, 0);
				InputManager.SetInput(InputId.Boost, KeyCode.Space, 0);
				InputManager.SetInput(InputId.NextSong, KeyCode.M, 0);
				InputManager.SetInput(InputId.PrevSong, KeyCode.N, 0);
				InputManager.SetInput(InputId.Pause, KeyCode.Escape, 0);
				InputManager.SetInput(InputId.Enter, KeyCode.Return, 0);
			}
			// Keyboard menu navigation (normally not modifiable)
			InputManager.SetInput(InputId.MenuNavUp, KeyCode.UpArrow, 0);
			InputManager.SetInput(InputId.MenuNavDown, KeyCode.DownArrow, 0);
			InputManager.SetInput(InputId.MenuNavLeft, KeyCode.LeftArrow, 0);
			InputManager.SetInput(InputId.MenuNavRight, KeyCode.RightArrow, 0);
			if (ES2.Exists(_GamepadInputs)) { // Gamepad
				try {
					// The layout mirrors the seven-entry gamepad array in SaveControlSchemes: 0
					// Jump, 1 Evade, 2 Boost, 3 NextSong, 4 PrevSong, 5 Pause, 6 Enter, all in
					// slot 1. There are no turn bindings in this slot.
					int[] gs = ES2.LoadArray<int>(_GamepadInputs, _SaveSettings);
					InputManager.SetInput(InputId.Jump, (KeyCode)gs[0], 1);
					InputManager.SetInput(InputId.Evade, (KeyCode)gs[1], 1);
					InputManager.SetInput(InputId.Boost, (KeyCode)gs[2], 1);
					InputManager.SetInput(InputId.NextSong, (KeyCode)gs[3], 1);
					InputManager.SetInput(InputId.PrevSong, (KeyCode)gs[4], 1);
					InputManager.SetInput(InputId.Pause, (KeyCode)gs[5], 1);
					InputManager.SetInput(InputId.Enter, (KeyCode)gs[6], 1);
				} catch {
					// Unlike the keyboard branch there is no return, but this is the method's last
					// step, so the effect is the same.
					Debug.LogWarning("Control Scheme could not be loaded correctly and thus it will be reset");
					InputManager.ResetInputs();
				}
			} else {
				// Gamepad defaults. Jump and Enter share JoystickButton16.
				InputManager.SetInput(InputId.Jump, KeyCode.JoystickButton16, 1);
				InputManager.SetInput(InputId.Evade, KeyCode.JoystickButton17, 1);
				InputManager.SetInput(InputId.Boost, KeyCode.JoystickButton14, 1);
				InputManager.SetInput(InputId.NextSong, KeyCode.JoystickButton19, 1);
				InputManager.SetInput(InputId.PrevSong, KeyCode.JoystickButton18, 1);
				InputManager.SetInput(InputId.Pause, KeyCode.JoystickButton9, 1);
				InputManager.SetInput(InputId.Enter, KeyCode.JoystickButton16, 1);
			}
		}

		/// <summary>
		/// Saves the control schemes.
		/// </summary>
		/// <param name="schemeTypeOnly">If TRUE, saves only the type of scheme being used and not the schemes themselves</param>
		public static void SaveControlSchemes(bool schemeTypeOnly=false)
		{
			// The scheme type is saved first so it persists even when schemeTypeOnly stops the
			// method right after.
			ES2.Save((int)InputManager.currControlScheme, _ControlScheme, _SaveSettings);
			
			if (schemeTypeOnly) return;

			// Toggling options
			ES2.Save(InputManager.toggleBoost, _ToggleBoost, _SaveSettings);
			// Keyboard
			ES2.Save(new int[9]{
				(int)InputManager.GetInputKeyCode(InputId.TurnCCW, 0), (int)InputManager.GetInputKeyCode(InputId.TurnCW, 0), (int)InputManager.GetInputKeyCode(InputId.Jump, 0), (int)InputManager.GetInputKeyCode(InputId.Evade, 0),	(int)InputManager.GetInputKeyCode(InputId.Boost, 0), (int)InputManager.GetInputKeyCode(InputId.NextSong, 0), (int)InputManager.GetInputKeyCode(InputId.PrevSong, 0), (int)InputManager.GetInputKeyCode(InputId.Pause, 0), (int)InputManager.GetInputKeyCode(InputId.Enter, 0)
			}, _KeyboardInputs, _SaveSettings);
			// Gamepad
			ES2.Save(new int[7]{
				(int)InputManager.GetInputKeyCode(InputId.Jump, 1), (int)InputManager.GetInputKeyCode(InputId.Evade, 1), (int)InputManager.GetInputKeyCode(InputId.Boost, 1), (int)InputManager.GetInputKeyCode(InputId.NextSong, 1),	(int)InputManager.GetInputKeyCode(InputId.PrevSong, 1), (int)InputManager.GetInputKeyCode(InputId.Pause, 1), (int)InputManager.GetInputKeyCode(InputId.Enter, 1)
			}, _GamepadInputs, _SaveSettings);
		}

		#endregion

		#region Players

		/// <summary>
		/// Loads the players data.
		/// </summary>
		public static void LoadPlayers()
		{
			// With no saved roster, PlayersSystem.Players and currPlayer are left exactly as they
			// were.
			if (!ES2.Exists(_PlayersList)) return;

			List<string> ps = ES2.LoadList<string>(_PlayersList, _SaveSettings);
			// The in-memory roster is replaced, not merged, with the stored one.
			PlayersSystem.Players.Clear();
			foreach (string pName in ps) {
				// Each player starts with default values (no online access, empty avatar id,
				// Rackety ship). A stored key then overrides only its own field.
				PlayerData p = new PlayerData(pName, false, "", PlayerShipType.Rackety);
				string plName = _PlayerPrefix + pName;
				if (ES2.Exists(plName + _PlayerHasOnlineAccess)) {
					p.hasOnlineAccess = ES2.Load<bool>(plName + _PlayerHasOnlineAccess, _SaveSettings);
				}
				if (ES2.Exists(plName + _PlayerAvatarId)) {
					p.avatarId = ES2.Load<string>(plName + _PlayerAvatarId, _SaveSettings);
				}
				if (ES2.Exists(plName + _PlayerShipType)) {
					p.shipType = (PlayerShipType)ES2.Load<int>(plName + _PlayerShipType, _SaveSettings);
				}
				PlayersSystem.Players.Add(p);
			}

			// Load last player
			if (ES2.Exists(_LastPlayer)) {
				// Selects the first player whose name matches. If none matches, currPlayer keeps
				// its previous value.
				string lastPlayer = ES2.Load<string>(_LastPlayer, _SaveSettings);
				foreach (PlayerData p in PlayersSystem.Players) {
					if (p.name == lastPlayer) {
						PlayersSystem.currPlayer = p;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Saves the players data.
		/// </summary>
		public static void SavePlayers()
		{
			// Names are collected in roster order, so LoadPlayers rebuilds the list in the same
			// order.
			List<string> ps = new List<string>(PlayersSystem.Players.Count);
			foreach (PlayerData p in PlayersSystem.Players) {
				ps.Add(p.name);
				string plName = _PlayerPrefix + p.name;
				ES2.Save(p.hasOnlineAccess, plName + _PlayerHasOnlineAccess, _SaveSettings);
				ES2.Save(p.avatarId, plName + _PlayerAvatarId, _SaveSettings);
				ES2.Save((int)p.shipType, plName + _PlayerShipType, _SaveSettings);
			}
			// The whole list is written at once, replacing any stored roster, so players no longer
			// in PlayersSystem.Players drop out of it.
			ES2.Save(ps, _PlayersList, _SaveSettings);
			// With no current player, any previously stored _LastPlayer is left as is.
			if (PlayersSystem.currPlayer != null) {
				ES2.Save(PlayersSystem.currPlayer.name, _LastPlayer, _SaveSettings);
			}
		}

		/// <summary>
		/// Deletes a player data.
		/// </summary>
		public static void DeletePlayer(PlayerData player)
		{
			// Removes the player's profile keys and, through DeleteStats, the statistics keys,
			// which use the name without the prefix.
			string plName = _PlayerPrefix + player.name;
			if (ES2.Exists(plName + _PlayerHasOnlineAccess)) ES2.Delete(plName + _PlayerHasOnlineAccess);
			if (ES2.Exists(plName + _PlayerAvatarId)) ES2.Delete(plName + _PlayerAvatarId);
			if (ES2.Exists(plName + _PlayerShipType)) ES2.Delete(plName + _PlayerShipType);
			DeleteStats(player);
			// SavePlayers rewrites the roster from PlayersSystem.Players. If the player is still
			// in that list at this point, its name and profile keys are written back.
			SavePlayers();
		}

		/// <summary>
		/// Loads the friends list for the current player.
		/// </summary>
		public static void LoadFriends()
		{
			// The in-memory list is cleared only when a stored list exists; otherwise current
			// friends remain.
			if (ES2.Exists(_FriendsList)) {
				PlayersSystem.Friends.Clear();
				List<string> fs = ES2.LoadList<string>(_FriendsList, _SaveSettings);
				foreach (string f in fs) {
					PlayersSystem.Friends.Add(f);
				}
			}
		}

		/// <summary>
		/// Saves the friends list for the current player.
		/// </summary>
		public static void SaveFriends()
		{
			// Saves the friends list under one global key, shared by all players.
			ES2.Save(PlayersSystem.Friends, _FriendsList, _SaveSettings);
		}

		#endregion

		#region Statistics

		/// <summary>
		/// Loads the statistics for the given player.
		/// </summary>
		public static void LoadStats(PlayerData player)
		{
			// For each of the six difficulty indices, each stat is taken from storage if its key
			// exists, otherwise from a default: 0 for most, 1 for the max speed multiplier.
			string plName = player.name;
			for (int i = 0; i < 6; i++) {
				StatsAndAchievementsSystem.stats.SetHighScore(
					ES2.Exists(plName + _PlayerHighscore + i) ?
					ES2.Load<int>(plName + _PlayerHighscore + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetMaxDistanceFlown(
					ES2.Exists(plName + _PlayerMaxDistanceFlown + i) ?
					ES2.Load<int>(plName + _PlayerMaxDistanceFlown + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetMaxSpeedfreaks(
					ES2.Exists(plName + _PlayerMaxSpeedfreaks + i) ?
					ES2.Load<int>(plName + _PlayerMaxSpeedfreaks + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetMaxTimeFlown(
					ES2.Exists(plName + _PlayerMaxTimeFlown + i) ?
					ES2.Load<int>(plName + _PlayerMaxTimeFlown + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetMaxSpeedMultiplier(
					ES2.Exists(plName + _PlayerMaxSpeedMultiplier + i) ?
					ES2.Load<float>(plName + _PlayerMaxSpeedMultiplier + i, _SaveSettings) : 1,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetTotRuns(
					ES2.Exists(plName + _PlayerTotRuns + i) ?
					ES2.Load<int>(plName + _PlayerTotRuns + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				// The total score is stored as decimal text and parsed back with Convert.ToUInt64;
				// for example, 5000000000 is saved as "5000000000" and read back as the same
				// value.
				StatsAndAchievementsSystem.stats.SetTotScore(
					ES2.Exists(plName + _PlayerTotScore + i) ?
					Convert.ToUInt64(ES2.Load<string>(plName + _PlayerTotScore + i, _SaveSettings)) : 0,
					(GameDifficulty)i
				);					
				StatsAndAchievementsSystem.stats.SetTotDistanceFlown(
					ES2.Exists(plName + _PlayerTotDistanceFlown + i) ?
					ES2.Load<int>(plName + _PlayerTotDistanceFlown + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetTotSpeedfreaks(
					ES2.Exists(plName + _PlayerTotSpeedfreaks + i) ?
					ES2.Load<int>(plName + _PlayerTotSpeedfreaks + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
				StatsAndAchievementsSystem.stats.SetTotTimeFlown(
					ES2.Exists(plName + _PlayerTotTimeFlown + i) ?
					ES2.Load<int>(plName + _PlayerTotTimeFlown + i, _SaveSettings) : 0,
					(GameDifficulty)i
				);
			}
			// With no stored cities, a new all-zero array is built with the same length as the
			// current unlockedCities array, so that array must already exist before this call.
			StatsAndAchievementsSystem.stats.generalStats.unlockedCities = ES2.Exists(plName + _PlayerUnlockedCities) ?
				ES2.LoadArray<int>(plName + _PlayerUnlockedCities, _SaveSettings) : new int[StatsAndAchievementsSystem.stats.generalStats.unlockedCities.Length];
			if (ES2.Exists(plName + _PlayerAchievements)) {
				bool[] a = ES2.LoadArray<bool>(plName + _PlayerAchievements, _SaveSettings);
				// Copies the saved flags by index into Achievements.Owned. The saved array's
				// length decides how many entries are copied.
				for (int i = 0; i < a.Length; i++) {
					Achievements.Owned[i] = a[i];
				}
			} else {
				// A player without saved achievements starts with all flags false, then
				// Recalculate runs. Recalculate is not called when flags were loaded.
				for (int i = 0; i < Achievements.Owned.Length; i++) {
					Achievements.Owned[i] = false;
				}
				Achievements.Recalculate();
			}
		}

		/// <summary>
		/// Saves the statistics for the given player.
		/// </summary>
		public static void SaveStats(PlayerData player)
		{
			string plName = player.name;
			// Writes every stat for all six difficulty indices on each save, so later loads find
			// all keys.
			for (int i = 0; i < 6; i++) {
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetHighScore((GameDifficulty)i), plName + _PlayerHighscore + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetMaxDistanceFlown((GameDifficulty)i), plName + _PlayerMaxDistanceFlown + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetMaxSpeedfreaks((GameDifficulty)i), plName + _PlayerMaxSpeedfreaks + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetMaxTimeFlown((GameDifficulty)i), plName + _PlayerMaxTimeFlown + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetMaxSpeedMultiplier((GameDifficulty)i), plName + _PlayerMaxSpeedMultiplier + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetTotRuns((GameDifficulty)i), plName + _PlayerTotRuns + i, _SaveSettings
				);
				// Written as text to match the Convert.ToUInt64 parse in LoadStats.
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetTotScore((GameDifficulty)i).ToString(), plName + _PlayerTotScore + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetTotDistanceFlown((GameDifficulty)i), plName + _PlayerTotDistanceFlown + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetTotSpeedfreaks((GameDifficulty)i), plName + _PlayerTotSpeedfreaks + i, _SaveSettings
				);
				ES2.Save(
					StatsAndAchievementsSystem.stats.GetTotTimeFlown((GameDifficulty)i), plName + _PlayerTotTimeFlown + i, _SaveSettings
				);
			}
			// Cities and achievements are saved once per player, not per difficulty.
			SaveUnlockedCities(player);
			ES2.Save(Achievements.Owned, plName + _PlayerAchievements, _SaveSettings);
		}

		/// <summary>
		/// Saves just the unlocked cities for the given player.
		/// </summary>
		public static void SaveUnlockedCities(PlayerData player)
		{
			string plName = player.name;
			// Callable on its own to save city progress without rewriting every other statistic.
			ES2.Save(StatsAndAchievementsSystem.stats.generalStats.unlockedCities, plName + _PlayerUnlockedCities, _SaveSettings);
		}

		/// <summary>
		/// Deletes the statistics for the given player.
		/// </summary>
		public static void DeleteStats(PlayerData player)
		{
			string plName = player.name;
			// Deletes the same key set that SaveStats writes, using the bare name plus suffix plus
			// difficulty index.
			for (int i = 0; i < 6; i++) {
				if (ES2.Exists(plName + _PlayerHighscore + i)) ES2.Delete(plName + _PlayerHighscore + i);
				if (ES2.Exists(plName + _PlayerMaxDistanceFlown + i)) ES2.Delete(plName + _PlayerMaxDistanceFlown + i);
				if (ES2.Exists(plName + _PlayerMaxSpeedfreaks + i)) ES2.Delete(plName + _PlayerMaxSpeedfreaks + i);
				if (ES2.Exists(plName + _PlayerMaxTimeFlown + i)) ES2.Delete(plName + _PlayerMaxTimeFlown + i);
				if (ES2.Exists(plName + _PlayerMaxSpeedMultiplier + i)) ES2.Delete(plName + _PlayerMaxSpeedMultiplier + i);
				if (ES2.Exists(plName + _PlayerTotRuns + i)) ES2.Delete(plName + _PlayerTotRuns + i);
				if (ES2.Exists(plName + _PlayerTotScore + i)) ES2.Delete(plName + _PlayerTotScore + i);
				if (ES2.Exists(plName + _PlayerTotDistanceFlown + i)) ES2.Delete(plName + _PlayerTotDistanceFlown + i);
				if (ES2.Exists(plName + _PlayerTotSpeedfreaks + i)) ES2.Delete(plName + _PlayerTotSpeedfreaks + i);
				if (ES2.Exists(plName + _PlayerTotTimeFlown + i)) ES2.Delete(plName + _PlayerTotTimeFlown + i);
			}
			// City and achievement keys have no difficulty index, so they are removed once, after
			// the loop.
			DeleteUnlockedCities(player);
			if (ES2.Exists(plName + _PlayerAchievements)) ES2.Delete(plName + _PlayerAchievements);
		}

		/// <summary>
		/// Deletes the unlocked cities for the given player.
		/// </summary>
		public static void DeleteUnlockedCities(PlayerData player)
		{
			string plName = player.name;
			// The key has no prefix and no index: for "Ann" it is "Ann_unlockedCities".
			if (ES2.Exists(plName + _PlayerUnlockedCities)) ES2.Delete(plName + _PlayerUnlockedCities);
		}

		#endregion

		#endregion
	}
}
