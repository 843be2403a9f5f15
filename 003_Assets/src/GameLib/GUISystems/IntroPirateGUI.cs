/*
 * Drives the continue button on the pirate-version intro content. On Start it finds a button among
 * its children and listens for its presses. When that button is released, it opens the first
 * allowed absolute URL, through a system process on executable builds and through Unity's URL
 * opener on other platforms. Destroy unsubscribes the handler.
 */
using Holoville.GameCore;
using Holoville.GameCore.Enums;
using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems
{
    public class IntroPirateGUI : ABSDestroyableMonoBehaviour
    {
        private HOtk2dButton _btContinue;

        #region Unity and Init Methods

        private void Start()
        {
            // Takes the first button found under this object, so the continue button is expected
            // to be in this hierarchy.
            _btContinue = GetComponentInChildren<HOtk2dButton>();
            _btContinue.Press += ButtonEventHandler;
        }

        #endregion

        #region Destroy Methods
        
        public override void Destroy()
        {
            if (destroyed) return;

            _btContinue.Press -= ButtonEventHandler;

            base.Destroy();
        }

        #endregion

        #region Callbacks
        
        // Buttons
        private void ButtonEventHandler(HOtk2dButtonEvent e)
        {
            switch (e.type)
            {
                case HOtk2dButtonEventType.Release:
                    if (e.target == _btContinue) {
                        // Both branches read element 0, so allowedAbsoluteUrls needs at least one
                        // entry here.
                        if (GameInfo.genericPlatformType == GenericPlatformType.Executable)
                            System.Diagnostics.Process.Start(Vars.options.allowedAbsoluteUrls[0]);
                        else
                            Application.OpenURL(Vars.options.allowedAbsoluteUrls[0]);
                    }
                    break;
            }
        }
        
        #endregion
    }
}
