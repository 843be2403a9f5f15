/*
 * Finds the scene's gameplay and background cameras once in Init and exposes them statically.
 * Every late update it moves the background camera over the player ship on x and z, and the camera
 * keeps its own height.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.GameplaySystems.Components;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems
{
    /// <summary>
    /// Publishes the gameplay and background cameras of the scene,
    /// and keeps the background camera above the player ship.
    /// </summary>
    public class CamerasSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
    {
        public static GameplayCamera gameplayCam { get; private set; }
        public static BackgroundCamera backgroundCam { get; private set; }

        #region ISystem

        public void Init()
        {
            gameplayCam = FindObjectOfType(typeof(GameplayCamera)) as GameplayCamera;
            backgroundCam = FindObjectOfType(typeof(BackgroundCamera)) as BackgroundCamera;
        }

        #endregion

        #region Unity Methods

        void LateUpdate()
        {
            // Skipped until the gameplay system has a player ship; Init leaves backgroundCam null
            // when the scene has no BackgroundCamera.
            if (GameplaySystem.playerShip == null || backgroundCam == null) return;

            Vector3 shipPos = GameplaySystem.playerShip.trans.position;
            Vector3 pos = backgroundCam.trans.position;
            pos.x = shipPos.x;
            pos.z = shipPos.z;
            backgroundCam.trans.position = pos;
        }

        public override void Destroy()
        {
            if (destroyed) return;

            // Clears the static references so nothing reads cameras from a scene whose systems
            // were destroyed.
            gameplayCam = null;
            backgroundCam = null;
            base.Destroy();
        }

        #endregion
    }
}
