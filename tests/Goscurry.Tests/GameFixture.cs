using System.Collections.Generic;
using Goscurry.Host;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Goscurry.Tests
{
	/// <summary>The game started once, as the host starts it: the engine keeps one game per process, as Unity does.</summary>
	public class GameFixture
	{
		public readonly List<GameEventArgs.EType> gameEvents = new List<GameEventArgs.EType>();

		public GameFixture()
		{
			GoscurryScenes.Register();
			Game.GameEvent += e => gameEvents.Add(e.type);
			EngineHost.Start(0);
			EngineHost.Frames(60);
			Input.PressKey(KeyCode.Space); // Past the hint of the first load
			EngineHost.Frames(40);
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture> { }
}
