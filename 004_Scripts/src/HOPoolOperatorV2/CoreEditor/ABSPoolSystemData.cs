#if UNITY_5_4_OR_NEWER
namespace Holoville.HOPoolOperatorV2.CoreEditor
{
    [System.Serializable]
    abstract class ABSPoolSystemData
    {
        public PoolOperator poolOperator;
        public bool foldout = true;
        public bool enabled = true;
    }
}
#endif
