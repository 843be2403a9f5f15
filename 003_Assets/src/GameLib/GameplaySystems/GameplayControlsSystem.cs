/*
 * Polls InputManager every frame and turns the results into player ship actions and music track
 * changes. Init subscribes to ship events, and Destroy unsubscribes them and stops coroutines.
 */
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.SoundSystems;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems
{
    public class GameplayControlsSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
    {
        #region ISystem Methods

        public void Init()
        {
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        private void Update()
        {
            // No input is read at all while interactivity is off, in tutorial mode, outside the
            // Running state or while the ship is not in its Normal state; this also blocks the
            // song keys.
            if (!InteractivityManager.interactivityEnabled
                || GameplaySystem.isTutorialMode
                || GameplaySystem.gameplayState != GameplayState.Running
                || GameplaySystem.playerShip.state != PlayerShipState.Normal) return;

            // Counter-clockwise wins when both turn inputs fire in the same frame.
            if (InputManager.IsTurnCCW()) GameplaySystem.playerShip.Turn(false);
            else if (InputManager.IsTurnCW()) GameplaySystem.playerShip.Turn(true);
            // A jump press made while already jumping is dropped.
            if (InputManager.IsJump() && !GameplaySystem.playerShip.isJumping) GameplaySystem.playerShip.Jump();
            if (InputManager.IsEvade()) GameplaySystem.playerShip.Evade();
            // Freak difficulty ignores the boost input entirely.
            if (Vars.options.gameDifficulty != GameDifficulty.Freak)
            {
                if (InputManager.toggleBoost)
                {
                    // In toggle mode each press flips boosting on or off; otherwise boost holds
                    // from press until release.
                    if (InputManager.IsBoost()) GameplaySystem.playerShip.Boost(!GameplaySystem.playerShip.isBoosting);
                }
                else
                {
                    if (InputManager.IsBoost()) GameplaySystem.playerShip.Boost(true);
                    else if (InputManager.IsBoostUp()) GameplaySystem.playerShip.Boost(false);
                }
            }

            if (InputManager.IsNextSong()) SoundSystem.NextRandomSong();
            else if (InputManager.IsPrevSong()) SoundSystem.PrevSong();
        }

        #endregion

        #region ABSDestroyableMonoBehaviour Methods

        public override void Destroy()
        {
            if (destroyed) return;

            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            StopAllCoroutines();

            base.Destroy();
        }

        #endregion

        #region Event Handlers

        private void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
        }

        #endregion
    }
}
