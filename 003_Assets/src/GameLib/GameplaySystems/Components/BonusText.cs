/*
 * Pooled floating text that plays a short tween and despawns itself when done. Each instance
 * animates a private copy of its material, so fading one text leaves the others untouched, and it
 * puts the shared material back on despawn. Score texts keep a static count of live instances,
 * which sets their Z so they stack at different depths. Clear decrements that count on despawn or
 * destroy.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;
using Holoville.HOPoolOperatorV2;
using Holoville.HOTween;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
	public class BonusText : ABSDestroyableMonoBehaviour
	{
		public enum TextType
		{
			Score,
			Message,
			RuleBreaker
		}

		public TextType type = TextType.Message;

		static int _totBonusScoreTexts;

		Sequence _tween;
		Transform _fooTrans;
		IHOtk2dTextMesh _fooTxt;
		Material _sharedMaterial;
		Material _animationMaterial;

		public Transform trans
		{
			get
			{
				if (_fooTrans == null) _fooTrans = transform;
				return _fooTrans;
			}
		}

		public IHOtk2dTextMesh txt
		{
			get
			{
				if (_fooTxt == null) _fooTxt = GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				return _fooTxt;
			}
		}

		void Awake()
		{
			_sharedMaterial = renderer.sharedMaterial;
			_animationMaterial = new Material(_sharedMaterial);
		}

		void OnSpawn()
		{
			if (type == TextType.Score) _totBonusScoreTexts++;
		}

		void OnDespawn()
		{
			renderer.sharedMaterial = _sharedMaterial;
			Clear();
		}

		public void Animate(string text, Color color)
		{
			_animationMaterial.color = color;
			renderer.sharedMaterial = _animationMaterial;
			// Z is the negated live count. For example, the third live score text goes to Z -3.
			if (type == TextType.Score) trans.SetPositionZ(-_totBonusScoreTexts);

			// The sequence despawns the text once all appended tweens finish.
			_tween = new Sequence(new SequenceParms().OnComplete(() => trans.Despawn()));
			switch (type) {
			case TextType.Message:
				txt.SetTextMesh(text, color);
				txt.Commit();
				_animationMaterial.color = color.CloneAndChangeAlpha(0.4f);
				// Message text rests at 40% alpha. The From tween starts fully transparent and
				// eases elastically to that value, then the next tween fades it out over 0.2 s.
				_tween.Append(HOTween.HOTween.From(_animationMaterial, 1f, new TweenParms().Prop("color", color.CloneAndChangeAlpha(0f)).Ease(EaseType.EaseOutElastic, 2f, 0.2f)));
				_tween.Append(HOTween.HOTween.To(_animationMaterial, 0.2f, new TweenParms().Prop("color", color.CloneAndChangeAlpha(0f)).Ease(EaseType.EaseInQuad)));
				break;
			case TextType.Score:
				txt.SetTextMesh(text, color);
				txt.Commit();
				_animationMaterial.color = color.CloneAndChangeAlpha(1f);
				trans.localScale = Vector3.one;
				// Score and rule-breaker texts pop from 0.1 scale to full over 0.25 s, then fade
				// out over 0.3 s. Rule-breaker leaves the text content unchanged.
				_tween.Append(HOTween.HOTween.From(trans, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).Ease(EaseType.EaseOutCubic)));
				_tween.Append(HOTween.HOTween.To(_animationMaterial, 0.3f, new TweenParms().Prop("color", color.CloneAndChangeAlpha(0f)).Ease(EaseType.EaseInQuad)));
				break;
			case TextType.RuleBreaker:
				_animationMaterial.color = color.CloneAndChangeAlpha(1f);
				trans.localScale = Vector3.one;
				_tween.Append(HOTween.HOTween.From(trans, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).Ease(EaseType.EaseOutCubic)));
				_tween.Append(HOTween.HOTween.To(_animationMaterial, 0.3f, new TweenParms().Prop("color", color.CloneAndChangeAlpha(0f)).Ease(EaseType.EaseInQuad)));
				break;
			}
			_tween.Play();
		}

		public override void Destroy()
		{
			if (destroyed) return;

			Clear();
			base.Destroy();
		}

		void Clear()
		{
			if (type == TextType.Score) _totBonusScoreTexts--;
			if (_tween != null) {
				_tween.Kill();
				_tween = null;
			}
		}
	}
}
