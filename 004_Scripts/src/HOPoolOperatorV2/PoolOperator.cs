#if UNITY_5_4_OR_NEWER
using System.Collections;
using System.Collections.Generic;
using Holoville.HOPoolOperatorV2.Core;
using Holoville.HOPoolOperatorV2.Core.Extensions;
using Holoville.HOPoolOperatorV2.CoreEditor;
using UnityEngine;

namespace Holoville.HOPoolOperatorV2
{
    [System.Serializable]
    internal class PoolOperator : MonoBehaviour
    {
        #region Constants

        const float _CullCheckCoroutineInterval = 1;

        #endregion

        #region Serialized vars

        //     ++++   POOL DATA   ++++
        [SerializeField] internal bool insp_createEnum = true;
        [SerializeField] internal int insp_uniqueId = -1;
        [SerializeField] string _id = "";
        [SerializeField] internal List<PoolData> insp_poolDatas = new List<PoolData>();
        [SerializeField] internal bool insp_setupRequired;
        [SerializeField] internal Object insp_scene;
        [SerializeField] internal string insp_tempId = "";
        [SerializeField] internal bool insp_renameGO = true;
        [SerializeField] internal int insp_refresher = 0; // Int change triggers inspector refresh, but using int overload in case not used for long and int gets full
        [SerializeField] internal List<UPoolCollectionData> insp_uPoolCollectionDatas;

        // GENERAL
        [SerializeField] internal bool dontDestroyOnLoad;

        // ECO
        [SerializeField] internal GlobalOptionsData insp_globalOptionsData;

        #endregion

        #region Public properties

        /// <summary>
        /// The id of this PoolOperator
        /// </summary>
        public string id {
            get { return _id; }
            internal set { _id = value; }
        }

        #endregion

        #region Private/internal properties

        internal List<Pool> pools => _pools;

        List<Pool> _pools;
        bool _destroySilently;
        Transform _trans;

        internal Transform trans  {
            get {
                if (_trans == null) _trans = transform;
                return _trans;
            }
        }

        #endregion

        #region Unity methods

        // AWAKE ==============================================

        void Awake()
        {
            // Check if a PoolOperator with the same id is already present
            if (HOPoolManager.PoolOperatorExists(this)) {
                // One is already present. Silently destroy this one
                _destroySilently = true;
                Destroy(gameObject);
            } else {
                if (Application.isEditor && !PMDebug.initialized && insp_globalOptionsData != null) {
                    // Set debug options from settings
                    PMDebug.debugMode = insp_globalOptionsData.debugMode;
                    PMDebug.showDebugControls = insp_globalOptionsData.showDebugControls;
                }
                // Initialize pools
                _pools = GetAllValidPools();
                int totalPools = _pools.Count;
                for (int i = 0; i < totalPools; i++) {
                    Pool pool = _pools[i];
                    pool.id = _id + "." + pool.id;
                    pool.Startup();
                }
                // Clear PoolData list and UPool list to avoid unnecessary serialization
                insp_poolDatas = null;
                insp_uPoolCollectionDatas = null;
                insp_scene = null;
                // Start MonoBehaviour
                if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
                StartCoroutine(CullCheckCoroutine());
                if (Application.isEditor) StartCoroutine(InspectorRefreshCoroutine());
            }
        }

        IEnumerator InspectorRefreshCoroutine()
        {
            while (true) {
                // Change refresher to be sure Inspector is refreshed if necessary
                insp_refresher += insp_refresher <= 0 ? 1 : -1;
                yield return new WaitForSeconds(.2f);
            }
        }

        // ON DESTROY ==============================================

        void OnDestroy()
        {
            if (_destroySilently) return;

            StopAllCoroutines();
            HOPoolManager.RemovePoolOperator(this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Despawns all the instances of all this PoolOperator's Pools
        /// </summary>
        public void DespawnAll()
        {
            for (int i = 0, len = _pools.Count; i < len; ++i) _pools[i].DespawnAll();
        }

        /// <summary>
        /// Clears all scene instances and preloaded instances of all this PoolOperator's Pools,
        /// even child pool instances.
        /// Use Application.UnloadUnusedAssets() afterwards, if needed, to unload unused internal Unity assets.
        /// </summary>
        public void ClearAll()
        {
            for (int i = 0, len = _pools.Count; i < len; ++i) _pools[i].Clear();
        }

        /// <summary>
        /// Destroys (without spawning them) all instances generated by any of the Pools inside this PoolOperator.
        /// Instances might also contain SinglePool(s)
        /// </summary>
        public void DestroyAll()
        {
            for (int i = _pools.Count - 1; i > -1; --i) _pools[i].Destroy();
        }

        #endregion

        #region Internal methods

        internal void RemovePool(Pool pool)
        {
            _pools.RemoveAt(_pools.IndexOf(pool));
        }

        /// <summary>
        /// Returns all the Pools of this PoolOperator, including the children of UPool collections
        /// (only enabled ones if ignoreDisabledPools is TRUE)
        /// </summary>
        internal List<Pool> GetAllPools(bool ignoreDisabledPools = false)
        {
            List<Pool> allPools = new List<Pool>();

            // Find all normal Pools
            int totPools = insp_poolDatas.Count;
            for (int i = 0; i < totPools; ++i) {
                PoolData poolData = insp_poolDatas[i];
                if (!ignoreDisabledPools || poolData.enabled) allPools.Add(poolData.pool);
            }

            // Find all UPools
            if (insp_uPoolCollectionDatas == null) return allPools;
            totPools = insp_uPoolCollectionDatas.Count;
            for (int i = 0; i < totPools; ++i) {
                UPoolCollectionData uPoolColData = insp_uPoolCollectionDatas[i];
                if (ignoreDisabledPools && !uPoolColData.enabled) continue;
                int totChildPools = uPoolColData.uPoolCollection.insp_pools.Count;
                for (int c = 0; c < totChildPools; ++c) {
                    allPools.Add(uPoolColData.uPoolCollection.insp_pools[c]);
                }
            }

            return allPools;
        }

        /// <summary>
        /// Returns all enabled Pools that have a valid non-duplicate id setup and a prefab assigned
        /// </summary>
        internal List<Pool> GetAllValidPools()
        {
            List<Pool> validPools = new List<Pool>();

            // Get all enabled Pools
            List<Pool> allPools = GetAllPools(true);
            // Find all duplicates
            List<Pool> allPoolsWithDuplicateId = GetAllPoolsWithDuplicateId(allPools);
            // Cycle through all Pools of this PoolOperator and generate Pools with the given datas
            int totPools = allPools.Count;
            for (int i = 0; i < totPools; ++i) {
                Pool curPool = allPools[i];
                // Check if this Pool has a valid id and prefab and it's not a duplicate
                if (curPool.id == "" || curPool._prefab == null || allPoolsWithDuplicateId.IndexOf(curPool) != -1) {
                    continue;
                }
                validPools.Add(curPool);
            }

            return validPools;
        }

        internal List<Pool> GetAllPoolsWithDuplicateId(List<Pool> enabledPools = null)
        {
            List<Pool> duplicatePools = new List<Pool>();

            if (enabledPools == null) enabledPools = GetAllPools(true);
            int totEnabledPools = enabledPools.Count;
            for (int i = 0; i < totEnabledPools; ++i) {
                Pool curPool = enabledPools[i];
                if (curPool.id == "") continue; // Avoid empty ids
                for (int c = i + 1; c < totEnabledPools; ++c) {
                    Pool compatiblePool = enabledPools[c];
                    if (curPool.id == compatiblePool.id) {
                        duplicatePools.Add(curPool);
                        duplicatePools.Add(compatiblePool);
                        enabledPools.RemoveAt(c);
                        totEnabledPools -= 1;
                        --c;
                    }
                }
            }
            return duplicatePools;
        }

        #endregion

        #region Class methods

        IEnumerator CullCheckCoroutine()
        {
            while (true) {
                int tot = _pools.Count;
                for (int i = 0; i < tot; ++i) _pools[i].CullCheck();
                yield return new WaitForSeconds(_CullCheckCoroutineInterval);
            }
        }

        #endregion
    }
}
#endif
