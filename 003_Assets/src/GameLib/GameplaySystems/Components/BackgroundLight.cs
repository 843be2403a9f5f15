/*
 * Empty component that only marks the object it is attached to.
 */
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    public class BackgroundLight : MonoBehaviour
    {
    }
}
