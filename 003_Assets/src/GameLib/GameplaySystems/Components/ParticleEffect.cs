using System.Collections;
using Holoville.GameLib.Core.Bases;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    /// <summary>
    /// Used for ingame particle effects.
    /// </summary>
    public class ParticleEffect : ABSDestroyableMonoBehaviour, IEffect
    {
        #region vars
        [SerializeField] bool _oneShot;     // Emit instead of using emit
        #endregion

        #region vars FOO
        ParticleEmitter[] _emitters;
        #endregion

        #region INTERFACE Properties
        public bool isPlaying { get; private set; }
        #endregion

        #region OTHER Properties
        /// <summary>
        /// Returns the max energy of the first child particle emitter.
        /// </summary>
        public float duration { get; private set; }
        #endregion

        #region MonoBehaviour METHODS

        void Start()
        {
            _emitters = GetComponentsInChildren<ParticleEmitter>();
            // Duration comes only from the first child emitter. With no child emitters this index
            // throws.
            duration = _emitters[0].maxEnergy;
            foreach (ParticleEmitter emitter in _emitters) emitter.emit = false;
            // Play turns the object back on, so effects stay hidden until they are first played.
            gameObject.SetActive(false);    // In case someone tried activating effects at start
        }
        #endregion

        #region INTERFACE Methods
        /// <summary>
        /// Plays forever; use Stop to stop.
        /// </summary>
        public void Play()
        {
            // Cancels a pending PlayFor timer so that it cannot stop this new play early.
            StopAllCoroutines();
            isPlaying = true;
            gameObject.SetActive(true);
            foreach (ParticleEmitter emitter in _emitters) {
                // One-shot effects emit a single burst and leave the emit flag false, so Stop has
                // nothing to turn off for them.
                if (_oneShot) emitter.Emit();
                else emitter.emit = true;
            }
        }

        /// <summary>
        /// Plays for the given amount of seconds.
        /// </summary>
        /// <param name="seconds">Seconds</param>
        public void PlayFor(float seconds)
        {
            Play();
            // Must come after Play, because Play stops all coroutines and would cancel this timer.
            StartCoroutine(PlayForCoroutine(seconds));
        }

        public void Stop()
        {
            StopAllCoroutines();
            isPlaying = false;
            // The GameObject stays active; only emission stops.
            foreach (ParticleEmitter emitter in _emitters) emitter.emit = false;
        }
        #endregion

        #region OVERRIDE Methods
        public override void Destroy()
        {
            // Repeated calls do nothing.
            if (destroyed) return;
            StopAllCoroutines();
            base.Destroy();
        }
        #endregion

        #region Coroutines
        IEnumerator PlayForCoroutine(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Stop();
        }
        #endregion
    }
}// namespace
