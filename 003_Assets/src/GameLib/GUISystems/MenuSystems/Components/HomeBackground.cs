/*
 * Loops a horizontal sway of the background content on every level except the intro. Start builds
 * a HOTween sequence that keeps running until killed and moves the content's local X by -18
 * (relative) over two seconds with sine easing. Destroy kills the sequence.
 */
using Holoville.GameCore;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    public class HomeBackground : ABSDestroyableMonoBehaviour
    {
        [SerializeField]
        private Transform _backgroundShakeContent;
        private Sequence _shakeTween;

        private Transform _trans;

        void Start()
        {
            // No tween is made on the intro level, so _shakeTween stays null and Destroy skips the
            // kill.
            if (Game.currentLevel == LevelId.Intro) return;
            
            _trans = transform;
            // AutoKill is off and loops are infinite (-1) in yoyo mode, so the sequence lives
            // until Kill is called explicitly.
            _shakeTween = new Sequence(new SequenceParms()
                                    .AutoKill(false)
                                    .Loops(-1, LoopType.Yoyo)
            );
            _shakeTween.Append(HOTween.HOTween.To(_backgroundShakeContent, 2f, new TweenParms()
                                                               .Prop("localPosition", new PlugVector3X(-18f, true))
                                                               .Ease(EaseType.EaseInOutSine)
                                    )
            );
            _shakeTween.Play();
        }

        public override void Destroy()
        {
            if (destroyed) return;
            
            if (_shakeTween != null) {
                _shakeTween.Kill();
                _shakeTween = null;
            }

            base.Destroy();
        }
    }
}
