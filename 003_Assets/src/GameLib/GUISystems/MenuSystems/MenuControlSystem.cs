/*
 * Feeds menu input from InputManager into HOMenuControlSystem. Start configures it with the focus
 * highlight sprite and listens for game events, Update forwards at most one navigation action per
 * frame while it is active, and a level load deactivates every menu.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems
{
    /// <summary>
    /// Manages navigation in all menus through the game.
    /// </summary>
    public class MenuControlSystem : MonoBehaviour, ISystem
    {
        [SerializeField] private GameObject _focusEvidenceGO;

        #region Methods

        /// <summary>
        /// Left empty: this system does its setup in Start.
        /// </summary>
        public void Init() {}

        /// <summary>
        /// Called after Awake events on all components.
        /// </summary>
        private void Start()
        {
            HOMenuControlSystem.Setup(_focusEvidenceGO.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite, true, 2f, false, true);
            Game.GameEvent += GameEventHandler;
        }

        /// <summary>
        /// Called at every Update frame.
        /// </summary>
        private void Update()
        {
            if (HOMenuControlSystem.active == false) return;
            // The checks are exclusive and run in priority order, so if Enter and a direction both
            // register in the same frame, only Enter is applied.
            if (InputManager.IsEnter()) HOMenuControlSystem.Enter();
            else if (InputManager.IsMenuNavDown()) HOMenuControlSystem.Down();
            else if (InputManager.IsMenuNavUp()) HOMenuControlSystem.Up();
            else if (InputManager.IsMenuNavLeft()) HOMenuControlSystem.Left();
            else if (InputManager.IsMenuNavRight()) HOMenuControlSystem.Right();
        }

        private void GameEventHandler(GameEventArgs e)
        {
            switch (e.type) {
            case GameEventArgs.EType.LevelWasLoaded:
                HOMenuControlSystem.DeactivateAll();
                break;
            }
        }

        #endregion
    }
}
