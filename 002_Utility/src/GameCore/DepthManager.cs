using System;
using System.Collections.Generic;
using Holoville.GameCore.Components;
using Holoville.GameCore.Interfaces;
using UnityEngine;

namespace Holoville.GameCore {

    /// <summary>
    /// Depth controller (z axis) for 2D games.
    /// Controls the placement of objects returned by any raycast made through it in the scene, based on depthPosition.
    /// Must be added to an object and properly set.
    /// </summary>
    public class DepthManager : MonoBehaviour, ISystem {

        internal static readonly List<DepthController> EnabledDepthControllers = new List<DepthController>(20);

        public static Camera guiCamera;

        public void Init()
        {}

        void Update()
        {
            // guiCamera is static and must be assigned elsewhere; until then, clicks are ignored.
            if (!InteractivityManager.interactivityEnabled || guiCamera == null) return;
            if (Input.GetMouseButtonDown(0) && EnabledDepthControllers.Count > 0) {
                // Ray from screen (cursor) towards the world
                Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
                // RaycastAll returns hits in no guaranteed order, hence the sort below. Colliders
                // beyond this distance are never hit.
                RaycastHit[] rHits = Physics.RaycastAll(ray, 100000000);
                if (rHits.Length > 0) {
                    // Sort them by distance so we can get the closest one in return
                    Array.Sort(rHits, (a, b) => a.distance.CompareTo(b.distance));
                    // Get the closest collider hit by our ray
                    Collider foundCollider = rHits[0].collider;
                    // Look in all controllers to see if its colliders are managed by them
                    foreach (DepthController d in EnabledDepthControllers) {
                        // Only the first enabled controller that manages the collider gets focus.
                        if (Array.IndexOf(d.managedColliders, foundCollider) != -1) {
                            // Focus on the collider's depthPosition of the controller that manages it
                            d.FocusOn(foundCollider);
                            break;
                        }
                    }
                }
            }
        }
    }
}
