#if UNITY_5_4_OR_NEWER
using Holoville.HOPoolOperatorV2.Core;

namespace Holoville.HOPoolOperatorV2.CoreEditor
{
    [System.Serializable]
    class UPoolCollectionData : ABSPoolSystemData
    {
        public UnitPoolCollection uPoolCollection;
        public bool sendMessages;
        public bool autoDespawn;
        public float autoDespawnInterval = 10;

        public UPoolCollectionData(PoolOperator poolOperator)
        {
            this.poolOperator = poolOperator;
            this.uPoolCollection = new UnitPoolCollection();
        }
    }
}
#endif
