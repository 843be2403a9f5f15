/*
 * Moves the player ship along one of four axis-aligned directions each frame. Each frame it also
 * casts downward to find the road block under the ship, and the result triggers falling, ensnaring
 * or distance-based speed increases. Turn, Jump, Evade and Boost start animations, tweens and
 * timed coroutines that set and later clear the turning, jumping, evading and boosting flags,
 * which Update and the avoidance check read back. Speed, state, direction, block and combo changes
 * are reported through one static event shared by every instance. Deaths run through SetState:
 * Falling or Ensnaring, then Exploding, then Destroyed after part of the effect's duration. Start
 * must finish filling the animation name list before Turn, Jump or Evade run, and Destroy undoes
 * Start's event subscriptions and kills the ship's tweens.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    using HOTween = Holoville.HOTween.HOTween;

    /// <summary>
    /// The actual player.
    /// Every display change to the ship is handled within this class or its components.
    /// </summary>
    public class PlayerShip : ABSDestroyableMonoBehaviour
    {
        /* > ANIMATION NOTES
		 * The player ship model must have all these animations added to it at export time:
		 * TurnLeft, TurnRight, Evade_L, Evade_R, Jump, Falling
		 * Their names must be those
		 */

        public const float MaxSpeed = 15;
        /// <summary>
        /// Starting base speed unless the options override it; Start replaces it with 7.5 for the
        /// Psycho ship type.
        /// </summary>
        public const float MinSpeed = 5;
        /// <summary>
        /// Added to the base speed each time a distance threshold is passed; going from 5 to the 15
        /// cap takes 50 such steps.
        /// </summary>
        public const float SpeedIncreaseStep = 0.2f;
        /// <summary>
        /// Floor for the distance gap between speed increases; the gap is multiplied after each
        /// increase and is raised back to 100 if it drops lower.
        /// </summary>
        public const int MinSpeedIncreaseDistanceStep = 100;
        /// <summary>
        /// Divided by speed, so at speed 5 the jump flag stays set for 0.45 seconds.
        /// </summary>
        const float _DefaultJumpDuration = 2.25f;
        const float _DefaultEvadeDuration = 2f; // Duration of the Evade animation
        const float _DefaultTurnDuration = 1.5f; // Duration of a turn
        const float _StickToRoadTime = 1f; // Time it takes for the ship to stick to the road in Normal mode, if it's actually off
        /// <summary>
        /// Boost acceleration and deceleration, in speed units per second, applied in Update while
        /// moving toward the target speed.
        /// </summary>
        const float _BoostXSecond = 1.5f;

        /// <summary>
        /// Length of the downward sphere cast in GetCurrentBlock; starting 2 units above the ship,
        /// it reaches about 2 units below it.
        /// </summary>
        const float _BlockRayLength = 4f;

        /// <summary>
        /// Chooses which effect Explode plays and whose duration times the switch to Destroyed.
        /// </summary>
        enum ExplosionType { Default, Ensnare }

        #region Static Events
        /// <summary>
        /// Static backing delegate, so subscribers receive events from every ship and stay
        /// subscribed until they remove themselves.
        /// </summary>
        static event PlayerShipEventDelegate cb;
        /// <summary>
        /// Called by any instance of PlayerShip when throwing an event
        /// </summary>
        public static event PlayerShipEventDelegate PlayerShipEvent
        {
            add
            {
                cb += value;
            }
            remove
            {
                cb -= value;
            }
        }

        /// <summary>
        /// Any class may raise the event through this; the null check skips the call when nothing
        /// is subscribed.
        /// </summary>
        public static void DispatchPlayerShipEvent(PlayerShipEventArgs e)
        {
            if (cb != null)
                cb(e);
        }
        #endregion

        #region Inspector
        /// <summary>
        /// Destroyed by Explode and Smash so the model vanishes while the explosion effect plays.
        /// </summary>
        [SerializeField] GameObject _shipModelsGO = null;
        /// <summary>
        /// Hidden and shrunk to 0.4 scale in Start, then grown to full scale by the boost tween
        /// while boosting.
        /// </summary>
        [SerializeField] Transform _shipBoostModel = null;
        public Collider shipCollider = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Written only through SetState, which also records prevState and raises StateChange.
        /// </summary>
        public PlayerShipState state { get; private set; }
        public PlayerShipState prevState { get; private set; }
        public PlayerShipDeathReason deathReason { get; private set; }

        /// <summary>
        /// The setter ignores values approximately equal to the current one, so SpeedChange fires
        /// only on a real change.
        /// </summary>
        public float speed {
            get { return _fooSpeed; }
            private set {
                if (Mathf.Approximately(_fooSpeed, value)) return;
                _fooSpeed = value;
                DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.SpeedChange, this));
            }
        }
        /// <summary>
        /// A quarter of the way from the base speed to MaxSpeed: base 5 gives 5 + 10 × 0.25 = 7.5,
        /// and at base 15 the result is 15.
        /// </summary>
        public float currMaxSpeed {
            get { return _normalSpeed + (MaxSpeed - _normalSpeed) * 0.25f; } // Max boost speed
        }

        public bool isTurning { get { return isTurningClockwise || isTurningCounterClockwise; } }

        public Direction direction { get; private set; }
        public Direction prevDirection { get; private set; }
        /// <summary>True if it's currently turning clockwise</summary>
		public bool isTurningClockwise { get; private set; }
        /// <summary>True if it's currently turning counter-clockwise</summary>
		public bool isTurningCounterClockwise { get; private set; }
        /// <summary>True if it's currently jumping</summary>
		public bool isJumping { get; private set; }
        /// <summary>True if it's currently evading</summary>
		public bool isEvading { get; private set; }
        /// <summary>True if it's currently boosting</summary>
		public bool isBoosting { get; private set; }

        /// <summary>
        /// Refreshed every running frame from GetCurrentBlock; null means no road was found under
        /// the ship.
        /// </summary>
        public Block currentBlock { get; private set; }
        /// <summary>
        /// Data of the block most recently left, read by the Paranoid check for unsmashed alt walls
        /// and dividers.
        /// </summary>
        public BlockData prevBlockData { get; private set; }

        /// <summary>
        /// Caches the transform on first access.
        /// </summary>
        public Transform trans {
            get {
                if (_fooTrans == null) _fooTrans = transform;
                return _fooTrans;
            }
        }
        #endregion

        #region Private variables
        /// <summary>
        /// Raises the cast origin so the road is still hit when the ship sits slightly below its
        /// surface.
        /// </summary>
        readonly Vector3 _blockRayOffset = new Vector3(0, 2f, 0); // Offset for block raycasting
        /// <summary>
        /// Filled in Start in the order the Animation component enumerates its clips and indexed by
        /// AnimationId values, so each id must equal the position of its clip in that order.
        /// </summary>
        readonly List<string> _animationNames = new List<string>(6);
        /// <summary>
        /// Base speed without boost; it rises only through IncreaseSpeed or the ship-type override
        /// in Start.
        /// </summary>
        float _normalSpeed = MinSpeed;

        /// <summary>
        /// Distance at which the next speed increase happens, and the current gap between
        /// increases.
        /// </summary>
        int _nextSpeedIncreaseDistance, _nextSpeedIncreaseDistanceStep;
        /// <summary>
        /// Set when a base speed increase is waiting to be applied, so further increases only raise
        /// the base speed and do not schedule again.
        /// </summary>
        bool _waitingToIncreaseSpeed;
        /// <summary>
        /// Kept between evades so evades with no divider to the side alternate left and right.
        /// </summary>
        bool _evadeRight = false;
        /// <summary>
        /// Real time of the last turn, compared in CheckNewTurn to detect combos.
        /// </summary>
        float _lastTurnTime;
        /// <summary>
        /// Signed running total of a combo: +90 per clockwise turn and -90 per counter-clockwise
        /// turn.
        /// </summary>
        int _totComboTurn;
        /// <summary>
        /// Keeps at most one avoidance coroutine running at a time.
        /// </summary>
        bool _isCheckingRuleBreakingAvoidance;
        Vector3 _lastPostRenderPos; // Used to set the correct position when pausing
        /// <summary>
        /// SmoothDamp velocity shared by the x and z corrections, whichever axis the ship is moving
        /// across.
        /// </summary>
        float _stickToVelocity; // Used to stick the player model to the road when not set in Normal mode
        PlayerShipEffects _shipEffects;
        Animation _animation;
        /// <summary>
        /// Created paused with auto-kill off, so it can be played forward and backward on every
        /// boost toggle.
        /// </summary>
        Tweener _boostModelTween;
        Transform _fooTrans;
        float _fooSpeed;
        #endregion

        #region Unity/Foundation
        /// <summary>
        /// Sets the starting state and speed; setting speed here already raises a SpeedChange event
        /// when the value differs from zero.
        /// </summary>
        void Awake()
        {
            state = prevState = PlayerShipState.Normal;
            deathReason = PlayerShipDeathReason.None;
            speed = _normalSpeed = Vars.options.overridePlayerShipSpeed ? Vars.options.debugPlayerShipSpeed : MinSpeed;
            // Threshold and step both start at the configured distance.
            _nextSpeedIncreaseDistance = _nextSpeedIncreaseDistanceStep = Vars.options.increaseSpeedEvery;

            // Instantiate ship effects and set parent
            GameObject effectsGO = (GameObject)Instantiate(Resources.Load(ResourcePath.PlayerShipEffects));
            // Effects are loaded from resources and parented to the ship so they follow it.
            _shipEffects = effectsGO.GetComponent<PlayerShipEffects>();
            _shipEffects.transform.parent = trans;
        }

        /// <summary>
        /// Runs as a coroutine so the ship-type speed is applied one frame later, after the world
        /// has set itself up.
        /// </summary>
        IEnumerator Start()
        {
            _animation = GetComponent<Animation>();
            // Records the clip names in component order for lookup by AnimationId.
            foreach (AnimationState state in _animation)
                _animationNames.Add(state.name);

            if (_shipBoostModel != null)
            {
                _shipBoostModel.gameObject.SetActive(false);
                _shipBoostModel.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                // OnRewinded hides the boost model again once a backward play returns it to 0.4
                // scale.
                _boostModelTween = HOTween.To(_shipBoostModel, 0.3f, new TweenParms()
                    .Prop("localScale", new Vector3(1f, 1f, 1f))
                    .Ease(EaseType.EaseOutQuad)
                    .AutoKill(false)
                    .Pause()
                    .OnRewinded(() => _shipBoostModel.gameObject.SetActive(false))
                );
            }

            // Removed again in Destroy.
            GameplaySystem.GameplayEvent += GameplayEventHandler;
            CitySystem.CityEvent += CityEventHandler;

            // Wait for world to randomize
            yield return 0;

            // Apply boost
            PlayerData playerData = PlayersSystem.currPlayer;
            // Only Psycho changes the speed; other ship types keep the value set in Awake.
            switch (playerData.shipType)
            {
                case PlayerShipType.Psycho:
                    speed = _normalSpeed = 7.5f;
                    break;
            }
        }

        // ===================================================================================
        // PUBLIC METHODS ----------------------------------------------------

        void OnRenderObject()
        {
            // Stores the rendered position so the Pause handler can undo movement applied in the
            // pause frame.
            _lastPostRenderPos = trans.position;
        }

        void Update()
        {
            // Movement and block checks run only while gameplay is Running and the ship is Normal,
            // so falling, ensnaring and exploding ships stop here.
            if (GameplaySystem.gameplayState != GameplayState.Running || state != PlayerShipState.Normal) return;

            // Update speed
            if (GameplaySystem.runningState == RunningState.Normal)
            {
                // Boosting raises speed toward the target and not boosting lowers it toward the
                // target; from 5 to a boost target of 7.5 at 1.5 per second takes about 1.7
                // seconds.
                float toSpeed = EvaluateNormalSpeed();
                if (isBoosting && speed < toSpeed) speed = Mathf.Min(toSpeed, speed + _BoostXSecond * Time.deltaTime);
                else if (!isBoosting && speed > toSpeed) speed = Mathf.Max(toSpeed, speed - _BoostXSecond * Time.deltaTime);
            }

            // Move
            float movement = speed * Time.deltaTime;
            // Caps the per-frame step at 1 unit: speed 15 over a 0.1 s frame would give 1.5.
            if (movement > 1) movement = 1; // NOTE: commenting this out will cause big problems possibly in VR mode
            Vector3 targetPos = trans.position;
            // Only the coordinate on the travel axis is advanced.
            switch (direction)
            {
                case Direction.Forward:
                    targetPos.z += movement;
                    break;
                case Direction.Backward:
                    targetPos.z -= movement;
                    break;
                case Direction.Left:
                    targetPos.x -= movement;
                    break;
                case Direction.Right:
                    targetPos.x += movement;
                    break;
            }
            // Stick to current block (fix for road going outside the clean position because of timescale slowdown)
            if (currentBlock != null && currentBlock.transform != null)
            {
                // The coordinate across the travel axis is eased toward the block's center with a
                // smooth time of 1/speed, for example 0.2 s at speed 5.
                bool movingOnAxisZ = direction == Direction.Forward || direction == Direction.Backward;
                if (movingOnAxisZ)
                {
                    targetPos.x = Mathf.SmoothDamp(
                        targetPos.x, currentBlock.transform.position.x, ref _stickToVelocity, 1 / speed
                    );
                }
                else {
                    targetPos.z = Mathf.SmoothDamp(
                        targetPos.z, currentBlock.transform.position.z, ref _stickToVelocity, 1 / speed
                    );
                }
            }
            trans.position = targetPos;

            // Check if we passed on a new block
            Block newBlock = GetCurrentBlock();
            // Block change handling runs once per change, not every frame.
            if (newBlock != currentBlock)
            {
                // Set currentBlock and others
                if (currentBlock != null) prevBlockData = currentBlock.data;
                currentBlock = newBlock;
                // No road under the ship means it has left the road and starts falling.
                if (currentBlock == null)
                {
                    deathReason = PlayerShipDeathReason.FellOutsideRoad;
                    StartFalling();
                }
                else if (Vars.options.gameDifficulty == GameDifficulty.Paranoid && prevBlockData != null
                    && (prevBlockData.prop == PropType.AltWall || prevBlockData.prop == PropType.AltDivider)
                    && !prevBlockData.propSmashed && !Vars.options.ignoreHazards)
                {
                    // Player missed an alt wall/divider smasheable
                    deathReason = PlayerShipDeathReason.MissedSmasheable;
                    // On Paranoid difficulty, leaving an alt wall or alt divider block without
                    // smashing its prop ensnares the ship.
                    Ensnare();
                }
                else {
                    // New block reached: increase speed if it the time for it
                    int distanceFlown = StatsAndAchievementsSystem.stats.GetCurrDistanceFlown();
                    // At most one increase happens per block change, even if several thresholds
                    // were passed at once.
                    if (distanceFlown >= _nextSpeedIncreaseDistance)
                    {
                        // The gap is scaled each time; with a gap of 200 and a multiplier of 0.5,
                        // the next gap is 100, and the one after, 50, is raised back to 100.
                        _nextSpeedIncreaseDistanceStep = (int)(_nextSpeedIncreaseDistanceStep * Vars.options.increaseSpeedEveryMultiplier);
                        if (_nextSpeedIncreaseDistanceStep < MinSpeedIncreaseDistanceStep)
                            _nextSpeedIncreaseDistanceStep = MinSpeedIncreaseDistanceStep;
                        _nextSpeedIncreaseDistance += _nextSpeedIncreaseDistanceStep;
                        IncreaseSpeed(SpeedIncreaseStep);
                    }
                }
                
                // Send info event
                DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.BlockChange, this));
            }

            // If spice mode && not jumping && player is not on a road block, spice explodes
            if (currentBlock != null && currentBlock.data.blockType == BlockType.Gap && !isJumping && !Vars.options.ignoreHazards) {
                // Checked every frame, not only on block changes, so staying on a gap block after
                // a jump ends still causes a fall.
                deathReason = PlayerShipDeathReason.FellThroughGap;
                StartFalling();
            }
        }

        /// <summary>Turn clockwise if true, counter-clockwise otherwise</summary>
		public void Turn(bool clockwise)
        {
            // Turns get faster with speed: at speed 5 a turn takes 0.3 seconds.
            float duration = _DefaultTurnDuration / speed;
            // Both flags are cleared first so a turn started mid-turn reports only its own
            // direction.
            isTurningClockwise = isTurningCounterClockwise = false;
            if (clockwise) isTurningClockwise = true;
            else isTurningCounterClockwise = true;
            // Animation
            string aName = _animationNames[clockwise ? AnimationId.ShipTurnRight : AnimationId.ShipTurnLeft];
            _animation.Rewind(aName); // Ensures it always starts at the beginning
            // Playback rate scales with speed; speed 5 plays at normal rate.
            _animation[aName].speed = speed * 0.2f;
            // Starts one frame into the clip so the first frame already shows motion.
            _animation[aName].time = Time.deltaTime;
            // Blends in over a quarter of the turn duration.
            _animation.CrossFade(aName, duration * 0.25f);
            // Tween
            Vector3 rotation = SetDirection(direction.RotateBy90(clockwise));
            // The shared tween id lets Destroy kill this tween; on completion both turning flags
            // are cleared.
            Tweener tween = HOTween.To(trans, duration, new TweenParms()
                .IntId(TweenId.PlayerShip)
                .Prop("rotation", rotation)
                .Ease(EaseType.EaseOutQuad)
				.OnComplete(() => isTurningClockwise = isTurningCounterClockwise = false)
            );
            tween.GoTo(Time.deltaTime); // Jumpstart update
            // Other
            CheckNewTurn(clockwise);
            CheckRuleBreakingAvoidance(clockwise);
        }

        /// <summary>Jump over divider, if possible</summary>
		public void Jump()
        {
            // Animation
            _animation.Rewind(_animationNames[AnimationId.ShipJump]);
            // Playback rate scales with speed, as in Turn.
            _animation[_animationNames[AnimationId.ShipJump]].speed = speed * 0.2f;
            // Stops all other clips, so a jump cuts off any turn or evade animation.
            _animation.CrossFade(_animationNames[AnimationId.ShipJump], 0.25f / speed, PlayMode.StopAll);

            // Logic
            isJumping = true;
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.Jump, this));

            // Start interval
            StartCoroutine(JumpIntervalCoroutine());
        }

        public IEnumerator JumpIntervalCoroutine()
        {
            // The waiting time shrinks as speed rises; speed is read once when the wait starts.
            yield return new WaitForSeconds(_DefaultJumpDuration / speed);
            isJumping = false;
        }

        /// <summary>Evade to an adjacent road (if any)</summary>
		public void Evade()
        {
            // Looks for a divider prop within the next two blocks to decide which way to evade.
            Transform target = currentBlock.data.PropWithinNextBlocks(2, PropType.Divider);
            if (target != null)
            {
                // Side is relative to the ship's heading: -1 left, 1 right, 0 centered.
                int side = GetTargetSide(target);
                // With the divider centered or absent: a clockwise turn evades left, a
                // counter-clockwise turn evades right, and otherwise the side alternates from the
                // last evade.
                if (side == 0) _evadeRight = !isTurningClockwise && (isTurningCounterClockwise || !_evadeRight);
                else _evadeRight = side == -1;
            }
            else {
                _evadeRight = !isTurningClockwise && (isTurningCounterClockwise || !_evadeRight);
            }

            // Animation
            string aName = _animationNames[_evadeRight ? AnimationId.ShipEvadeRight : AnimationId.ShipEvadeLeft];
            _animation.Rewind(aName);
            _animation[aName].speed = speed * 0.2f;
            // A longer blend is used when an evade is already in progress.
            if (isEvading) _animation.CrossFade(aName, 0.5f / speed, PlayMode.StopAll);
            else _animation.CrossFade(aName, 0.2f / speed, PlayMode.StopAll);

            // Logic
            isEvading = true;
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.Evade, this));

            // Start interval
            StartCoroutine(EvadeCoroutine());
        }

        public IEnumerator EvadeCoroutine()
        {
            // Clears the evading flag after 2/speed seconds, for example 0.4 s at speed 5.
            yield return new WaitForSeconds(_DefaultEvadeDuration / speed);
            isEvading = false;
        }

        /// <summary>Called by a Prop when the player hits it</summary>
		public void PropHit(Prop prop, bool isSmasheableProp)
        {
            // Smasheable props only raise an event; the ship survives.
            if (isSmasheableProp)
            {
                DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.SmashWall, this));
            }
            else {
                // Only walls and dividers destroy the ship; other prop types are ignored.
                switch (prop.type)
                {
                    case PropType.Wall:
                        deathReason = PlayerShipDeathReason.HitWall;
                        Smash();
                        break;
                    case PropType.Divider:
                        deathReason = PlayerShipDeathReason.HitDivider;
                        Smash();
                        break;
                }
            }
        }

        public void Boost(bool doBoost)
        {
            // Repeated calls with the same value do nothing, so start and stop events fire only on
            // a real change.
            if (isBoosting == doBoost) return;
            isBoosting = doBoost;
            if (_boostModelTween != null)
            {
                if (doBoost) {
                    _shipBoostModel.gameObject.SetActive(true);
                    // Playing backward shrinks the model, and the tween's OnRewinded hides it.
                    _boostModelTween.PlayForward();
                } else {
                    _boostModelTween.PlayBackwards();
                }
            }

            DispatchPlayerShipEvent(new PlayerShipEventArgs(
                doBoost ? PlayerShipEventArgs.EType.BoostStart : PlayerShipEventArgs.EType.BoostStop, this
            ));
        }

        public override void Destroy()
        {
            // Running it again does nothing once destroyed.
            if (destroyed) return;
            GameplaySystem.GameplayEvent -= GameplayEventHandler;
            CitySystem.CityEvent -= CityEventHandler;
            StopAllCoroutines();
            if (_boostModelTween != null) { _boostModelTween.Kill(); _boostModelTween = null; }
            // Kills turn and fall tweens created under the ship's tween id.
            HOTween.Kill(TweenId.PlayerShip);

            base.Destroy();
        }
        #endregion

        // ===================================================================================
        // INTERNAL METHODS ----------------------------------------------------

        void IncreaseSpeed(float addToSpeed)
        {
            // Clamped to MaxSpeed: a base of 14.9 plus 0.2 gives 15, and the next call returns
            // early because 15 is not above 15.
            float newSpeed = Mathf.Min(MaxSpeed, _normalSpeed + addToSpeed);
            if (newSpeed <= _normalSpeed) return; // Already at max speed

            _normalSpeed = newSpeed;

            // If we already scheduled an increase don't do anything, otherwise schedule it
            if (_waitingToIncreaseSpeed) return;

            // Cleared by IncreaseSpeed_Apply once the new speed is in effect.
            _waitingToIncreaseSpeed = true;

            // During Speed Freak, the coroutine waits until it ends; otherwise the increase is
            // applied now if the ship is Normal.
            if (GameplaySystem.runningState == RunningState.SpeedFreak)
                StartCoroutine(IncreaseSpeed_Coroutine());
            else if (state == PlayerShipState.Normal)
                IncreaseSpeed_Apply();
        }
        // Waits until the player is out of Speed Freak mode to increase its speed
        IEnumerator IncreaseSpeed_Coroutine()
        {
            while (GameplaySystem.runningState == RunningState.SpeedFreak) yield return 0;
            // A ship that died during Speed Freak does not get the increase.
            if (state == PlayerShipState.Normal)
                IncreaseSpeed_Apply();
            yield return null;
        }
        // Updates the current speed to the value of _normalSpeed and throws an event
        void IncreaseSpeed_Apply()
        {
            // Allows the next increase to schedule itself.
            _waitingToIncreaseSpeed = false;
            // Goes through EvaluateNormalSpeed, so an active boost keeps its higher target.
            speed = EvaluateNormalSpeed();
            // Plays the speed increase effect, then announces the new base speed.
            _shipEffects.speedIncreaseEffect.Play();
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.BaseSpeedIncrease, this));
        }

        void CheckNewTurn(bool isClockwise)
        {
            // Uses real time, so timescale slowdowns do not affect combo timing.
            float delta = Time.realtimeSinceStartup - _lastTurnTime;
            _lastTurnTime = Time.realtimeSinceStartup;
            // A gap over 0.3 seconds starts a new combo with this turn alone.
            if (delta > 0.3f) {
                // Start from scratch
                _totComboTurn = isClockwise ? 90 : -90;
            } else {
                // Combo turn!
                int prevComboTurn = Mathf.Abs(_totComboTurn);
                _totComboTurn += isClockwise ? 90 : -90;
                int newComboTurn = Mathf.Abs(_totComboTurn);
                // Uses the absolute total, so both directions count: four quick turns one way
                // reach 360 and fire Made360 once, and sixteen reach 1440. Turning back the other
                // way lowers the total.
                if (newComboTurn >= 1440 && prevComboTurn < 1440)
                    DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.Made1440, this));
                else if (newComboTurn >= 360 && prevComboTurn < 360)
                    DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.Made360, this));
            }
        }

        // Checks if the player turns while in front of a prop and, if the turn avoids the prop,
        // throws a RuleBreakingAvoidance event
        void CheckRuleBreakingAvoidance(bool isClockwise)
        {
            // Skipped while a check is already running or when no block is under the ship.
            if (_isCheckingRuleBreakingAvoidance || currentBlock == null) return;

            Vector3? targetPos = null;
            // Check current block
            if (currentBlock.data.hasProp)
                targetPos = currentBlock.data.position;
            // Check next block
            else {
                // The next block is only considered when both it and the current block are roads.
                BlockData nextBlockData = currentBlock.data.nextBlockDatas[0];
                if (currentBlock.data.blockType == BlockType.Road && nextBlockData.hasProp && nextBlockData.blockType == BlockType.Road)
                    targetPos = nextBlockData.position;
            }

            if (targetPos != null)
            {
                // Ignore if turn happens on the other direction
                bool ignoreTurn = false;
                Vector3 tPos = targetPos.Value;
                // The coroutine starts only when the prop is still ahead of the ship along the
                // block's direction.
                switch (currentBlock.data.direction)
                {
                    case Direction.Right:
                        ignoreTurn = tPos.x > trans.position.x;
                        break;
                    case Direction.Left:
                        ignoreTurn = tPos.x < trans.position.x;
                        break;
                    case Direction.Forward:
                        ignoreTurn = tPos.z > trans.position.z;
                        break;
                    case Direction.Backward:
                        ignoreTurn = tPos.z < trans.position.z;
                        break;
                }
                if (ignoreTurn)
                    StartCoroutine(CheckRuleBreakingAvoidanceCoroutine(isClockwise, currentBlock.data.direction, tPos));
            }
        }
        /// <summary>
        /// Waits for the ship to pass the prop after turning away from it, up to 1.5 seconds of
        /// real time.
        /// </summary>
        IEnumerator CheckRuleBreakingAvoidanceCoroutine(
            bool firstTurnIsClockwise, Direction avoidanceDirection, Vector3 propPos
        ) {
            _isCheckingRuleBreakingAvoidance = true;
            float startTime = Time.realtimeSinceStartup;
            bool avoided;
            do {
                yield return 0;
                float elapsed = Time.realtimeSinceStartup - startTime;
                // Jumping, evading, timing out or leaving the Normal state ends the check without
                // an event.
                if (isJumping || isEvading || elapsed > 1.5f || state != PlayerShipState.Normal)
                {
                    _isCheckingRuleBreakingAvoidance = false;
                    yield break;
                }
                avoided = false;
                switch (avoidanceDirection)
                {
                    case Direction.Right:
                        // The ship counts as past the prop once it is 0.8 units beyond it: heading
                        // Right with the prop at x 10, that needs x above 10.8.
                        avoided = trans.position.x - propPos.x > 0.8f;
                        break;
                    case Direction.Left:
                        avoided = trans.position.x - propPos.x < -0.8f;
                        break;
                    case Direction.Forward:
                        avoided = trans.position.z - propPos.z > 0.8f;
                        break;
                    case Direction.Backward:
                        avoided = trans.position.z - propPos.z < -0.8f;
                        break;
                }
            } while (!avoided);

            _isCheckingRuleBreakingAvoidance = false;
            // Reached only when the ship got past the prop in time.
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.RuleBreakingAvoidance, this));
        }

        /// <summary>Starts the explosion and animation for when the player falls outside the road</summary>
		void StartFalling()
        {
            // Leaving the Normal state stops Update, so only the tween moves the ship from here.
            SetState(PlayerShipState.Falling);
            _animation.CrossFade(_animationNames[AnimationId.ShipFall], 0.3f);
            // A relative move in the ship's facing frame, 5 units down and speed units forward
            // over one second, then a default explosion.
            HOTween.To(trans, 1f, new TweenParms()
                .IntId(TweenId.PlayerShip)
                .Prop("position", trans.rotation * new Vector3(0, -5, speed), true)
                .Ease(EaseType.Linear)
                .OnComplete(() => Explode(ExplosionType.Default))
            );
        }

        // Ship ensnared by spice
        void Ensnare()
        {
            // Leaving Normal stops movement while the ensnare effect plays.
            SetState(PlayerShipState.Ensnaring);
            _shipEffects.ensnareEffect.Play();
            StartCoroutine(EnsnareCoroutine());
        }
        IEnumerator EnsnareCoroutine()
        {
            // Ensnare effect for one second, a 0.3 second pause, then the ensnare explosion.
            yield return new WaitForSeconds(1f);
            _shipEffects.ensnareEffect.Stop();
            yield return new WaitForSeconds(0.3f);
            Explode(ExplosionType.Ensnare);
        }

        /// <summary>Explodes the ship</summary>
		void Explode(ExplosionType explosionType = ExplosionType.Default)
        {
            // Both explosion types hide the model before the effect plays.
            SetState(PlayerShipState.Exploding);
            // Hide ship
            Destroy(_shipModelsGO);
            // Explode effect
            switch (explosionType)
            {
                case ExplosionType.Ensnare:
                    _shipEffects.ensnareExplosionEffect.Play();
                    break;
                default:
                    _shipEffects.explosionEffect.Play();
                    break;
            }
            // The ship counts as Destroyed after 60% of the chosen effect's duration.
            StartCoroutine(DestructionCompleteCoroutine((explosionType == ExplosionType.Ensnare ? _shipEffects.ensnareExplosionEffect : _shipEffects.explosionEffect).duration * 0.6f));
        }

        /// <summary>Smashes the ship against a wall or a divider</summary>
		void Smash()
        {
            // Same sequence as Explode, but with the smash effect.
            SetState(PlayerShipState.Exploding);
            // Hide ship
            Destroy(_shipModelsGO);
            // Explode effect
            _shipEffects.smashEffect.Play();
            StartCoroutine(DestructionCompleteCoroutine(_shipEffects.smashEffect.duration * 0.6f));
        }

        IEnumerator DestructionCompleteCoroutine(float duration)
        {
            yield return new WaitForSeconds(duration);
            SetState(PlayerShipState.Destroyed);
        }

        /// <summary>Sets the total state of the ship</summary>
		void SetState(PlayerShipState newState)
        {
            // Setting the current state again changes nothing and raises no event.
            if (newState == state) return;
            prevState = state;
            state = newState;
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.StateChange, this));
        }

        /// <summary>Sets the ship direction and returns new y rotation for the ship</summary>
		Vector3 SetDirection(Direction newDirection)
        {
            // prevDirection is recorded before the change.
            prevDirection = direction;
            direction = newDirection;
            Vector3 yRotation = Vector3.zero;
            // Forward keeps a zero rotation; the other directions map to -90, 90 and 180 degrees
            // around Y.
            switch (direction)
            {
                case Direction.Left:
                    yRotation.y = -90;
                    break;
                case Direction.Right:
                    yRotation.y = 90;
                    break;
                case Direction.Backward:
                    yRotation.y = 180;
                    break;
            }
            // The event is raised after direction is updated, so listeners read the new value.
            DispatchPlayerShipEvent(new PlayerShipEventArgs(PlayerShipEventArgs.EType.DirectionChange, this));
            return yRotation;
        }

        /// <summary>Returns the block currently under the ship, or NULL if there isn't one</summary>
		Block GetCurrentBlock()
        {
            Ray ray = new Ray(trans.position + _blockRayOffset, Vector3.down);
            // A sphere of radius 0.3 on the roads layer, so a ship slightly off the block's line
            // can still hit it.
            RaycastHit[] hits = Physics.SphereCastAll(ray, 0.3f, _BlockRayLength, GameLayerMask.roads);
            if (hits.Length == 0) return null;

            // With a single hit, that block is used directly.
            if (hits.Length == 1) return World.TransformToBlock[hits[0].transform];
            else {
                Block foundBlock = null; // The block whose ID is the same as the current one
                Block foundBlockNext = null; // The block whose ID is 1 more than the current one
                // With no current block the current id is -1, so a block with id 0 counts as the
                // next one.
                int currId = currentBlock == null ? -1 : currentBlock.data.id;
                List<Block> blocks = new List<Block>(hits.Length);
                Block block;
                foreach (RaycastHit hit in hits)
                {
                    block = World.TransformToBlock[hit.transform];
                    // Blocks with lower ids than the current one are dropped. The current and next
                    // blocks are still added to the list.
                    if (block.data.id == currId) foundBlock = block;
                    else if (block.data.id == currId + 1) foundBlockNext = block;
                    else if (block.data.id < currId) continue;
                    blocks.Add(block);
                }
                // Sort found blocks by id, ascending
                blocks.Sort((x, y) =>
                {
                    // Orders blocks by id, lowest first.
                    return x.data.id <= y.data.id ? (x.data.id >= y.data.id ? 0 : -1) : 1;
                });
                // With hits on ids 6, 7 and 8 while on 7: 6 is dropped, and the result is 8 if
                // block 7 is a gap, otherwise 7. With only 7 and 9, the lowest remaining id, 7, is
                // used.
                if (foundBlock != null && foundBlockNext != null)
                    return foundBlock.data.blockType == BlockType.Gap ? foundBlockNext : foundBlock;
                return blocks.Count == 0 ? null : blocks[0];
            }
        }

        /// <summary>Returns the current normal speed (evaluates if there's a boost active)</summary>
		float EvaluateNormalSpeed()
        {
            // At MaxSpeed a boost adds nothing.
            if (isBoosting && _normalSpeed < MaxSpeed) return currMaxSpeed;
            else return _normalSpeed;
        }

        /// <summary>Returns the side of a prop relatively to the player (-1 = left, 0 or no side = center, 1 = right)</summary>
		int GetTargetSide(Transform target)
        {
            // Compares positions across the ship's travel axis.
            float pos1, pos2;
            switch (direction)
            {
                case Direction.Forward:
                    pos1 = target.position.x; pos2 = trans.position.x;
                    // Heading forward, larger x is to the right; within 0.01 units the target
                    // counts as centered.
                    if (Math.Abs(pos1 - pos2) < 0.01f) return 0;
                    else if (pos1 > pos2) return 1;
                    else return -1;
                case Direction.Backward:
                    // Heading backward, sides are mirrored, so larger x is left.
                    pos1 = target.position.x; pos2 = trans.position.x;
                    if (Math.Abs(pos1 - pos2) < 0.01f) return 0;
                    else if (pos1 > pos2) return -1;
                    else return 1;
                case Direction.Left:
                    // Heading left, larger z is to the right.
                    pos1 = target.position.z; pos2 = trans.position.z;
                    if (Math.Abs(pos1 - pos2) < 0.01f) return 0;
                    else if (pos1 > pos2) return 1;
                    else return -1;
                case Direction.Right:
                    // Heading right, larger z is to the left.
                    pos1 = target.position.z; pos2 = trans.position.z;
                    if (Math.Abs(pos1 - pos2) < 0.01f) return 0;
                    else if (pos1 > pos2) return -1;
                    else return 1;
                default:
                    return 0;
            }
        }

        // ===================================================================================
        // EVENTS --------------------------------------------------------------------------

        void GameplayEventHandler(GameplayEventArgs e)
        {
            switch (e.type)
            {
                case GameplayEventArgs.EType.Pause:
                    // Restores the position recorded after the last render.
                    trans.position = _lastPostRenderPos; // Overrides whatever update happend in the pause frame
                    break;
                case GameplayEventArgs.EType.RunningStateChange:
                    // Entering Speed Freak raises speed at once to the boost speed, capped at
                    // MaxSpeed, and to at least the debug speed when the override is on.
                    if (GameplaySystem.runningState == RunningState.SpeedFreak)
                    {
                        // Change speed immediately
                        speed = Mathf.Min(MaxSpeed, currMaxSpeed);
                        if (Vars.options.overridePlayerShipSpeed && speed < Vars.options.debugPlayerShipSpeed)
                            speed = Vars.options.debugPlayerShipSpeed;
                        // Effect
                        _shipEffects.speedFreakEffect.Play();
                    }
                    else {
                        // Stop Speed Freak effect
                        if (_shipEffects.speedFreakEffect.isPlaying)
                        {
                            // Leaving Speed Freak restores the normal or debug speed only if the
                            // effect was still playing.
                            _shipEffects.speedFreakEffect.Stop();
                            speed = Vars.options.overridePlayerShipSpeed
                                ? Vars.options.debugPlayerShipSpeed
                                : EvaluateNormalSpeed();
                        }
                    }
                    break;
            }
        }

        void CityEventHandler(CityEventArgs e)
        {
            switch (e.type)
            {
                case CityEventArgs.EType.CityChangeStart:
                    // The city change effect plays for a fixed time when a city change starts.
                    _shipEffects.cityChangeEffect.PlayFor(4.5499997f);
                    break;
            }
        }
    }
}
