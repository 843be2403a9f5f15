#if UNITY_5_4_OR_NEWER
using System.Collections;
using UnityEngine;

namespace Holoville.HOPoolOperatorV2.Core
{
    /// <summary>
    /// Internal script attached to Pool containers
    /// </summary>
    internal class PoolContainer : MonoBehaviour
    {
        #region Public properties

        public Transform trans {
            get {
                if (_trans == null) _trans = transform;
                return _trans;
            }
        }

        internal Pool pool;

        Transform _trans;
        bool _culling;

        public bool culling => _culling;

        #endregion

        #region Private/Internal Methods

        internal void StartCulling(int above, float interval, int cullsXTick)
        {
            StopCulling();
            _culling = true;
            StartCoroutine(CullCoroutine(above, interval, cullsXTick));
        }

        internal void StopCulling()
        {
            if (!_culling) return;

            StopAllCoroutines();
            _culling = false;
        }

        IEnumerator CullCoroutine(int above, float interval, int cullsXTick)
        {
            while (pool.totInstances > above) {
                pool.CullPass(above);
                yield return new WaitForSeconds(interval);
            }
            _culling = false;
        }

        #endregion
    }
}
#endif
