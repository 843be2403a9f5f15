/*
 * Plays a one-shot burst from every ParticleEmitter under a pooled object and hands the object
 * back to HOPoolManager once the longest particle lifetime has passed. OnSpawn must run on each
 * reuse: it restarts the despawn timer and recomputes duration, which subclasses read after
 * calling it.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.HOPoolOperatorV2;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
	/// <summary>
	/// Manager for pooled spawneable particle effects - Used with HOPoolOperatorV2
	/// </summary>
	public class SpawneableParticleEffect : ABSDestroyableMonoBehaviour
	{
		private ParticleEmitter[] _emitters;
		protected float duration;

		public virtual void OnSpawn()
		{
			// Emitters are looked up once and cached, so children added after the first spawn are
			// not seen.
			if (_emitters == null) _emitters = GetComponentsInChildren<ParticleEmitter>();

			// Stops a despawn coroutine left from an earlier spawn, so a reused instance is not
			// sent back to the pool early.
			StopAllCoroutines();

			// duration ends as the largest maxEnergy: emitters with 0.8 and 1.5 give 1.5. With no
			// emitters it stays 0 and the object despawns almost at once.
			duration = 0;
			foreach (ParticleEmitter emitter in _emitters) {
				if (emitter.maxEnergy > duration) duration = emitter.maxEnergy;
				// Turning continuous emission off and calling Emit once gives a single burst
				// rather than a stream.
				emitter.emit = false;
				emitter.Emit();
			}

			StartCoroutine(DespawnCoroutine(duration));
		}

		public override void Destroy()
		{
			// Once the base has marked the object destroyed, further calls return early.
			if (destroyed) return;

			StopAllCoroutines();
			base.Destroy();
		}

		#region Animation Methods ==========================================================================================================
		
		System.Collections.IEnumerator DespawnCoroutine(float interval)
		{
			yield return new WaitForSeconds(interval);
			HOPoolManager.Despawn(transform);
		}

		#endregion
	}
}
