/*
 * Loads the gameplay scene and checks the pool manager. Spawning a pooled road places and
 * activates it, and despawning deactivates it; the same instance comes back on the next spawn, and
 * spawn and despawn messages reach its components. An object outside any pool and an unknown pool
 * name are refused. A burst of spawns past a pool's limit is culled back once they have been
 * despawned for a while.
 */
using Holoville.GameCore;
using Holoville.HOPoolOperatorV2;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class PoolTests
	{
		public PoolTests(GameFixture game) { }

		/// <summary>
		/// Counts the OnSpawn and OnDespawn messages that the pool sends to the components of an
		/// instance.
		/// </summary>
		class Receiver : MonoBehaviour
		{
			public int spawns, despawns;
			void OnSpawn() { spawns++; }
			void OnDespawn() { despawns++; }
		}

		[Fact]
		public void TheGameplaySceneSpawnsDespawnsAndCullsPoolInstances()
		{
			Game.LoadLevel(2);
			EngineHost.Frames(5);

			Transform road = HOPoolManager.Spawn("WorldElementsPOP.Road", new Vector3(0, 0, 10));
			Assert.True(road.gameObject.activeSelf);
			Assert.Equal(new Vector3(0, 0, 10), road.position);
			var receiver = road.gameObject.AddComponent<Receiver>();
			Assert.True(road.Despawn());
			Assert.False(road.gameObject.activeSelf);
			Assert.Equal(1, receiver.despawns);
			Assert.Same(road, HOPoolManager.Spawn("WorldElementsPOP.Road", Vector3.zero, Quaternion.identity));
			Assert.Equal(1, receiver.spawns);
			Assert.True(road.gameObject.activeSelf);

			var loose = new GameObject("Not pooled");
			Assert.False(loose.transform.Despawn());
			Assert.Null(HOPoolManager.Spawn("WorldElementsPOP.Nothing", Vector3.zero));

			var specials = new Transform[30];
			for (int i = 0; i < specials.Length; ++i) specials[i] = HOPoolManager.Spawn("WorldElementsPOP.BonusSpecial", Vector3.zero);
			Transform container = specials[0].parent;
			Assert.Equal(30, container.childCount);
			foreach (Transform special in specials) special.Despawn();
			// Three hundred frames give the pool time to cull the idle instances.
			EngineHost.Frames(5 * 60);
			Assert.True(loose == null);
			Assert.Equal(20, container.childCount); // Culled down to the pool's limit
			Assert.True(HOPoolManager.ReleaseFromPool(road));
			// Once released from its pool the road is no longer pooled, so Despawn returns false.
			Assert.False(road.Despawn()); // No longer pooled: destroyed
		}
	}
}
