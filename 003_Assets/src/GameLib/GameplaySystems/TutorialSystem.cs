/*
 * Runs the in-game tutorial. As the player ship enters blocks of the tutorial track, it opens
 * matching instruction boxes and waits for the input each box asks for. Start relies on Init
 * having already found the TutorialContent. Outside tutorial mode, Start destroys the content and
 * this object at once; otherwise it hides every box and subscribes to ship events. While a box is
 * open, Update waits at least half a real-time second. It then reacts to the box's required input
 * by doing the matching ship action and sliding the box away. Closing the end box turns tutorial
 * mode off and destroys the system, and each opening and closing is broadcast through the static
 * TutorialEvent.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.TutorialSystems;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.HOTween;
using System;
using UnityEngine;
namespace Holoville.GameLib.GameplaySystems
{
    public class TutorialSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
    {
        /// <summary>
        /// Block ids along the tutorial track. The handler below matches FirstMessageBlockId
        /// directly and picks every other box from block features, types and props.
        /// </summary>
        public const int TotTutorialBlocks = 65;
        public const int StraightEasyBlocks = 20;
        public const int FirstMessageBlockId = 5;
        public const int WallBlockId = 10;
        public const int GapBlockId = 15;
        public const int DividerBlockId = 20;
        public const int RightCornerBlockId = 25;
        public const int BoostStartBlockId = 30;
        public const int BoostEndBlockId = 45;
        public const int EndTutorialBlockId = 55;

        /// <summary>
        /// Real-time seconds a box must stay open before any input can close it, so input given at
        /// the moment it appears does not dismiss it.
        /// </summary>
        private const float _MinTutorialBoxTime = 0.5f;

        #region Events

        private static TutorialEventDelegate _TutorialEvent;

        public static event TutorialEventDelegate TutorialEvent {
            add { _TutorialEvent += value; }
            remove { _TutorialEvent -= value; }
        }

        private static void DispatchTutorialEvent(TutorialEventArgs e)
        {
            if (_TutorialEvent != null) _TutorialEvent(e);
        }
        #endregion

        #region Vars

        /// <summary>
        /// Set by ShowTutorialBox and cleared when the slide-out starts; Update polls input only
        /// while it is true.
        /// </summary>
        private bool _isTutorialBoxOpen;
        /// <summary>
        /// Measured with Time.realtimeSinceStartup, so the minimum delay counts down even when the
        /// time scale is zero.
        /// </summary>
        private float _openTutorialBoxTime;
        private TutorialBox _shownBox;
        private TutorialContent _tutorialContent;

        #endregion

        #region Methods

        public void Init()
        {
            _tutorialContent = FindObjectOfType(typeof(TutorialContent)) as TutorialContent;
        }

        // ===================================================================================
        // MONOBEHAVIOUR METHODS -------------------------------------------------------------

        protected void Start()
        {
            // _tutorialContent must already be set here, because both branches use it.
            if (GameplaySystem.isTutorialMode == false) {
                DestroyTutorialSystem();
                return;
            }
            _tutorialContent.gameObject.SetActive(true);
            TutorialBox[] tutorialBoxes = _tutorialContent.GetComponentsInChildren<TutorialBox>();
            foreach (TutorialBox tutorialBox in tutorialBoxes) tutorialBox.gameObject.SetActive(false);
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        protected void Update()
        {
            // Example: a box opened at 10.0 s of real time ignores input until 10.5 s.
            if (_isTutorialBoxOpen == false || Time.realtimeSinceStartup - _openTutorialBoxTime < _MinTutorialBoxTime) return;
            // Each case does the ship action that matches the required input before closing, so
            // the input the box asked for still takes effect.
            switch (_shownBox.closeCommandType) {
                case TutorialBox.CloseCommandType.Enter:
                    if (InputManager.IsEnter()) CloseOpenedTutorialBox();
                    break;
                case TutorialBox.CloseCommandType.Jump:
                    if (InputManager.IsJump()) {
                        GameplaySystem.playerShip.Jump();
                        CloseOpenedTutorialBox();
                    }
                    break;
                case TutorialBox.CloseCommandType.Evade:
                    if (InputManager.IsEvade()) {
                        GameplaySystem.playerShip.Evade();
                        CloseOpenedTutorialBox();
                    }
                    break;
                case TutorialBox.CloseCommandType.TurnRight:
                    if (InputManager.IsTurnCW()) {
                        GameplaySystem.playerShip.Turn(true);
                        CloseOpenedTutorialBox();
                    }
                    break;
                case TutorialBox.CloseCommandType.TurnLeft:
                    if (InputManager.IsTurnCCW()) {
                        GameplaySystem.playerShip.Turn(false);
                        CloseOpenedTutorialBox();
                    }
                    break;
                case TutorialBox.CloseCommandType.Boost:
                    if (InputManager.IsBoost()) {
                        // Boost toggles, starting a boost if none is running and stopping it
                        // otherwise.
                        GameplaySystem.playerShip.Boost(!GameplaySystem.playerShip.isBoosting);
                        CloseOpenedTutorialBox();
                    }
                    break;
            }

        }

        public override void Destroy()
        {
            if (destroyed) return;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            // Stops any box slide still running under this system's tween id.
            HOTween.HOTween.Kill(TweenId.TutorialSystem);
            base.Destroy();
        }

        /// <summary>
        /// Removes the tutorial content and this system's GameObject together.
        /// </summary>
        private void DestroyTutorialSystem()
        {
            Destroy(_tutorialContent.gameObject);
            Destroy(gameObject);
        }

        private void ShowTutorialBox(TutorialBox box)
        {
            _shownBox = box;

            _isTutorialBoxOpen = true;
            _openTutorialBoxTime = Time.realtimeSinceStartup;
            box.gameObject.SetActive(true);
            // A From tween, so the box starts at world Y = -Screen.height (for example -720 on a
            // 720-pixel screen) and eases up to where it was placed. It is time-scale independent,
            // like the input delay.
            HOTween.HOTween.From(box.transform, 0.35f, new TweenParms()
                .IntId(TweenId.TutorialSystem)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .Prop("position", new HOTween.Plugins.PlugVector3Y(-Screen.height))
                .Ease(EaseType.EaseOutQuart));
                
            // Listeners are told as soon as the slide-in starts, not when it finishes.
            DispatchTutorialEvent(new TutorialEventArgs(TutorialEventArgs.EType.OpeningTutorialBox));
        }

        private void CloseOpenedTutorialBox()
        {
            // Cleared first so Update stops polling during the 0.35-second slide-out.
            _isTutorialBoxOpen = false;
            // The callback captures this local because _shownBox is cleared now and may point to a
            // new box before the tween completes.
            TutorialBox outBox = _shownBox;
            _shownBox = null;
            // Moves the box back down to Y = -Screen.height with an ease-in, mirroring the opening
            // slide.
            HOTween.HOTween.To(outBox.transform, 0.35f, new TweenParms()
                .IntId(TweenId.TutorialSystem)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .Prop("position", new HOTween.Plugins.PlugVector3Y(-Screen.height))
                .Ease(EaseType.EaseInQuart)
                .OnComplete(delegate {
                    outBox.gameObject.SetActive(false);
                    DispatchTutorialEvent(new TutorialEventArgs(TutorialEventArgs.EType.TutorialBoxClosed));
                    // Tutorial mode ends and the system destroys itself only after the end box has
                    // finished sliding out.
                    if (outBox == _tutorialContent.endTutorialBox) {
                        GameplaySystem.isTutorialMode = false;
                        DestroyTutorialSystem();
                    }
                }));
        }

        // ===================================================================================
        // EVENT HANDLERS --------------------------------------------------------------------

        private void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            switch (e.type) {
                case PlayerShipEventArgs.EType.BlockChange:
                    // A block change that leaves the ship on no block opens nothing.
                    if (GameplaySystem.playerShip.currentBlock == null) break;
                    // prevBlockData is the block just entered. nextBlockData is its first
                    // successor, so gap, wall and divider boxes appear one block before the
                    // hazard. This needs at least one entry in nextBlockDatas.
                    BlockData prevBlockData = GameplaySystem.playerShip.currentBlock.data;
                    BlockData nextBlockData = GameplaySystem.playerShip.currentBlock.data.nextBlockDatas[0];
                    switch (prevBlockData.id) {
                        case FirstMessageBlockId:
                            ShowTutorialBox(_tutorialContent.startupBox);
                            break;
                        // Checks run in this order and at most one box opens per block: the three
                        // tutorial features, then a corner or dual branch on this block, then a
                        // gap, wall or divider on the next. For example, a corner followed by a
                        // gap shows only the corner box.
                        default:
                            if (prevBlockData.specialFeature == BlockSpecialFeatureType.TutorialBoostStart) {
                                ShowTutorialBox(_tutorialContent.boostStartBox);
                            } else if (prevBlockData.specialFeature == BlockSpecialFeatureType.TutorialBoostEnd) {
                                ShowTutorialBox(_tutorialContent.boostEndBox);
                            } else if (prevBlockData.specialFeature == BlockSpecialFeatureType.TutorialEnd) {
                                ShowTutorialBox(_tutorialContent.endTutorialBox);
                            } else if (prevBlockData.blockType == BlockType.RoadCorner || prevBlockData.blockType == BlockType.RoadDualBranch) {
                                ShowTutorialBox(_tutorialContent.cornerBox);
                            } else if (nextBlockData.blockType == BlockType.Gap) {
                                ShowTutorialBox(_tutorialContent.gapBox);
                            } else if (nextBlockData.prop == PropType.Wall) {
                                ShowTutorialBox(_tutorialContent.wallBox);
                            } else if (nextBlockData.prop == PropType.Divider) {
                                ShowTutorialBox(_tutorialContent.dividerBox);
                            }
                            break;
                    }
                    break;
            }
        }

        #endregion
    }
}
