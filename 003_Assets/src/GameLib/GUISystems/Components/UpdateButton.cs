/*
 * Shows a pulsing button only when the online game version reported by ConnectionManager is higher
 * than the local Vars.Version, and opens a popup about it when pressed. Start runs Setup at once
 * if the connection is ready; otherwise it hides the object and waits for the Ready connection
 * event to run Setup. Setup builds the looping alpha tween and hooks the press handler, and
 * Destroy unhooks both events and kills the tween.
 */
using System;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Events;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.GUISystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    [RequireComponent(typeof(HOtk2dButton))]
    public class UpdateButton : ABSDestroyableMonoBehaviour
    {
        #region FIELDS

        HOtk2dButton _bt;
        Tweener _tween;

        #endregion

        #region Interface Methods

        void Start()
        {
            // When the connection is not ready, the object is hidden until a Ready event arrives;
            // a C# event handler still runs while its GameObject is inactive, so Setup can show
            // the button later.
            if (ConnectionManager.isReady) Setup();
            else {
                gameObject.SetActive(false);
                ConnectionManager.ConnectionEvent += ConnectionEventHandler;
            }
        }

        public override void Destroy()
        {
            // The guard turns repeated Destroy calls into no-ops; removing a handler that was
            // never added does nothing, so the unsubscriptions need no checks.
            if (destroyed) return;

            ConnectionManager.ConnectionEvent -= ConnectionEventHandler;
            if (_bt != null) _bt.Press -= ButtonEventHandler;
            if (_tween != null) {
                _tween.Kill();
                _tween = null;
            }
            base.Destroy();
        }

        #endregion

        #region Methods

        void Setup()
        {
            // Not being connected counts as no update, so the button stays hidden offline.
            bool isUpdateAvailable = ConnectionManager.isConnected &&
                                     ConnectionManager.onlineGameData.version.IsHigherVersionThan(Vars.Version);
            gameObject.SetActive(isUpdateAvailable);
            if (isUpdateAvailable) {
                _bt = gameObject.GetComponent<HOtk2dButton>();
                // Fades the sprite's alpha to 0.6 over 0.5 s and back forever (Loops -1, Yoyo),
                // independent of time scale so it keeps pulsing when the time scale is 0;
                // AutoKill(false) keeps the tween alive, which is why Destroy must kill it.
                _tween = Holoville.HOTween.HOTween.To(_bt.sprite, 0.5f,
                                    new TweenParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("color",
                                                                                           _bt.sprite.color.
                                                                                               CloneAndChangeAlpha(0.6f))
                                        .Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo).AutoKill(false));
                _bt.Press += ButtonEventHandler;
            }
        }

        #endregion

        #region EventHandlers

        void ConnectionEventHandler(ConnectionEventArgs e)
        {
            switch (e.type) {
                case ConnectionEventArgs.EType.Ready:
                    Setup();
                    break;
            }
        }

        void ButtonEventHandler(HOtk2dButtonEvent e)
        {
            switch (e.type) {
                case HOtk2dButtonEventType.Press:
                    // The message embeds the online version string.
                    GUISystem.ShowPopupDialog("^2YOWZA !!!^0\nA new version of Goscurry (^3" + ConnectionManager.onlineGameData.version +
                                              "^0) is available for download, if you want it!");
                    break;
            }
        }

        #endregion
    }
}
