/*
 * A horizontal slider whose fill is an inner sliced sprite, resized to a fraction of the width of
 * the outer bar on the same object. Pressing the button on this object starts a drag. While
 * dragging, Update turns the mouse x offset from the bar's position into a 0-1 fraction each
 * frame. It fires Dragging every frame and Change on the frame the left button is released.
 * IncreaseBy and DecreaseBy read the current fraction back from the fill width. Setup is lazy, so
 * SetPercentage works even before Start.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	/// <summary>
	/// Slider component.
	/// </summary>
	public class Slider : ABSDestroyableMonoBehaviour, IHOtk2dHorizontalSlider
	{
		#region Events
		public event SliderEventDelegate SliderEvent;
		#endregion

		#region Serialized Vars
		[SerializeField] private GameObject _innerBarGO;
		#endregion
		
		private bool _initialized;
		private bool _isDragging;
		/// <summary>
		/// Outer bar width in pixels, read once during setup; the fill width always ranges from 0
		/// up to this.
		/// </summary>
		private int _maxW;
		private HOtk2dButton _sliderButton;
		private IHOtk2dSlicedSprite _sliderBar;
		private IHOtk2dSlicedSprite _innerBar;

		#region Unity and GUI Methods
		private void DispatchSliderEvent(SliderEventArgs e) { if (SliderEvent != null) { SliderEvent(e); } }
		
		void Start ()
		{
			// Setup must come first because the button reference is only fetched there.
			Initialize();
			_sliderButton.Press += ButtonEventHandler;
		}

		void Update()
		{
			if (_isDragging) {
				// Calculate percentage
				bool stopped = !Input.GetMouseButton(0);
				Vector3 currMousePos = Input.mousePosition;
				float mouseGUIDiff = currMousePos.x - _sliderBar.transform.position.x;
				// Example: bar x at 100, mouse x at 150, _maxW 200 gives 50/200 = 0.25; a mouse
				// left of the bar clamps to 0.
				float percentage = Mathf.Clamp01(mouseGUIDiff / _maxW);
				SetPercentage(percentage);
				DispatchSliderEvent(new SliderEventArgs(SliderEventArgs.EType.Dragging, this, percentage));
				if (stopped) {
					_isDragging = false;
					DispatchSliderEvent(new SliderEventArgs(SliderEventArgs.EType.Change, this, percentage));
				}
			}
		}
			
		/// <summary>
		/// Increases the slider by the given percentage.
		/// </summary>
		/// <param name="percentage">0-1 range</param>
		public void IncreaseBy(float percentage)
		{
			ShiftPercentageBy(percentage);
		}
			
		/// <summary>
		/// Decreases the slider by the given percentage.
		/// </summary>
		/// <param name="percentage">0-1 range</param>
		public void DecreaseBy(float percentage)
		{
			ShiftPercentageBy(-percentage);
		}
		
		/// <summary>
		/// Sets the slider percentage.
		/// </summary>
		/// <param name="percentage">0-1 range</param>
		public void SetPercentage(float percentage)
		{
			// Lazy setup lets outside callers set a value before Start has run.
			Initialize();
			if (percentage < 0.0f) percentage = 0.0f;
			else if (percentage > 1.0f) percentage = 1.0f;
			// Set bar
			int w = Mathf.RoundToInt(_maxW * percentage);
			_innerBar.dimensions = new Vector2(w, _innerBar.dimensions.y);
		}
			
		public override void Destroy()
		{
			if (destroyed) {
				return;
			}
			if (_sliderButton != null) {
				_sliderButton.Press -= ButtonEventHandler;
			}
			base.Destroy();
		}
		#endregion
		
		#region Methods
		private void Initialize()
		{
			if (_initialized) return;
			_initialized = true;

			_sliderButton = GetComponent<HOtk2dButton>();
			_sliderBar = GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
			_innerBar = _innerBarGO.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
			_maxW = (int)_sliderBar.dimensions.x;
		}
		
		/// Increases the slider by the given percentage.
		/// Accepts also a negative value for decreasing.
		private void ShiftPercentageBy(float val)
		{
			Initialize();
			// The fraction is recovered from the rounded width, so 67 px reads back as 0.335 and
			// repeated steps carry that rounding.
			float percentage = _innerBar.dimensions.x/_maxW;
			float newPerc = percentage + val;
			if (newPerc < 0) newPerc = 0;
			else if (newPerc > 1) newPerc = 1;
			SetPercentage(newPerc);
			DispatchSliderEvent(new SliderEventArgs(SliderEventArgs.EType.Change, this, newPerc));
		}
		#endregion
		
		#region Event Listeners
		private void ButtonEventHandler(HOtk2dButtonEvent e)
		{
			switch(e.type) {
			case HOtk2dButtonEventType.Press:
				_isDragging = true;
				break;
			}
		}
		#endregion
	}
}
