/*
 * Scrolls a container vertically in fixed steps between its starting local Y and that value plus a
 * scroll size. Releasing the up or down button starts a 0.4 s tween, and the tween's update keeps
 * the scrollbar in step with the container's position. Reset sets the range and step and shows or
 * hides the controls.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	public class ScrollWindow : ABSDestroyableMonoBehaviour
	{
		// Serializable fields
		public Transform scrollContainer;
		[SerializeField] int _scrollSize;
		[SerializeField] int _defScrollStep = 200; // Default value, in case _scrollXStep is set to -1 in the Reset method
		[SerializeField] HOtk2dButton _btScrollUp;
		[SerializeField] HOtk2dButton _btScrollDown;
		[SerializeField] Scrollbar _scrollbar;

		bool _initialized;
		int _scrollXStep;
		int _maxLocalScrollY;
		int _minLocalScrollY; // Always stays 0 in GUI, but can be different in game
		float _winHeight;

		public float winHeight
		{
			get {
				// Read lazily from the sliced sprite's height and then cached; a cached value that
				// is not positive triggers a fresh read.
				if (_winHeight <= 0) _winHeight = (GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite).dimensions.y;
				return _winHeight;
			}
		}

		void Awake() {
			// Captured in Awake so that the lower bound is the container's authored position;
			// Reset measures the upper bound from it.
			_minLocalScrollY = (int)scrollContainer.localPosition.y;
		}

		void Start()
		{
			// Skipped if other code already called Reset, so a size set that way before Start is
			// not overwritten by the serialized one.
			if (!_initialized) Reset(_scrollSize);
			_btScrollUp.Press += ButtonsEventHandler;
			_btScrollDown.Press += ButtonsEventHandler;
		}

		public void Reset(int scrollSize, int scrollXStep = -1)
		{
			_initialized = true;
			_scrollSize = scrollSize;
			_maxLocalScrollY = _minLocalScrollY + _scrollSize;
			if (scrollXStep > 0) _scrollXStep = scrollXStep;
			else _scrollXStep = _defScrollStep;
			// The step is capped at the size; for example, size 150 with the default step 200
			// gives a step of 150.
			if (_scrollXStep > _scrollSize) _scrollXStep = _scrollSize;
			if (_scrollSize <= 0) {
				_btScrollUp.gameObject.SetActive(false);
				_btScrollDown.gameObject.SetActive(false);
				_scrollbar.gameObject.SetActive(false);
			} else {
				_btScrollUp.gameObject.SetActive(true);
				_btScrollDown.gameObject.SetActive(true);
				_scrollbar.gameObject.SetActive(true);
				// Scroller size is one over the number of step positions, using integer division:
				// size 500 with step 200 gives 500/200 = 2, so 1/3.
				_scrollbar.SetScrollerPercentage(1f / (_scrollSize / _scrollXStep + 1));
			}
			// Reset position
			scrollContainer.SetLocalPositionY(_minLocalScrollY);
		}

		public override void Destroy()
		{
			if (destroyed) return;

			_btScrollUp.Press -= ButtonsEventHandler;
			_btScrollDown.Press -= ButtonsEventHandler;
			// All scroll tweens share this id, so any step still running is stopped before
			// teardown.
			HOTween.HOTween.Kill(TweenId.ScrollWindow);
			base.Destroy();
		}

		void ScrollUp()
		{
			if (scrollContainer.localPosition.y >= _maxLocalScrollY) return;

			int toY = (int)(scrollContainer.localPosition.y + _scrollXStep);
			if (toY > _maxLocalScrollY) toY = _maxLocalScrollY;
			
			// Time-scale independent, so scrolling still animates when Time.timeScale is changed,
			// even to 0.
			HOTween.HOTween.To(scrollContainer, 0.4f, new TweenParms().IntId(TweenId.ScrollWindow).UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("localPosition", new PlugVector3Y(toY)).Ease(EaseType.EaseInOutQuad)
				.OnUpdate(delegate
				{
					// The scrollbar fraction is the offset from the lower bound divided by the
					// size; for example, y at 100 above min with size 400 gives 0.25.
					_scrollbar.JumpToPercentage((scrollContainer.localPosition.y - _minLocalScrollY) / _scrollSize);
				}
			));
		}

		void ScrollDown()
		{
			if (scrollContainer.localPosition.y <= _minLocalScrollY) return;

			int toY = (int)(scrollContainer.localPosition.y - _scrollXStep);
			if (toY < _minLocalScrollY) toY = _minLocalScrollY;
			
			HOTween.HOTween.To(scrollContainer, 0.4f, new TweenParms().IntId(TweenId.ScrollWindow).UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("localPosition", new PlugVector3Y(toY)).Ease(EaseType.EaseInOutQuad)
				.OnUpdate(delegate
				{
					_scrollbar.JumpToPercentage((scrollContainer.localPosition.y - _minLocalScrollY) / _scrollSize);
				}
			));        
		}

		void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			switch (e.type) {
				case HOtk2dButtonEventType.Release:
					if (e.target == _btScrollUp) ScrollUp();
					else if (e.target == _btScrollDown) ScrollDown();
					break;
			}
		}
	}
}
