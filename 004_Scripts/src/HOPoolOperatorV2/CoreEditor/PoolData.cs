#if UNITY_5_4_OR_NEWER
namespace Holoville.HOPoolOperatorV2.CoreEditor
{
    [System.Serializable]
    class PoolData : ABSPoolSystemData
    {
        public Pool pool;

        public PoolData(PoolOperator poolOperator)
        {
            this.poolOperator = poolOperator;
            this.pool = new Pool(poolOperator);
        }
    }
}
#endif
