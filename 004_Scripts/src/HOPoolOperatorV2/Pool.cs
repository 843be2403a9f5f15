#if UNITY_5_4_OR_NEWER
using System.Collections.Generic;
using Holoville.HOPoolOperatorV2.Core;
using UnityEngine;

namespace Holoville.HOPoolOperatorV2
{
    /// <summary>
    /// A pool of instances of one prefab: spawned ones are reused after they are despawned,
    /// and the unused ones above a given amount are culled
    /// </summary>
    [System.Serializable]
    internal class Pool
    {
        #region Serialized vars

        [SerializeField] string _id = "";
        [SerializeField] internal GameObject _prefab;
        [SerializeField] internal int preloadAmount;
        [SerializeField] internal bool cullingEnabled = true;
        [SerializeField] internal int cullAbove = 20;
        [SerializeField] internal float cullInterval = 0.5f;
        [SerializeField] internal int cullsXTick = 5;
        [SerializeField] internal PoolOperator poolOperator;

        #endregion

        #region Public properties

        /// <summary>
        /// The id of this Pool (after startup, preceded by its PoolOperator's id and a dot)
        /// </summary>
        public string id {
            get { return _id; }
            set { _id = value; }
        }

        #endregion

        #region Private/internal properties

        internal int totInstances => _spawned.Count + _despawned.Count;

        [System.NonSerialized] List<Transform> _spawned = new List<Transform>();
        [System.NonSerialized] List<Transform> _despawned = new List<Transform>(); // Most recently despawned first
        [System.NonSerialized] PoolContainer _container;
        [System.NonSerialized] int _totCreated;

        #endregion

        public Pool(PoolOperator poolOperator)
        {
            this.poolOperator = poolOperator;
        }

        #region Internal methods

        /// <summary>
        /// Creates the container of this Pool's instances, registers the Pool and preloads its instances
        /// </summary>
        internal void Startup()
        {
            _spawned = new List<Transform>();
            _despawned = new List<Transform>();
            GameObject containerGo = new GameObject(_id);
            _container = containerGo.AddComponent<PoolContainer>();
            _container.pool = this;
            _container.trans.parent = poolOperator.trans;
            HOPoolManager.AddPool(this);
            for (int i = 0; i < preloadAmount; ++i) Despawn(CreateInstance());
        }

        internal Transform Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            Transform instance;
            if (_despawned.Count > 0) {
                instance = _despawned[0];
                _despawned.RemoveAt(0);
            } else instance = CreateInstance();
            _spawned.Add(instance);
            instance.parent = parent == null ? _container.trans : parent;
            instance.localScale = _prefab.transform.localScale; // A reused instance starts as a new one
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            PMDebug.Log("Spawn " + instance.name);
            return instance;
        }

        internal bool Contains(Transform instance)
        {
            return _spawned.IndexOf(instance) != -1 || _despawned.IndexOf(instance) != -1;
        }

        internal void Despawn(Transform instance)
        {
            int index = _spawned.IndexOf(instance);
            if (index != -1) {
                _spawned.RemoveAt(index);
                instance.gameObject.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
            } else if (_despawned.IndexOf(instance) != -1) return; // Already despawned
            instance.gameObject.SetActive(false);
            instance.parent = _container.trans;
            _despawned.Insert(0, instance);
        }

        internal void Release(Transform instance)
        {
            _spawned.Remove(instance);
            _despawned.Remove(instance);
        }

        /// <summary>
        /// Starts culling if there are more instances than allowed
        /// </summary>
        internal void CullCheck()
        {
            if (!cullingEnabled || _container.culling || totInstances <= cullAbove || _despawned.Count == 0) return;
            _container.StartCulling(cullAbove, cullInterval, cullsXTick);
        }

        /// <summary>
        /// Destroys up to <see cref="cullsXTick"/> despawned instances (the least recently used first), without going below the given amount
        /// </summary>
        internal void CullPass(int above)
        {
            for (int i = 0; i < cullsXTick && totInstances > above && _despawned.Count > 0; ++i) {
                Transform instance = _despawned[_despawned.Count - 1];
                _despawned.RemoveAt(_despawned.Count - 1);
                Object.Destroy(instance.gameObject);
            }
        }

        internal void DespawnAll()
        {
            for (int i = _spawned.Count - 1; i > -1; --i) Despawn(_spawned[i]);
        }

        /// <summary>
        /// Destroys all the instances of this Pool, spawned or not
        /// </summary>
        internal void Clear()
        {
            foreach (Transform t in _spawned) if (t != null) Object.Destroy(t.gameObject);
            foreach (Transform t in _despawned) if (t != null) Object.Destroy(t.gameObject);
            _spawned.Clear();
            _despawned.Clear();
        }

        /// <summary>
        /// Destroys all the instances of this Pool and the Pool itself
        /// </summary>
        internal void Destroy()
        {
            Clear();
            HOPoolManager.RemovePool(this);
            if (_container != null) Object.Destroy(_container.gameObject);
            poolOperator.RemovePool(this);
        }

        #endregion

        #region Methods

        Transform CreateInstance()
        {
            GameObject go = (GameObject)Object.Instantiate(_prefab);
            go.name = _prefab.name + " " + (++_totCreated);
            return go.transform;
        }

        #endregion
    }
}
#endif
