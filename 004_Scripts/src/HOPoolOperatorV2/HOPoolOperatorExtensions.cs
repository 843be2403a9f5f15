#if UNITY_5_4_OR_NEWER

using UnityEngine;

namespace Holoville.HOPoolOperatorV2
{
    /// <summary>
    /// Extension methods for Unity's Transform class,
    /// useful for Pool instances
    /// </summary>
    public static class HOPoolOperatorExtensions
    {
        /// <summary>
        /// Despawns (or removes if not from a Pool) the instance GameObject
        /// this Transform component is attached to.
        /// </summary>
        /// <param name="instance">The transform component of a Pool generated instance GameObject (if used on a plain Unity Object, it will be destroyed)</param>
        /// <returns>True if the GameObject was a valid Pool instance, false the GameObject had to be destroyed instead of despawned</returns>
        public static bool Despawn(this Transform instance)
        {
            return HOPoolManager.Despawn(instance);
        }

        /// <summary>
        /// If this instance was spawned from a Pool, removes it from the Pool it belonged to.
        /// Otherwise, does nothing.
        /// <para>This method is here for special cases: usually you will want to use <c>Despawn()</c> instead,
        /// which destroys an instance that didn't belong to a Pool.</para>
        /// </summary>
        /// <param name="instance">The transform component of a Pool generated instance GameObject</param>
        public static bool ReleaseFromPool(this Transform instance)
        {
            return HOPoolManager.ReleaseFromPool(instance);
        }
    }
}
#endif
