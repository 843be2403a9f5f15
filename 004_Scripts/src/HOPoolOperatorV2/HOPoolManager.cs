#if UNITY_5_4_OR_NEWER
using System.Collections.Generic;
using Holoville.HOPoolOperatorV2.Core;
using UnityEngine;

namespace Holoville.HOPoolOperatorV2
{
    /// <summary>
    /// Keeps the PoolOperators and their Pools, and spawns and despawns their instances
    /// </summary>
    public static class HOPoolManager
    {
        #region Private vars

        static readonly List<PoolOperator> _PoolOperators = new List<PoolOperator>();
        static readonly Dictionary<string, Pool> _Pools = new Dictionary<string, Pool>();

        #endregion

        #region Public methods

        /// <summary>
        /// Spawns an instance from the Pool with the given full id ("PoolOperatorId.PoolId"), parented to its Pool's container
        /// </summary>
        public static Transform Spawn(string fullId, Vector3 position)
        {
            return Spawn(fullId, position, Quaternion.identity, null);
        }

        /// <summary>
        /// Spawns an instance from the Pool with the given full id ("PoolOperatorId.PoolId"), parented to its Pool's container
        /// </summary>
        public static Transform Spawn(string fullId, Vector3 position, Quaternion rotation)
        {
            return Spawn(fullId, position, rotation, null);
        }

        /// <summary>
        /// Spawns an instance from the Pool with the given full id ("PoolOperatorId.PoolId").
        /// </summary>
        /// <param name="parent">Parent of the instance (if NULL its Pool's container)</param>
        /// <returns>The instance, or NULL if no Pool has the given id</returns>
        public static Transform Spawn(string fullId, Vector3 position, Quaternion rotation, Transform parent)
        {
            Pool pool;
            if (!_Pools.TryGetValue(fullId, out pool)) {
                PMDebug.LogWarning("Spawn :: no Pool with id \"" + fullId + "\" exists");
                return null;
            }
            return pool.Spawn(position, rotation, parent);
        }

        /// <summary>
        /// Despawns the given instance, or destroys it if it doesn't belong to a Pool
        /// </summary>
        /// <returns>TRUE if the instance was despawned, FALSE if it had to be destroyed</returns>
        public static bool Despawn(Transform instance)
        {
            Pool pool = FindPool(instance);
            if (pool == null) {
                Object.Destroy(instance.gameObject);
                return false;
            }
            pool.Despawn(instance);
            return true;
        }

        /// <summary>
        /// Removes the given instance from the Pool it belongs to, if any
        /// </summary>
        /// <returns>TRUE if the instance belonged to a Pool</returns>
        public static bool ReleaseFromPool(Transform instance)
        {
            Pool pool = FindPool(instance);
            if (pool == null) return false;
            pool.Release(instance);
            return true;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns TRUE if a PoolOperator with the same id as the given one exists already,
        /// otherwise registers the given one and returns FALSE
        /// </summary>
        internal static bool PoolOperatorExists(PoolOperator poolOperator)
        {
            foreach (PoolOperator op in _PoolOperators) {
                if (op != null && op != poolOperator && op.id == poolOperator.id) return true;
            }
            if (!_PoolOperators.Contains(poolOperator)) _PoolOperators.Add(poolOperator);
            return false;
        }

        internal static void RemovePoolOperator(PoolOperator poolOperator)
        {
            _PoolOperators.Remove(poolOperator);
            if (poolOperator.pools == null) return;
            foreach (Pool pool in poolOperator.pools) RemovePool(pool);
        }

        internal static void AddPool(Pool pool)
        {
            _Pools[pool.id] = pool;
        }

        internal static void RemovePool(Pool pool)
        {
            Pool registered;
            if (_Pools.TryGetValue(pool.id, out registered) && registered == pool) _Pools.Remove(pool.id);
        }

        #endregion

        #region Methods

        static Pool FindPool(Transform instance)
        {
            foreach (Pool pool in _Pools.Values) {
                if (pool.Contains(instance)) return pool;
            }
            return null;
        }

        #endregion
    }
}
#endif
