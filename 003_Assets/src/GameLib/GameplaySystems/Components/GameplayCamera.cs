using System;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.IShared;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    using HOTween = Holoville.HOTween.HOTween;

    /// <summary>
    /// Guarantees the Camera that the cam getter reads.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class GameplayCamera : ABSDestroyableMonoBehaviour
    {
        #region #### CONSTANTS ####
        
        // Default field of view.
        private const float _DefFOV = 60;
        // Default field of view when on paranoid.
        private const float _DefParanoidFOV = 80;
        // FOV when rotating with the ship.
        private const float _DefRotateWithShipFOV = 70;
        // Default smoothChangeTime value.
        private const float _DefSmoothChangeTime = 1.1f;
        // Target smoothChangeTime multiplier when rotating with the ship.
        private const float _RotateWithShipSmoothChangeTimeMult = 0.7f;

        #endregion

        #region #### VARIABLES ##################################################################

        #region public

        // #### INFO ###########################################################
        public float smoothChangeTime = _DefSmoothChangeTime;

        #endregion

        #region private

        // #### INFO ###########################################################
        private Transform _fooTrans;
        private Camera _fooCam;
        private ICameraBloomFilter _fooBloomFilter;
        private ICameraVignettingFilter _fooVignettingFilter;
        private ICameraFisheyeFilter _fooFisheyeFilter;
        private ICameraGlowFilter _fooGlowFilter;

        // #### GAMEPLAY ###########################################################
        // Global camera lookAt offset. If you want to change its value permanently,
        // you must also change _optimalLookAtOffset.
        [NonSerialized]
        public Vector3 lookAtOffset;
        // Global camera position offset. If you want to change its value permanently,
        // you must also change _optimalPositionOffset.
        [NonSerialized]
        public Vector3 positionOffset;
        // LookAt of the camera
        private readonly Vector3 _defLookAtOffset = new Vector3(0, 0, 2);
        // Velocity used in SmoothDamp. Usually leave it to 0 and let the function handle its value.
        private Vector3 _lookAtOffsetChangeVelocity = Vector3.zero;
        // Velocity used in SmoothDamp. Usually leave it to 0 and let the function handle its value.
        private Vector3 _positionOffsetChangeVelocity = Vector3.zero;
        // If TRUE, gameplay camera is rotating with the ship.
        private bool _rotateWithShip;
        // If TRUE, we are also currently entering speedfreak mode
        // and should therefore alter the camera transition for a more cool effect.
        private bool _enteringProDownwardsSpeedfreak;
        // Default position offset.
        private Vector3 _defPositionOffset;

        #region values changing dynamically

        // Optimal (ideal) lookAt offset given forthcoming changes in direction of the ship.
        private Vector3 _optimalLookAtOffset;
        // Optimal (ideal) position offset.
        private Vector3 _optimalPositionOffset;
        // Optimal FOV.
        private float _targetFOV;

        #endregion

        // #### OTHER ##########################################################
        // On quality settings change
        private MonoBehaviour[] _highQualityFilters;
        // Tween used for SpeedFreak mode. Kept here to be able to rewind it.
        private Sequence _speedFreakTween;

        #endregion

        #endregion

        #region #### GETSET #####################################################

        #region private

        /// <summary>
        /// 80 on Paranoid, otherwise 60.
        /// </summary>
        private float _defFOV
        {
            get
            {
                return Vars.options.gameDifficulty == GameDifficulty.Paranoid
                               ? _DefParanoidFOV
                               : _DefFOV;
            }
        }
        private PlayerShip _playerShip
        {
            get {
                return GameplaySystem.playerShip;
            }
        }

        #endregion

        #region public

        public Transform trans
        {
            get
            {
                if (_fooTrans == null) _fooTrans = transform;
                return _fooTrans;
            }
        }
        public Camera cam
        {
            get
            {
                if (_fooCam == null) _fooCam = camera;
                return _fooCam;
            }
        }
        public ICameraBloomFilter bloomFilter
        {
            get
            {
                // Cached only once found. While missing it is looked up again on every access.
                if (_fooBloomFilter == null) _fooBloomFilter = GetComponent(typeof(ICameraBloomFilter)) as ICameraBloomFilter;
                return _fooBloomFilter;
            }
        }
        // Retrieves the first available (and enabled) ICameraVignettingFilter.
        // Can be null.
        public ICameraVignettingFilter vignettingFilter
        {
            get
            {
                if (_fooVignettingFilter == null) {
                    // Stops at the first enabled filter. If none is enabled, the last one found is
                    // kept. Once cached, it is not looked up again.
                    foreach (Component filter in GetComponents(typeof(ICameraVignettingFilter))) {
                        _fooVignettingFilter = filter as ICameraVignettingFilter;
                        if (((MonoBehaviour)filter).enabled) break;
                    }
                }
                return _fooVignettingFilter;
            }
        }
        // Retrieves the first available ICameraFisheyeFilter.
        // Can be null.
        public ICameraFisheyeFilter fisheyeFilter
        {
            get
            {
                if (_fooFisheyeFilter == null) _fooFisheyeFilter = GetComponent(typeof(ICameraFisheyeFilter)) as ICameraFisheyeFilter;
                return _fooFisheyeFilter;
            }
        }
        // Retrieves the first available ICameraGlowFilter.
        // Can be null.
        public ICameraGlowFilter glowFilter
        {
            get
            {
                if (_fooGlowFilter == null) _fooGlowFilter = GetComponent(typeof(ICameraGlowFilter)) as ICameraGlowFilter;
                return _fooGlowFilter;
            }
        }

        #endregion

        #endregion

        #region #### METHODS ###################################################

        #region Unity & System

        private void Awake()
        {
            // Set in Awake so Start can apply it as the first FOV.
            _targetFOV = _defFOV;
        }

        // Use this for initialization
        private void Start()
        {
            // Only the vignetting filter depends on quality. SetQuality skips it when it is null.
            _highQualityFilters = new [] {
                (MonoBehaviour) vignettingFilter
        	};
            SetQuality();
            // Default startup position
            _defPositionOffset = _optimalLookAtOffset = trans.position - _playerShip.trans.position;
            _optimalLookAtOffset = _defLookAtOffset;
            // Shifts the starting pose 5.5 down and 8 along z. The look target is at the ship x
            // and y, 0.5 past the camera z.
            Vector3 pos = trans.position;
            pos.y -= 5.5f;
            pos.z += 8;
            trans.position = pos;
            lookAtOffset = new Vector3(0, 0, pos.z - _playerShip.trans.position.z + 0.5f);
            trans.LookAt(_playerShip.trans.position + lookAtOffset);
            // Misc
            cam.fieldOfView = _targetFOV;
            ((MonoBehaviour)fisheyeFilter).enabled = 
            ((MonoBehaviour)glowFilter).enabled = false;
            // Build standard speedfreak tween
            _speedFreakTween = new Sequence(new SequenceParms()
                .IntId(TweenId.GameplayCamera)
                .AutoKill(false)
                .OnRewinded(delegate() {
                    ((MonoBehaviour)fisheyeFilter).enabled = 
                    ((MonoBehaviour)glowFilter).enabled = false;
                })
            );
            // Start requires both fisheye and glow filters, since it casts and disables them. The
            // sequence runs from strength 0 and black tint over 0.25 s. It is not auto-killed, so
            // it can play forward and back. Rewinding to the start disables both filters again.
            _speedFreakTween.Append(HOTween.From(fisheyeFilter, 0.25f, new TweenParms()
                .Prop("strength", 0)
                .Ease(EaseType.Linear)
            ));
            _speedFreakTween.Insert(0, HOTween.From(glowFilter, 0.25f, new TweenParms()
                .Prop("tint", Color.black)
                .Ease(EaseType.Linear)
            ));
            // Event listeners
            GameOptions.GameOptionsEvent += GameOptionsEventHandler;
            GameplaySystem.GameplayEvent += GameplayEventHandler;
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        // LateUpdate is called every frame, if the Behaviour is enabled, after any other update.
        // Use LateUpdate() instead of Update() if you need to ensure your logic is processed after all other
        // update functions have been called. This is useful for any code that wants to query the state of an
        // object after it's been manipulated by the normal game logic. (http://unity3d.com/support/documentation/ScriptReference/MonoBehaviour.LateUpdate.html)
        private void LateUpdate()
        {
            // #### DISABLE IF NOT RUNNING
            if (GameplaySystem.gameplayState != GameplayState.Running) return;
            // ####

            // Position Offset. Can't use parenting because of smoothChangeTime (not usable with lerp either,
            // which develops the same results, although smoothChangeTime with
            // parenting would have made shaking by modifying the local coordinates of the cam
            // quite easy, much easier than doing it globally as I am doing now).
            if (_playerShip.state == PlayerShipState.Normal)
                trans.position = _playerShip.trans.position + positionOffset;
            // LookAt
            trans.LookAt(_playerShip.trans.position + lookAtOffset, _rotateWithShip ? Vector3.up : Vector3.forward);
            // Looks 1 block ahead when rotating with the ship, 5 otherwise.
            Direction dir = GetPreemptiveDirection(_rotateWithShip ? 1 : 5);
            _optimalPositionOffset = GetOptimalPositionOffset(dir);
            _optimalLookAtOffset = GetOptimalLookAtOffset(dir);
            // Set by the BlockChange handler and consumed in this frame only. Offsets jump
            // straight to the new pose, and smoothChangeTime restarts from 35% over 0.7 s, so the
            // next SmoothDamp frames catch up fast. For example, 0.77 restarts at about 0.27.
            if (_enteringProDownwardsSpeedfreak) {
                // Special Pro to downwards speedfreak change
                Vector3 posOffset = _optimalPositionOffset;
                posOffset.z += 13.5f;
                posOffset.y += 10.5f;
                positionOffset = posOffset;
                lookAtOffset = _optimalLookAtOffset - new Vector3(0, 35, 0);
                // The tween length reuses _RotateWithShipSmoothChangeTimeMult (0.7) as seconds.
                HOTween.From(this, _RotateWithShipSmoothChangeTimeMult, new TweenParms()
                    .IntId(TweenId.GameplayCamera)
                    .UpdateType(UpdateType.LateUpdate)
                    .Prop("smoothChangeTime", smoothChangeTime * 0.35f)
                    .Ease(EaseType.EaseOutQuad)
                );
            } else {
                float currSmoothChangeTime = EvaluateSmoothChangeTime();
                // Position Offset. Can't use parenting because of smoothChangeTime (not usable with lerp either,
                // which develops the same results, although smoothChangeTime with
                // parenting would have made shaking by modifying the local coordinates of the cam
                // quite easy, much easier than doing it globally as I am doing now).
                positionOffset = Vector3.SmoothDamp(
                    positionOffset, _optimalPositionOffset, ref _positionOffsetChangeVelocity, currSmoothChangeTime
                );
                // LookAt offset
                lookAtOffset = Vector3.SmoothDamp(
                    lookAtOffset, _optimalLookAtOffset, ref _lookAtOffsetChangeVelocity, currSmoothChangeTime
                );
            }
            // Cleared every frame so the jump happens once.
            _enteringProDownwardsSpeedfreak = false;
        }

        public override void Destroy()
        {
            if (destroyed) return;

            GameOptions.GameOptionsEvent -= GameOptionsEventHandler;
            GameplaySystem.GameplayEvent -= GameplayEventHandler;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;

            HOTween.Kill(TweenId.GameplayCamera);

            base.Destroy();
        }

        #endregion

        #region Methods

        // Fly in from above
        private void Startup()
        {
            // The fly-in target is the ship plus the default offset, raised by 6 and moved 3 on z.
            // The look offset goes 5.5 further along z. OnUpdate keeps the camera aimed while it
            // moves.
            Vector3 toPos = _playerShip.trans.position + _defPositionOffset;
            toPos.y += 6;
            toPos.z += 3;
            Vector3 toLookAtOffset = _defLookAtOffset;
            toLookAtOffset.z += 5.5f;
            Sequence seq = new Sequence(new SequenceParms()
                .IntId(TweenId.GameplayCamera)
                .OnComplete(delegate {
                     // The offset is taken against the ship position at the end, so LateUpdate
                     // continues from the final pose.
                     positionOffset = toPos - _playerShip.trans.position;
                     lookAtOffset = toLookAtOffset;
                })
            );
            seq.Insert(0, HOTween.To(
                trans, 0.8f,
                          new TweenParms()
                              .Prop(
                                  "position",
                                  new PlugVector3X(
                                      toPos.x,
                                      EaseType.EaseInOutQuart
                                      )
                              )
                              .Prop(
                                  "position",
                                  new PlugVector3Y(
                                      toPos.y,
                                      EaseType.EaseInSine
                                      )
                              )
                              .Prop(
                                  "position",
                                  new PlugVector3Z(
                                      toPos.z,
                                      EaseType.EaseInSine
                                      )
                              )
                              .Ease(EaseType.EaseInQuad)
                              .OnUpdate(delegate() {
                                  trans.LookAt(_playerShip.trans.position + lookAtOffset);
                              })
                ));
            seq.Insert(0, HOTween.To(
                this, 0.8f,
                new TweenParms()
                    .Prop("lookAtOffset", toLookAtOffset)
                    .Ease(EaseType.EaseInOutQuad)
                ));
            seq.Play();
        }

        /// <summary>
        /// Jumps by amount on x and z, then springs back over 1.6 s. It holds only while the ship
        /// is not Normal, since LateUpdate then stops writing the position.
        /// </summary>
        private void Shake(float amount)
        {
            // Shake camera
            Vector3 pos = trans.position;
            Vector3 shakePos = pos;
            shakePos.x += amount;
            shakePos.z += amount;
            trans.position = shakePos;
            HOTween.To(trans, 1.6f, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("position", pos)
                .Ease(EaseType.EaseOutElastic, 5, 0.2f)
            );
        }
        // Shows an effect when the ship is ensnared
        private void ShipEnsnareEffect()
        {
            // Slides 6 units sideways to the ship direction in 1 s, then returns to the start x
            // and z at height 4.5 in 0.35 s.
            Vector3 pos = trans.position;
            switch (_playerShip.direction)
            {
                case Direction.Forward: pos.x += 6; break;
                case Direction.Backward: pos.x -= 6; break;
                case Direction.Right: pos.z -= 6; break;
                case Direction.Left: pos.z += 6; break;
            }
            Vector3 oriPos = trans.position;
            oriPos.y = 4.5f;
            Sequence seq = new Sequence(new SequenceParms().IntId(TweenId.GameplayCamera));
            seq.Append(HOTween.To(trans, 1, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("position", pos)
                .Ease(EaseType.EaseOutQuad)
            ));
            seq.Append(HOTween.To(trans, 0.35f, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("position", oriPos)
                .Ease(EaseType.EaseInQuad)
            ));
            seq.Play();
        }
        // Shows an effect when the ship destroyed
        private void ShipDeathEffect()
        {
            HOTween.Kill(trans);     // Kill previously active tweens on the camera (for example the startup one)
            // 1.5 for MissedSmasheable deaths, 0.5 otherwise.
            Shake(_playerShip.deathReason == PlayerShipDeathReason.MissedSmasheable ? 1.5f : 0.5f);
            // Vignetting effect
            if (Vars.options.graphicsQuality != GraphicsQuality.High || vignettingFilter == null) return;   // Can be used only in high quality, with a vignetting filter
            ((MonoBehaviour)vignettingFilter).enabled = true;
            // Aberration jumps to 60 and falls to 0 in 0.75 s, while vignetting springs toward
            // double its value.
            vignettingFilter.aberration = 60;
            Sequence seq = new Sequence(new SequenceParms().IntId(TweenId.GameplayCamera));
            seq.Append(HOTween.To(vignettingFilter, 0.75f, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("aberration", 0)
                .Ease(EaseType.EaseInQuad)
            ));
            seq.Insert(0, HOTween.To(vignettingFilter, 1.6f, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("vignetting", vignettingFilter.vignetting * 2)
                .Ease(EaseType.EaseOutElastic, 15, 0.25f)
            ));
            seq.Play();
        }

        /// <summary>
        /// Entering SpeedFreak plays forward. Only leaving SpeedFreak plays backward, and playback
        /// continues from the current point.
        /// </summary>
        private void StartSpeedFreakMode(bool doStart)
        {
            if (doStart) _speedFreakTween.PlayForward();
            else _speedFreakTween.PlayBackwards();
        }

        // Sets the quality depending on the graphic quality options.
        private void SetQuality()
        {
            // Null entries, such as a missing vignetting filter, are skipped.
            foreach (MonoBehaviour t in _highQualityFilters) if (t != null) t.enabled = Vars.options.graphicsQuality == GraphicsQuality.High;
        }

        private void SetFOV(float newFov)
        {
            // Stops a repeated BlockChange from restarting the same 1.4 s FOV tween.
            if (Mathf.Approximately(_targetFOV, newFov)) return;

            _targetFOV = newFov;
            HOTween.To(cam, 1.4f, new TweenParms()
                .IntId(TweenId.GameplayCamera)
                .Prop("fieldOfView", newFov)
                .Ease(EaseType.EaseInOutSine)
            );
        }

        // Evaluates the smoothChangeTime value to apply depending on current situation.
        private float EvaluateSmoothChangeTime()
        {
            // If ship has not been instantiated yet, quit immediately,
            // since currentBlock will be null.
            if (_playerShip.currentBlock == null) return smoothChangeTime;

            // Training, Hard and Freak always use smoothChangeTime, and Pro and Insane fall
            // through to default. Outside None and SpeedFreak, on a Forward or Backward block, the
            // loop walks up to 4 prevBlockData links. At the first block facing another way, it
            // checks up to 2 links further for a third direction. If one is found, the time is
            // halved: 0.77 becomes 0.385.
            switch (Vars.options.gameDifficulty)
            {
                case GameDifficulty.Training:
                case GameDifficulty.Hard:
                case GameDifficulty.Freak: return smoothChangeTime;
                case GameDifficulty.Pro:
                case GameDifficulty.Insane:
             
                default: switch (GameplaySystem.runningState)
                    {
                        case RunningState.None:
                        case RunningState.SpeedFreak: return smoothChangeTime;
                        default: switch (_playerShip.currentBlock.data.direction)
                            {
                                case Direction.Left:
                                case Direction.Right: return smoothChangeTime;
                                default:
                                    Direction dir = _playerShip.currentBlock.data.direction;
                                    // Check if there is a curve coming (in any case)
                                    int level = 4;   // Levels of nexthood
                                    for (BlockData block = _playerShip.currentBlock.data.prevBlockData;
                                         block != null && level > 0; block = block.prevBlockData) {
                                        level--;
                                        // If turn within the next 4 main blocks, use half smoothChangeTime
                                        if (block.direction != dir && block.prevBlockData != null) {
                                            int innerLevel = 2;  // Levels of nexthood
                                            for (BlockData innerBlock = block.prevBlockData;
                                                 innerBlock != null && innerLevel > 0; innerBlock = innerBlock.prevBlockData) {
                                                innerLevel--;
                                                if (innerBlock.direction != dir &&
                                                    innerBlock.direction != block.direction)
                                                    return smoothChangeTime * 0.5f;
                                            }
                                            // Only the first differing block is examined.
                                            break;
                                        }
                                    }
                                    break;
                            }
                            return smoothChangeTime;
                    }
            }
        }

        // Evaluates the direction of the upcoming section.
        // Takes into account possible junctions.
        private Direction GetPreemptiveDirection(int howFar)
        {
            // Follows nextBlockDatas[0] up to howFar times. With howFar 5 it returns the direction
            // of the block 5 ahead.
            if (_playerShip.currentBlock == null) return _playerShip.direction;

            BlockData result = _playerShip.currentBlock.data;
            int level = howFar;   // Levels of nexthood
            while (level > 0)
            {
                level--;
                // At a junction the path is unknown, so that block's direction is used. Every
                // other visited block needs at least one next block.
                if (result.nextBlockDatas.Count > 1)
                {
                    // Ramification
                    return result.direction;
                }
                result = result.nextBlockDatas[0];
            }
            return result.direction;
        }

        // Returns the optimal lookAt offset for the given direction.
        private Vector3 GetOptimalLookAtOffset(Direction direction)
        {
            // Outside Normal state the offset is zero, so the camera aims straight at the ship.
            switch (_playerShip.state) {
                case PlayerShipState.Normal: 
                    // Rotating with the ship looks 3 units along the direction.
                    if (_rotateWithShip) {
                        switch (direction) {
                            case Direction.Forward: return new Vector3(0, 0, 3);
                            case Direction.Backward: return new Vector3(0, 0, -3);
                            case Direction.Left: return new Vector3(-3, 0, 0);
                            default: return new Vector3(3, 0, 0);
                        }
                    }
                    // Otherwise it looks 2 units ahead, except Backward, which uses 3.
                    switch (direction) {
                        case Direction.Forward: return new Vector3(0, 0, 2);
                        case Direction.Backward: return new Vector3(0, 0, -3);
                        case Direction.Left: return new Vector3(-2, 0, 0);
                        default: return new Vector3(2, 0, 0);
                    }
            }
            return Vector3.zero;
        }

        // Returns the optimal position offset for the given direction.
        private Vector3 GetOptimalPositionOffset(Direction direction)
        {
            // Built from the start offset. When not rotating, Forward keeps its x and z.
            Vector3 pos = _defPositionOffset;
            if (_rotateWithShip) {
                // CornersWithoutProps lifts the camera by 3; other speed freak types lower it by
                // 3.
                pos.y += (GameplaySystem.speedFreakType == SpeedFreakType.CornersWithoutProps ? 3 : -3);
                switch (direction) {
                    case Direction.Forward: pos.z = -1.5f; break;
                    case Direction.Backward: pos = new Vector3(0, pos.y, 1.5f); break;
                    case Direction.Left: pos = new Vector3(1.5f, pos.y, 0); break;
                    case Direction.Right: pos = new Vector3(-1.5f, pos.y, 0); break;
                }
            }
            else {
                pos.y += (GameplaySystem.speedFreakType == SpeedFreakType.CornersWithoutProps ? 6 : 0);
                switch (direction) {
                    case Direction.Backward: pos = new Vector3(0, pos.y, -5); break;
                    case Direction.Left: pos = new Vector3(-2, pos.y, -2); break;
                    case Direction.Right: pos = new Vector3(2, pos.y, -2); break;
                }
            }
            return pos;
        }

        #endregion

        #region Event handlers

        private void GameOptionsEventHandler(GameOptionsEventArgs e)
        {
            switch (e.type) {
                case GameOptionsEventArgs.EType.Change: SetQuality();
                    break;
            }
        }

        private void GameplayEventHandler(GameplayEventArgs e)
        {
            switch (e.type) {
                case GameplayEventArgs.EType.StartupInitiated:
                    Startup();
                    break;
                case GameplayEventArgs.EType.RunningStateChange:
                    // Handles rotation with ship
                    bool wasRotatingWithShip = _rotateWithShip;
                    // Always on for Training, Hard and Insane. On Pro, Paranoid and Freak it is on
                    // only during a StraightWithProps speed freak.
                    _rotateWithShip = (Vars.options.gameDifficulty != GameDifficulty.Pro &&
                                       Vars.options.gameDifficulty != GameDifficulty.Paranoid &&
                                       Vars.options.gameDifficulty != GameDifficulty.Freak) ||
                                      (GameplaySystem.runningState == RunningState.SpeedFreak &&
                                       GameplaySystem.speedFreakType == SpeedFreakType.StraightWithProps);
                    // The FOV changes only on a switch: 70 when rotating, otherwise 60, or 80 on
                    // Paranoid. smoothChangeTime becomes 1.1 * 0.7 = 0.77 when rotating, 1.1
                    // otherwise.
                    if (_rotateWithShip != wasRotatingWithShip) {
                        SetFOV(_rotateWithShip ? _DefRotateWithShipFOV : _defFOV);
                    }
                    // Handles SmoothChangeTime
                    smoothChangeTime = _DefSmoothChangeTime * (_rotateWithShip ? _RotateWithShipSmoothChangeTimeMult : 1);
                    // Handles Enterinc SpeedFreak mode
                    if (GameplaySystem.runningState == RunningState.SpeedFreak) StartSpeedFreakMode(true);
                    else if (GameplaySystem.prevRunningState == RunningState.SpeedFreak) StartSpeedFreakMode(false);
                    break;
            }
        }

        private void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            switch (e.type)
            {
                case PlayerShipEventArgs.EType.StateChange:
                    switch (_playerShip.state)
                    {
                        case PlayerShipState.Exploding: ShipDeathEffect(); break;
                        case PlayerShipState.Ensnaring: ShipEnsnareEffect(); break;
                    }
                    break;
                case PlayerShipEventArgs.EType.BlockChange:
                    if (_rotateWithShip) {
                        if (GameplaySystem.runningState == RunningState.Normal &&
                            (_playerShip.isTurning || (_playerShip.currentBlock != null &&
                                                       _playerShip.currentBlock.data.HasTurnWithinNextBlocks(4, false))))
                        {
                            // Widens to 100 while turning or with a turn within 4 blocks. SetFOV
                            // ignores repeats.
                            SetFOV(100);
                        }
                        else {
                            SetFOV(_DefRotateWithShipFOV);
                        }
                    }
                    switch (Vars.options.gameDifficulty) {
                        case GameDifficulty.Pro:
                        case GameDifficulty.Insane:
                        case GameDifficulty.Freak:
                        case GameDifficulty.Paranoid:
                            // Triggers on entering a StraightWithProps block from another type
                            // while heading Backward. prevBlockData must exist here. The flag is
                            // handled in the next LateUpdate.
                            if (_playerShip.currentBlock != null && _playerShip.currentBlock.data.speedFreakType == SpeedFreakType.StraightWithProps &&
                                _playerShip.currentBlock.data.prevBlockData.speedFreakType != SpeedFreakType.StraightWithProps &&
                                _playerShip.currentBlock.data.direction == Direction.Backward) {
                                _enteringProDownwardsSpeedfreak = true;
                            }
                            break;
                    }
                    break;
            }
        }

        #endregion

        #endregion
    }
}
