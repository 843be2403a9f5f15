#if UNITY_5_4_OR_NEWER
using System.Collections.Generic;

namespace Holoville.HOPoolOperatorV2.Core
{
    /// <summary>
    /// A collection of Pools, set up together
    /// </summary>
    [System.Serializable]
    internal class UnitPoolCollection
    {
        public List<Pool> insp_pools = new List<Pool>();
    }
}
#endif
