using System;
using System.Collections.Generic;
using Holoville.GameCore.Extensions;
using UnityEngine;

namespace Holoville.GameCore.Components
{
    /// <summary>
    /// Controls the depth (z axis) of a group of overlapping objects, each with its collider.
    /// When <see cref="DepthManager"/> finds that one of them was clicked, it is brought to the front
    /// (<see cref="depthPosition"/>) and the others move behind it, keeping their order.
    /// Registers itself in <see cref="DepthManager"/> while enabled.
    /// </summary>
    public class DepthController : MonoBehaviour
    {
        /// <summary>
        /// Objects whose colliders are in this array are the only ones FocusOn reorders. A collider
        /// not listed here is ignored.
        /// </summary>
        public Collider[] managedColliders = new Collider[0];
        /// <summary>Z position of the focused object</summary>
        public float depthPosition;
        /// <summary>Z distance between each object and the one in front of it</summary>
        public float depthStep = 1;

        void OnEnable()
        {
            // The Contains check keeps this controller from being listed twice in the shared list.
            if (!DepthManager.EnabledDepthControllers.Contains(this)) DepthManager.EnabledDepthControllers.Add(this);
        }

        void OnDisable()
        {
            DepthManager.EnabledDepthControllers.Remove(this);
        }

        /// <summary>
        /// Brings the given collider's object to the front and places the others behind it
        /// </summary>
        public void FocusOn(Collider col)
        {
            if (Array.IndexOf(managedColliders, col) == -1) return;
            List<Collider> others = new List<Collider>(managedColliders);
            others.Remove(col);
            // Sorting by current z, lowest first, before moving anything keeps the others in their
            // order. Example: depthPosition 0, depthStep 1, others at z 5 and 2: the one at 2 goes
            // to 1 and the one at 5 goes to 2.
            others.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            col.transform.SetPositionZ(depthPosition);
            for (int i = 0; i < others.Count; ++i) others[i].transform.SetPositionZ(depthPosition + depthStep * (i + 1));
        }
    }
}
