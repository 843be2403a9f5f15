/*
 * Drives the players menu with clicks and typed text. It checks local player creation, creating or
 * claiming a full online player, selecting, editing and deleting players from their boxes, and
 * adding and deleting friends. The constructor goes home and opens the players panel, so every
 * test starts there. Dispose closes any popup, points the API address back at the fixture's
 * scoreoid server and clicks back. Each test deletes the players it made, so the shared player
 * list is left as the fixture had it for the next test in the "Game" collection.
 */
using System.Linq;
using Holoville.GameLib;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	/// <summary>
	/// Shares one GameFixture, and so one running game, with the other classes in this collection;
	/// xUnit runs a collection's tests one after another.
	/// </summary>
	[Collection("Game")]
	public class PlayersTests : System.IDisposable
	{
		/// <summary>
		/// Gives the tests and Dispose access to the fixture's scoreoid server data and its API
		/// address.
		/// </summary>
		readonly GameFixture _game;

		public PlayersTests(GameFixture game)
		{
			_game = game;
			GameFixture.AtHome();
			GameFixture.Click("playersButton");
			// Sixty frames let the players panel come in before a test clicks its controls.
			EngineHost.Frames(60);
		}

		public void Dispose()
		{
			if (GUISystem.isPopupOpen) GUISystem.ClosePopup();
			// Restores the API mapping that a test may have pointed at an unused port, so later
			// tests are not left without a connection.
			WWW.UrlMap[GameFixture.ApiUrl] = _game.scoreoid.apiUrl;
			GameFixture.Click("backButton");
			EngineHost.Frames(60);
		}

		/// <summary>
		/// Reads the feedback line of the create-player form; First throws when no text mesh has
		/// that name, which fails the test.
		/// </summary>
		static string Feedback() { return Object.FindObjectsOfType<HOtk2dTextMesh>().First(t => t.name == "_txtFeedbackGO").text; }

		/// <summary>
		/// Opens the new-player form and types the name; the password field is filled only when a
		/// password is given, so local players leave it untouched.
		/// </summary>
		static void FillCreatePlayer(string name, string password = null)
		{
			GameFixture.Click("_btNewPlayer");
			EngineHost.Frames(30);
			GameFixture.Click("_nameInput");
			GameFixture.Type(name);
			if (password == null) return;
			GameFixture.Click("_passwordInput");
			GameFixture.Type(password);
		}

		/// <summary>
		/// Clears the in-memory players and reloads them from the save, so what a test checks
		/// afterwards is what was written, not what was held in memory.
		/// </summary>
		static void ReloadSavedPlayers()
		{
			PlayersSystem.Reset();
			SaveManager.LoadPlayers();
		}

		[Fact]
		public void ALocalPlayerNeedsAFreeNameOfThreeCharactersAndIsSaved()
		{
			// The feedback is read right after each click with no frames in between, first for an
			// empty name, then for the two letters "al".
			FillCreatePlayer("");
			GameFixture.Click("_createLocalPlayerButton");
			Assert.Equal("You need a name up there, don't you?", Feedback());
			GameFixture.Click("_nameInput");
			GameFixture.Type("al");
			GameFixture.Click("_createLocalPlayerButton");
			Assert.Equal("Name must be composed of at least 3 characters", Feedback());
			// Typing goes on in the same field, so the name becomes "alice"; it is stored
			// upper-cased, as the lookup for ALICE shows.
			GameFixture.Type("ice");
			GameFixture.Click("_createLocalPlayerButton");
			EngineHost.Frames(30);
			PlayerData alice = PlayersSystem.Players.Single(p => p.name == "ALICE");
			Assert.False(alice.hasOnlineAccess);

			// "Alice" differs from the stored name only in case, yet it is refused as a duplicate.
			FillCreatePlayer("Alice");
			GameFixture.Click("_createLocalPlayerButton");
			Assert.Equal("You already created a player with that name!", Feedback());
			GameFixture.Click("_cancelButton");
			EngineHost.Frames(30);

			// The current player is kept so the reload can be shown to restore the same selection
			// and not just the list.
			string current = PlayersSystem.currPlayer.name;
			ReloadSavedPlayers();
			Assert.Contains(PlayersSystem.Players, p => p.name == "ALICE");
			Assert.Equal(current, PlayersSystem.currPlayer.name);
			PlayersSystem.DeletePlayer(PlayersSystem.Players.Single(p => p.name == "ALICE"));
		}

		[Fact]
		public void AFullPlayerIsCreatedOnlineOrClaimedWithItsPassword()
		{
			// The name is free on the server, so the full player is created both locally and in
			// the server's player list.
			FillCreatePlayer("Online", "secret");
			GameFixture.Click("_createFullPlayerButton");
			GameFixture.RunUntil(() => PlayersSystem.PlayerNameExists("ONLINE"));
			Assert.Contains(_game.scoreoid.data.players, p => p.username == "ONLINE");
			PlayersSystem.DeletePlayer(PlayersSystem.Players.Single(p => p.name == "ONLINE"));
			EngineHost.Frames(30);

			// The same name with another password is refused as taken; OK closes the popup but
			// leaves the form and its fields in place.
			FillCreatePlayer("Online", "guess");
			GameFixture.Click("_createFullPlayerButton");
			GameFixture.RunUntil(() => GameFixture.PopupMessage() != null && GameFixture.PopupMessage().Contains("name is already taken"));
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);

			GameFixture.Click("_passwordInput");
			// Five backspaces erase "guess"; with the right password the existing account is
			// claimed instead of created.
			for (int i = 0; i < 5; ++i) GameFixture.Type("\b");
			GameFixture.Type("secret");
			GameFixture.Click("_createFullPlayerButton");
			GameFixture.RunUntil(() => PlayersSystem.PlayerNameExists("ONLINE"));
			Assert.Equal("Existing player claimed succesfully", GameFixture.PopupMessage());
			Assert.True(PlayersSystem.Players.Single(p => p.name == "ONLINE").hasOnlineAccess);
			GameFixture.Click("BT Ok");
			PlayersSystem.DeletePlayer(PlayersSystem.Players.Single(p => p.name == "ONLINE"));
			EngineHost.Frames(30);

			// Pointing the API at a free local port makes the request fail, so the connection
			// error popup appears and no OFFLINE player is made.
			WWW.UrlMap[GameFixture.ApiUrl] = "http://127.0.0.1:" + GameFixture.FreePort() + "/api/";
			FillCreatePlayer("Offline", "secret");
			GameFixture.Click("_createFullPlayerButton");
			GameFixture.RunUntil(() => GameFixture.PopupMessage() != null && GameFixture.PopupMessage().Contains("Connection error"));
			Assert.False(PlayersSystem.PlayerNameExists("OFFLINE"));
			GameFixture.Click("BT Cancel");
			GameFixture.Click("_cancelButton");
			EngineHost.Frames(30);
		}

		[Fact]
		public void PlayersAreSelectedEditedAndDeletedFromTheirBoxes()
		{
			// Box names count from 1 while list indexes count from 0, so the player at index 0
			// lives in PlayerBox1.
			string current = "PlayerBox" + (PlayersSystem.Players.IndexOf(PlayersSystem.currPlayer) + 1);
			Assert.DoesNotContain(Object.FindObjectsOfType<HOtk2dButton>(), b => b.enabled && b.transform.parent != null && b.transform.parent.name == current && b.name != "_editButton"); // No select or delete
			FillCreatePlayer("Second");
			GameFixture.Click("_createLocalPlayerButton");
			EngineHost.Frames(30);
			int box = PlayersSystem.Players.FindIndex(p => p.name == "SECOND") + 1;
			GameFixture.Click("PlayerBox" + box + "/_selectButton");
			EngineHost.Frames(10);
			Assert.Equal("SECOND", PlayersSystem.currPlayer.name);

			GameFixture.Click("PlayerBox" + box + "/_editButton");
			EngineHost.Frames(30);
			GameFixture.Click("_btOpenAliensWin");
			GameFixture.Click("Alien02");
			GameFixture.Click("_saveButton");
			EngineHost.Frames(30);
			Assert.Equal("Alien02", PlayersSystem.currPlayer.avatarId);

			// Selecting another player first means SECOND is no longer current when its delete
			// button is used.
			PlayerData other = PlayersSystem.Players.First(p => p.name != "SECOND");
			GameFixture.Click("PlayerBox" + (PlayersSystem.Players.IndexOf(other) + 1) + "/_selectButton");
			EngineHost.Frames(10);
			GameFixture.Click("PlayerBox" + box + "/_deleteButton");
			EngineHost.Frames(30);
			Assert.Contains("delete this player", GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);
			Assert.False(PlayersSystem.PlayerNameExists("SECOND"));

			ReloadSavedPlayers();
			Assert.False(PlayersSystem.PlayerNameExists("SECOND"));
			Assert.Equal(other.name, PlayersSystem.currPlayer.name);

			// The last player deleted stays deleted
			PlayerData[] all = PlayersSystem.Players.ToArray();
			// Deletes from a copy of the list, because DeletePlayer removes players from Players.
			foreach (PlayerData p in all) PlayersSystem.DeletePlayer(p);
			ReloadSavedPlayers();
			Assert.Empty(PlayersSystem.Players);
			// Puts the players back and saves them, so later tests find the same list and current
			// player as before.
			foreach (PlayerData p in all) PlayersSystem.Players.Add(p);
			PlayersSystem.currPlayer = all[0];
			SaveManager.SavePlayers();
		}

		[Fact]
		public void FriendsAreAddedWhenOnlineAndDeletedAfterConfirming()
		{
			// BUDDY exists only on the server's player list, so it can be added as a friend while
			// "ghost" cannot.
			_game.scoreoid.data.players.Add(new Scoreoid.StandIn.ScoreoidServer.Player { username = "BUDDY" });
			GameFixture.Click("backButton");
			EngineHost.Frames(60);
			GameFixture.Click("friendsButton");
			EngineHost.Frames(60);
			Assert.Null(GameFixture.Find<FriendBox>()); // No friends, no boxes

			GameFixture.Click("_btOpenAddFriendsPanel");
			GameFixture.Type("ghost");
			GameFixture.Click("_btAddFriend");
			GameFixture.RunUntil(() => GameFixture.PopupMessage() != null && GameFixture.PopupMessage().Contains("doesn't exist"));
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);
			// Five backspaces clear "ghost" from the friend field; "buddy" is then typed and
			// stored as BUDDY.
			for (int i = 0; i < 5; ++i) GameFixture.Type("\b");
			GameFixture.Type("buddy");
			GameFixture.Click("_btAddFriend");
			GameFixture.RunUntil(() => PlayersSystem.Friends.Contains("BUDDY"));
			EngineHost.Frames(5);

			// Clearing and reloading shows that the friend was saved.
			PlayersSystem.Friends.Clear();
			SaveManager.LoadFriends();
			Assert.Equal(new[] { "BUDDY" }, PlayersSystem.Friends);

			GameFixture.Click("FriendBox(Clone)/_btDelete");
			EngineHost.Frames(30);
			Assert.Contains("BUDDY", GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);
			Assert.Empty(PlayersSystem.Friends);
			// Returns to the players panel so the back click in Dispose ends at home, as in the
			// other tests.
			GameFixture.Click("backButton");
			EngineHost.Frames(60);
			GameFixture.Click("playersButton");
			EngineHost.Frames(60);
		}
	}
}
