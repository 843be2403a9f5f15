/*
 * Drives a load screen overlay. Show turns the screen on and picks which of three child texts
 * (hint, continue, loading) are visible. ShowContinue later swaps the loading text for an animated
 * continue prompt, and HideContent or Hide clear the screen again. Component lookups are cached
 * lazily in the private fields. The continue animation runs on a temporary material clone tagged
 * with _TweenId, so HideContent can finish it and restore the original material.
 */
using Holoville.GameCore.Extensions;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameCore.Components
{
	/// <summary>
	/// Standard Level Load screen
	/// </summary>
	internal class LevelLoadScreen : MonoBehaviour
	{
		/// <summary>
		/// Tags the continue fade tween so HideContent can complete it by id.
		/// </summary>
		const int _TweenId = 9500;

		[SerializeField] Transform _txtHintTrans;
		[SerializeField] Transform _txtContinueTrans;
		[SerializeField] Transform _txtLoadingTrans;

		Transform _fooTrans;
		IHOtk2dSprite _fooBackground;
		IHOtk2dTextMesh _fooTxtHint, _fooTxtContinue;

		public bool hasVisibleHints{ get; private set; }

		public Transform trans
		{
			get {
				if (_fooTrans == null) _fooTrans = transform;
				return _fooTrans;
			}
		}
		public IHOtk2dSprite background
		{
			get {
				if (_fooBackground == null) _fooBackground = GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
				return _fooBackground;
			}
		}
		IHOtk2dTextMesh _txtHint
		{
			get {
				if (_fooTxtHint == null) _fooTxtHint = _txtHintTrans.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				return _fooTxtHint;
			}
		}
		IHOtk2dTextMesh _txtContinue
		{
			get {
				if (_fooTxtContinue == null) _fooTxtContinue = _txtContinueTrans.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				return _fooTxtContinue;
			}
		}

		/// <summary>
		/// Shows the LoadScreen optionally with the given hint
		/// </summary>
		/// <param name="hint">Messag to show (if left blank no text is displayed)</param>
		/// <param name="showContinue">If <c>TRUE</c> shows a click continue message</param>
		public void Show(string hint = null, bool showContinue = false)
		{
			gameObject.SetActive(true);
			_txtHintTrans.gameObject.SetActive(hint != null);
			_txtContinueTrans.gameObject.SetActive(showContinue);
			// The loading text shows only when a hint is given and no continue prompt replaces it:
			// Show("Tip") shows hint and loading, while Show("Tip", true) shows hint and continue.
			_txtLoadingTrans.gameObject.SetActive(!showContinue && hint != null);
			if (hint != null) {
				hasVisibleHints = true;
				_txtHint.SetTextMesh(hint);
			}
		}

		/// <summary>
		/// Hides the LoadScreen
		/// </summary>
		public void Hide()
		{
			hasVisibleHints = false;
			gameObject.SetActive(false);
		}

		public void ShowContinue()
		{
			_txtLoadingTrans.gameObject.SetActive(false);
			_txtContinueTrans.gameObject.SetActive(true);
			Renderer textRenderer = _txtContinue.gameObject.renderer;
			Material origMat = textRenderer.sharedMaterial;
			// A clone is animated so other renderers sharing the original material are not
			// affected; the OnComplete delegate puts the original back and destroys the clone.
			Material mat = new Material(origMat);
			mat.color = mat.color.CloneAndChangeAlpha(1);
			textRenderer.sharedMaterial = mat;
			// Tweens from alpha 0 up to the alpha 1 set above, independent of time scale, so it
			// still plays when Time.timeScale is 0.
			HOTween.HOTween.From(mat, 0.3f, new TweenParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).IntId(_TweenId)
				.Prop("color", _txtContinue.color.CloneAndChangeAlpha(0))
				.Ease(EaseType.EaseOutElastic, 4, 0.15f)
				.OnComplete(delegate { textRenderer.sharedMaterial = origMat; Destroy(mat); }));
		}

		public void HideContent()
		{
			hasVisibleHints = false;
			HOTween.HOTween.Complete(_TweenId); // Its OnComplete gives the text its own material back
			_txtHintTrans.gameObject.SetActive(false);
			_txtContinueTrans.gameObject.SetActive(false);
			_txtLoadingTrans.gameObject.SetActive(false);
		}
	}
}
