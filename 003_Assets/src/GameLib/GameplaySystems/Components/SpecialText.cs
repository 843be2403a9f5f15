/*
 * Plays a pop-in text effect each time the player ship reports a base speed increase. Start builds
 * one reusable Sequence that runs three 0.6-second tweens together. The text grows from 0.01 scale
 * with an elastic ease, fades its color to zero alpha, and moves 120 units down from its start.
 * Start then sets the sequence to time zero and hides the object. Callbacks show the object when
 * the sequence plays or rewinds and hide it when it completes. Destroy unsubscribes from ship
 * events and kills the sequence.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;
namespace Holoville.GameLib.GameplaySystems.Components
{
    public class SpecialText : ABSDestroyableMonoBehaviour
    {
        public enum TextType
        {
            SpeedIncrease
        }

        [SerializeField]
        private TextType _textType = TextType.SpeedIncrease;

        /// <summary>
        /// Created in Start with AutoKill off, so the same sequence can be restarted on every
        /// event. It is null before Start and after Destroy.
        /// </summary>
        Sequence _tween;

        // ===================================================================================
        // MONO ------------------------------------------------------------------------------

        protected void Start()
        {
            _tween = new Sequence(new SequenceParms()
                .AutoKill(false)
                .OnPlay(delegate { gameObject.SetActive(true); })
                .OnRewinded(delegate { gameObject.SetActive(true); })
                .OnComplete(delegate { gameObject.SetActive(false); }));
            Transform trans = transform;
            IHOtk2dTextMesh textMesh = GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            // The target color is the current color at alpha 0, so the text fades out while it
            // grows and drifts.
            Color c = textMesh.color.CloneAndChangeAlpha(0);
            _tween.Append(HOTween.HOTween.From(trans, 0.6f, new TweenParms()
                .Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f))
                .Ease(EaseType.EaseOutElastic, 2, 0.1f)
            ));
            // Insert at time 0 runs the fade alongside the scale tween instead of after it. Commit
            // is called on every update of this tween.
            _tween.Insert(0, HOTween.HOTween.To(textMesh, 0.6f, new TweenParms()
                .Prop("color", c)
                .Ease(EaseType.EaseOutCubic)
                .OnUpdate(textMesh.Commit)
            ));
            // The end value is relative, so the text moves 120 units below wherever it starts, for
            // example from y 50 to y -70.
            _tween.Insert(0, HOTween.HOTween.To(trans, 0.6f, new TweenParms()
                .Prop("localPosition", new PlugVector3Y(-120, true))
                .Ease(EaseType.EaseOutCubic)
            ));
            // Going to time 0 applies the starting values, including the tiny scale, before the
            // object is hidden.
            _tween.GoTo(0f);
            gameObject.SetActive(false);

            // SpeedIncrease is the only type, so every instance subscribes here. Destroy removes
            // the handler without checking the type.
            switch (_textType) {
                case TextType.SpeedIncrease:
                    PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
                    break;
            }
        }

        public override void Destroy()
        {
            if (destroyed) return;
            // Removing a delegate that was never added leaves the event unchanged, so this runs
            // unconditionally.
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            if (_tween != null) {
                _tween.Kill();
                _tween = null;
            }
            base.Destroy();
        }

        // ===================================================================================
        // METHODS ---------------------------------------------------------------------------

        private void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            switch (e.type) {
                case PlayerShipEventArgs.EType.BaseSpeedIncrease:
                    // Restart replays from the beginning, so a new speed increase during the
                    // animation starts the pop again.
                    _tween.Restart();
                    break;
            }
        }
    }
}
