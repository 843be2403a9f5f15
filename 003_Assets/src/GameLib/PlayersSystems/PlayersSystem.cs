/*
 * Keeps the static list of local players, capped at MaxPlayers, and tracks the current player. It
 * saves through SaveManager and announces changes through the static PlayersEvent. Creating a
 * player first checks the cap and the name, then either adds an offline player at once or asks the
 * scoreoid connection for a player with that name and password: a match claims it, a not-found
 * error creates it online, and other results report failure. Connection errors offer a retry that
 * restarts the step that failed. Every successful path ends in CreateOrClaimPlayer_Finalize, which
 * adds and saves the player, calls back and dispatches PlayerCreated.
 */
using System.Collections.Generic;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;

namespace Holoville.GameLib.PlayersSystems
{
    /// <summary>
    /// Manages players.
    /// </summary>
    public class PlayersSystem : UnityEngine.MonoBehaviour, ISystem
    {
        #region Constants

        /// <summary>
        /// Used both as the starting capacity of Players and as the cap in CreateOrClaimPlayer,
        /// which adds nothing once 4 players exist.
        /// </summary>
        public const int MaxPlayers = 4;

        #endregion

        #region Static events

        /// <summary>
        /// Dispatched when a players event occurs.
        /// </summary>
        public static event PlayersEventDelegate PlayersEvent;

        public static void DispatchPlayersEvent(PlayersEventArgs e)
        {
            if (PlayersEvent != null) PlayersEvent(e);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Static and readonly: the list instance never changes, only its contents, so references
        /// held elsewhere stay valid after Reset.
        /// </summary>
        public static readonly List<PlayerData> Players = new List<PlayerData>(MaxPlayers);
        public static readonly List<string> Friends = new List<string>(40);

        private static PlayerData _fooCurrPlayer;

        #endregion

        #region Static properties

        public static PlayerData currPlayer
        {
            get { return _fooCurrPlayer; }
            set {
                // Assigning the same reference again skips both the save and the CurrPlayerChanged
                // event.
                if (_fooCurrPlayer == value) return;
                _fooCurrPlayer = value;
                SaveManager.SavePlayers();
                DispatchPlayersEvent(new PlayersEventArgs(PlayersEventArgs.EType.CurrPlayerChanged, _fooCurrPlayer));
            }
        }

        #endregion

        #region Methods

        public void Init()
        {
            SaveManager.LoadPlayers();
        }

        /// <summary>
        /// Clears memory only. Unlike the currPlayer setter it writes the field directly, so
        /// nothing is saved and no event is raised.
        /// </summary>
        public static void Reset()
        {
            Players.Clear();
            Friends.Clear();
            _fooCurrPlayer = null;
        }

        /// <summary>
        /// Creates a new player (if name doesn't already exist) or logs in if a player with the same name already exists (password is required in this case).
        /// </summary>
        /// <param name="playerName">Player name</param>
        /// <param name="password">Player password (needed when trying to log into an existing player, or when creating an online player</param>
        /// <param name="hasOnlineAccess">True if the player has online access.</param>
        /// <param name="avatarId">The avatar id optionally associated to the new player.</param>
        /// <param name="onComplete">A callback that will be called when player has been created or logged in succesfully</param>
        public static void CreateOrClaimPlayer(
            string playerName, string password, bool hasOnlineAccess,
            string avatarId,
            GameAction<bool> onComplete = null
        )
        {
            // At the cap the call returns silently, with no popup and no call to onComplete.
            if (Players.Count >= MaxPlayers) return;
            // A duplicate local name ends the call after the popup, again without calling
            // onComplete. PlayerNameExists compares names exactly, so names that differ only in
            // case count as different.
            if (PlayerNameExists(playerName)) {
                GUISystems.GUISystem.ShowPopupDialog("You already have a player with the same name");
                return;
            }

            // Offline players need no server check and are added straight away with
            // hasOnlineAccess set to false.
            if (hasOnlineAccess == false) {
                CreateOrClaimPlayer_Finalize(playerName, false, avatarId, onComplete);
                return;
            }

            GUISystems.GUISystem.ShowPopup("Verifying...");
            // The "Verifying..." popup stays open until the scoreoid reply arrives, and the
            // callback then branches on the response type.
            ConnectionManager.scoreoid.GetPlayer(new GameAction<ScoreoidResult>(delegate (ScoreoidResult scoreoidResult) {
                GUISystems.GUISystem.ClosePopup();
                switch (scoreoidResult.responseType) {
                case ResponseType.ConnectionError:
                    GUISystems.GUISystem.ShowPopupDialog(
                        "Ooops!\n^2Connection error!",
                        "RETRY",
                        "CANCEL",
                        delegate () {
                            // Retry reruns the whole method, so the player cap and the
                            // duplicate-name check are applied again.
                            CreateOrClaimPlayer(playerName, password, true, avatarId, onComplete);
                        },
                        delegate () {
                            if (onComplete != null) onComplete(false);
                        }
                    );
                    break;
                case ResponseType.ScoreoidError:
                    switch (scoreoidResult.scoreoidErrorType) {
                    // A not-found error means the name is free online, so the player is created
                    // there with the same password.
                    case ScoreoidErrorType.PlayerNotFound:
                        CreateOrClaimPlayer_CreateOnline(playerName, password, avatarId, onComplete);
                        break;
                    default:
                        GUISystems.GUISystem.ShowPopupDialog(
                            "Ooops!\nThat ^2name is already taken^0, " +
                            "and the ^2password to claim it is incorrect!^0\n" +
                            "Try another?"
                        );
                        // Any other scoreoid error is treated as a taken name with a wrong
                        // password and reported to the caller as a failure.
                        if (onComplete != null) onComplete(false);
                        break;
                    }
                    break;
                case ResponseType.Success:
                    if (Vars.options.logDebugMessages) {
                        UnityEngine.Debug.Log("PlayersSystem :: Player claimed succesfully");
                    }
                    GUISystems.GUISystem.ShowPopupDialog("Existing player claimed succesfully");
                    // A found player with matching credentials is claimed and stored locally with
                    // online access.
                    CreateOrClaimPlayer_Finalize(playerName, true, avatarId, onComplete);
                    break;
                }
            }), playerName, password);
        }
        /// <summary>
        /// Second stage of online creation, reached only when the lookup found no player with that
        /// name. Its retry repeats only this stage, not the lookup.
        /// </summary>
        private static void CreateOrClaimPlayer_CreateOnline(
            string playerName, string password, string avatarId,
            GameAction<bool> onComplete = null
        )
        {
            GUISystems.GUISystem.ShowPopup("Creating online player...");
            ConnectionManager.scoreoid.CreatePlayer(new GameAction<ScoreoidResult>(delegate (ScoreoidResult scoreoidResult) {
                GUISystems.GUISystem.ClosePopup();
                switch (scoreoidResult.responseType) {
                case ResponseType.ConnectionError:
                    GUISystems.GUISystem.ShowPopupDialog(
                        "Ooops!\n^2Connection error!",
                        "RETRY",
                        "CANCEL",
                        delegate {
                            CreateOrClaimPlayer_CreateOnline(playerName, password, avatarId, onComplete);
                        },
                        delegate {
                            if (onComplete != null) onComplete(false);
                        }
                    );
                    break;
                case ResponseType.ScoreoidError:
                    GUISystems.GUISystem.ShowPopupDialog(
                        "Ooops!\nThat ^2name is already taken^0, " +
                        "and the ^2password to claim it is incorrect!^0\n" +
                        "Try another name?"
                    );
                    if (onComplete != null) onComplete(false);
                    break;
                case ResponseType.Success:
                    CreateOrClaimPlayer_Finalize(playerName, true, avatarId, onComplete);
                    break;
                }
            }), playerName, password);
        }
        private static void CreateOrClaimPlayer_Finalize(
            string playerName, bool hasOnlineAccess, string avatarId,
            GameAction<bool> onComplete
        )
        {
            // Every new player starts with the Rackety ship type.
            PlayerData newPlayer = new PlayerData(
                playerName, hasOnlineAccess, avatarId, PlayerShipType.Rackety
            );
            Players.Add(newPlayer);
            // The list is saved before onComplete(true) runs, and PlayerCreated is dispatched only
            // after the callback returns.
            SaveManager.SavePlayers();
            if (onComplete != null) onComplete(true);

            DispatchPlayersEvent(new PlayersEventArgs(PlayersEventArgs.EType.PlayerCreated, newPlayer));
        }

        /// <summary>
        /// Deletes the given player and saves data.
        /// </summary>
        /// <param name="player">Player to delete</param>
        public static void DeletePlayer(PlayerData player)
        {
            DeletePlayer_Finalize(player);
        }
        private static void DeletePlayer_Finalize(PlayerData player)
        {
            int pIndex = Players.IndexOf(player);
            // A player that is not in the list is ignored: nothing is removed, deleted from
            // storage or announced.
            if (pIndex == -1) return;

            // IndexOf finds the first matching entry, so only that one entry is removed.
            Players.RemoveAt(pIndex);
            SaveManager.DeletePlayer(player);

            DispatchPlayersEvent(new PlayersEventArgs(PlayersEventArgs.EType.PlayerDeleted, player));
        }

        /// <summary>
        /// Returns TRUE if a player with the given name already exists.
        /// </summary>
        public static bool PlayerNameExists(string name)
        {
            // Linear scan over at most MaxPlayers entries; returns false when the list is empty.
            foreach (PlayerData p in Players) {
                if (p.name == name) return true;
            }
            return false;
        }

        #endregion
    }
}
