/*
 * Sets up the intro scene. On Awake it makes the serialized camera the GUI camera for both the 2D
 * toolkit and the depth manager. It then shows exactly one of two content roots and destroys the
 * other, depending on a site-lock check against the configured allowed sources and URLs.
 */
using Holoville.GameCore;
using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.Brains
{
    public class IntroBrain : ABSTemporalBrain
    {
        [SerializeField]
        private Camera _guiCamera;
        [SerializeField]
        private GameObject _defaultContent;
        [SerializeField]
        private GameObject _pirateVersionContent;

        #region Unity and Init Methods

        protected override void Awake()
        {
            base.Awake();
            // Assigned before Startup runs, so the camera is already set when either content root
            // is activated.
            HOtk2dGUIManager.defaultGuiCamera = DepthManager.guiCamera = _guiCamera;
            Startup();
        }

        #endregion

        public override void Destroy()
        {
            // Returns early on a repeated call, so the base teardown runs only once.
            if (destroyed) return;
            
            base.Destroy();
        }

        #region Startup
        
        void Startup()
        {
            // The check runs only when applySiteLock is on; with it off, the default content is
            // always shown.
            if (Vars.options.applySiteLock && AntiPiracyManager.IsPiratedWebPlayer(Vars.options.allowedSrcVals, Vars.options.allowedAbsoluteUrls)) {
                Destroy(_defaultContent.gameObject);
                _pirateVersionContent.SetActive(true);
            } else {
                Destroy(_pirateVersionContent.gameObject);
                _defaultContent.SetActive(true);
            }
        }

        #endregion
    }
}
