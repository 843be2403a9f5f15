/*
 * Moves the background camera in response to gameplay. On start it optionally tilts toward the
 * player ship's heading, builds a paused field-of-view tween and subscribes to city and ship
 * events. The start of a city change replays the field-of-view pulse. A ship direction change
 * re-tilts the camera, but only when background rotation is enabled and the difficulty is Pro,
 * Insane or Paranoid. Destroy removes both subscriptions and kills its tweens.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using UnityEngine;
using Holoville.HOTween;

namespace Holoville.GameLib.GameplaySystems.Components
{
    using HOTween = Holoville.HOTween.HOTween;

    public class BackgroundCamera : ABSDestroyableMonoBehaviour
    {

        #region CONSTANTS

        /// <summary>
        /// Multiplier applied to the background rotation
        /// when playing at Paranoid difficulty.
        /// </summary>
        const float _RotateBackgroundParanoidMultiplier = 0.25f;

        #endregion

        Tweener _cityChangeTween;
        /// <summary>
        /// Starts as Backward, so the first OrientToShip call only tweens if the ship is not
        /// already heading Backward.
        /// </summary>
        Direction _lastShipDirection = Direction.Backward;
        Camera _fooCam;
        /// <summary>
        /// Caches the camera component on first access so later reads skip the component lookup.
        /// </summary>
        public Camera cam
        {
            get
            {
                if (_fooCam == null)
                {
                    _fooCam = camera;
                }
                return _fooCam;
            }
        }
        Transform _fooTrans;
        public Transform trans
        {
            get
            {
                if (_fooTrans == null)
                {
                    _fooTrans = transform;
                }
                return _fooTrans;
            }
        }

        #region MonoBehaviour METHODS

        void Start()
        {   // At start block BackgroundCamera orients to ship, if option is enabled.
            if (Vars.options.rotateBackground)
            {
                OrientToShip();
            }

            // Pausing and disabling auto-kill keep this tween alive for repeated Restart calls;
            // the two yoyo loops take the field of view to 40 and back, 6.5 seconds in total.
            _cityChangeTween = HOTween.To(cam, 3.25f, new TweenParms()
                .Prop("fieldOfView", 40)
                .Ease(EaseType.EaseInOutQuad)
                .Loops(2, LoopType.Yoyo)
                .Pause()
                .AutoKill(false)
            );

            CitySystem.CityEvent += CityEventHandler;
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        #endregion

        #region Public Methods

        public override void Destroy()
        {
            if (destroyed) return;

            CitySystem.CityEvent -= CityEventHandler;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            if (_cityChangeTween != null)
            {
                _cityChangeTween.Kill();
                _cityChangeTween = null;
            }
            // Kills any rotation tween that OrientToShip started, since those tweens carry this
            // id.
            HOTween.Kill(TweenId.BackgroundCamera);

            base.Destroy();
        }

        #endregion

        #region Private Methods

        // Rotates towards the PlayerShip direction
        void OrientToShip()
        {
            // If PlayerShip direction changed, lerp
            if (_lastShipDirection != GameplaySystem.playerShip.direction)
            {
                _lastShipDirection = GameplaySystem.playerShip.direction;
                // The tilt is a quarter of maxRotateBackground on Paranoid; for example, a maximum
                // of 20 gives 5 degrees.
                float rotate = Vars.options.gameDifficulty == GameDifficulty.Paranoid ?
                    Vars.options.maxRotateBackground * _RotateBackgroundParanoidMultiplier : Vars.options.maxRotateBackground;
                Vector3 rot = Vector3.zero;
                // Forward and Backward pitch about x with opposite signs, and Left and Right yaw
                // about y; any other direction leaves rot at zero, which returns the camera to its
                // default orientation.
                switch (GameplaySystem.playerShip.direction)
                {
                    case Direction.Forward:
                        rot.x = -rotate;
                        break;
                    case Direction.Backward:
                        rot.x = rotate;
                        break;
                    case Direction.Left:
                        rot.y = rotate;
                        break;
                    case Direction.Right:
                        rot.y = -rotate;
                        break;
                }

                // Duration shrinks as ship speed grows: at speed 20 the rotation takes 0.5
                // seconds.
                HOTween.To(trans, 10f / GameplaySystem.playerShip.speed, new TweenParms()
                    .IntId(TweenId.BackgroundCamera)
                    .Prop("localRotation", rot)
                    .Ease(Vars.options.rotateBackgroundCurve)
                );
            }
        }

        #endregion

        #region Event Handlers

        void CityEventHandler(CityEventArgs e)
        {
            switch (e.type)
            {
                case CityEventArgs.EType.CityChangeStart:
                    // Restart replays the paused tween from its beginning.
                    _cityChangeTween.Restart();
                    break;
            }
        }

        void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            switch (e.type)
            {
                case PlayerShipEventArgs.EType.DirectionChange:
                    // Handle background rotation
                    if (Vars.options.rotateBackground)
                    {
                        // On other difficulties direction changes are ignored, so the camera keeps
                        // the tilt that Start applied.
                        switch (Vars.options.gameDifficulty)
                        {
                            case GameDifficulty.Pro:
                            case GameDifficulty.Insane:
                            case GameDifficulty.Paranoid:
                                OrientToShip();
                                break;
                        }
                    }
                    break;
            }
        }

        #endregion
    }
}
