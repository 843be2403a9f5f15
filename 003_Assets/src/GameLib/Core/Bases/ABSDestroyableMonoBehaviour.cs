using Holoville.GameCore.Interfaces;
using UnityEngine;

namespace Holoville.GameLib.Core.Bases
{
    /// <summary>
    /// Use as a base class instead of destroyable MonoBehaviour to use a proper destroyable system that works
    /// with <see cref="GameObjectExtensions.Destroy"/> extension.
    /// </summary>
    public abstract class ABSDestroyableMonoBehaviour : MonoBehaviour, IDestroyable
    {
        bool _monoDestroying;

        #region IDestroyable Implementation

        public bool destroyed { get; private set; }

        protected void OnDestroy()
        {
            // Set first so Destroy() still runs override cleanup without asking Unity to destroy
            // this again.
            _monoDestroying = true;
            if (!destroyed) Destroy();
        }

        public virtual void Destroy()
        {
            // Set first so the OnDestroy that Unity fires afterwards won't call Destroy() a second
            // time.
            destroyed = true;
            // Only actually destroy the MonoBehaviour if it's not already being destroyed by Unity
            if (!_monoDestroying) Destroy(this);
        }

        #endregion
    }
}
