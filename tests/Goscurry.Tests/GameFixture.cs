using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Goscurry.Host;
using Holoville.ConnectionLib;
using Holoville.GameCore;
using Scoreoid.StandIn;
using Holoville.GameCore.Events;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Goscurry.Tests
{
	/// <summary>The game started once, as the host starts it (saved data in a folder of its own): the engine keeps one game per process, as Unity does.</summary>
	public class GameFixture : IDisposable
	{
		public const string GameId = "goscurry_game_1a2b", ApiKey = "5ee568399501641a8dfd", SecureKey = "h0l0v1ll";
		public const string ApiUrl = "https://www.scoreoid.com/api/";
		public readonly List<GameEventArgs.EType> gameEvents = new List<GameEventArgs.EType>();
		/// <summary>The Scoreoid stand-in, started with the values the game's key textures hold, and a newer online version.</summary>
		public readonly ScoreoidServer scoreoid;

		public GameFixture()
		{
			scoreoid = new ScoreoidServer(FreePort(), GameId, ApiKey, SecureKey, NewDataFile());
			scoreoid.data.gameData["version"] = "1.0.051";
			WWW.UrlMap[ApiUrl] = scoreoid.apiUrl;
			// A folder of its own, so saved players and options from other runs are never read.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "goscurry-tests-" + Guid.NewGuid());
			GoscurryScenes.Register();
			// Subscribed before the engine starts, so the first level's events are recorded too.
			Game.GameEvent += e => gameEvents.Add(e.type);
			EngineHost.Start(0);
			EngineHost.Frames(60);
			// Later tests rely on the game data, such as the version, being fetched already.
			RunUntil(() => ConnectionManager.isReady);
		}

		public void Dispose() { scoreoid.Dispose(); }

		public static string NewDataFile() { return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"); }

		/// <summary>
		/// Asks the system for a free port and releases it. Another process may take it before it
		/// is used.
		/// </summary>
		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>Clicks the enabled button of that GameObject name, as the host's click command does.</summary>
		public static void Click(string name)
		{
			// Matches the button's own name or "parent/name" for buttons sharing a name. First
			// throws if no enabled button matches.
			EngineHost.Frame(Object.FindObjectsOfType<HOtk2dButton>().First(b => (b.name == name || b.transform.parent != null && b.transform.parent.name + "/" + b.name == name) && b.enabled).SimulatePress);
		}

		public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

		/// <summary>Types the text during one frame.</summary>
		public static void Type(string text)
		{
			Input.Type(text);
			EngineHost.Frame();
		}

		/// <summary>The open popup's message, or null.</summary>
		public static string PopupMessage()
		{
			if (!GUISystem.isPopupOpen) return null;
			return Object.FindObjectsOfType<HOtk2dTextMesh>().First(t => t.name == "_txtMessageGO" && t.transform.parent.name == "PopupDialog").text;
		}

		/// <summary>Creates a local player, with an avatar, from the intro's create-player panel, as a player does.</summary>
		public static void CreatePlayerFromIntro(string name)
		{
			Game.LoadLevel(0);
			EngineHost.Frames(30);
			Click("_btContinueMain");
			EngineHost.Frames(40);
			Click("_btOpenAliensWin");
			Click("Alien01");
			Click("_nameInput");
			Type(name);
			Click("_createLocalPlayerButton");
			EngineHost.Frames(30);
		}

		/// <summary>The Home scene, with a current player.</summary>
		public static void AtHome()
		{
			// Only the first call creates a player. Later calls reuse it.
			if (PlayersSystem.currPlayer == null) CreatePlayerFromIntro("ANN");
			if (Application.loadedLevel != 1) {
				Game.LoadLevel(1);
				EngineHost.Frames(30);
			}
			// Closes a popup left by an earlier test.
			if (GUISystem.isPopupOpen) GUISystem.ClosePopup();
			EngineHost.Frames(30);
		}

		/// <summary>Runs frames until the condition holds (web requests take real time), for at most 10 s.</summary>
		public static void RunUntil(Func<bool> done)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 10000) {
				EngineHost.Frame();
				Thread.Sleep(1);
			}
			// Fails the test on timeout rather than letting it go on.
			Assert.True(done());
		}
	}

	/// <summary>
	/// Every class in this collection shares one game and runs one at a time.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture> { }
}
