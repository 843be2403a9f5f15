namespace Holoville.GameLib.GUISystems.Components {

	using Holoville.GameCore.Extensions;
	using Holoville.HO2DToolkit;
	using UnityEngine;

	
	/// <summary>
	/// ScrollBar MonoBehaviour.
	/// </summary>
	public class Scrollbar : MonoBehaviour {

		#region PUBLIC EXPOSED VARS
		
		[SerializeField]
		GameObject _scrollerGO ; // TextScroller scroll slider


		#endregion

		#region VARS

		private bool _initialized; // TRUE after Init has been called the first time
		private int _scrollbarH; // Scrollbar height (same as SlicedSprite height)
		private int _maxScrollY; // Max scroll Y (= _scrollbarH - scroller height)
		
		private IHOtk2dSlicedSprite _scroller;
		private Transform _scrollerTrans;
		
		#endregion

		#region METHODS - INIT

		void Awake()
		{
			Init();
		}

		#endregion

		#region METHODS
		
		/// <summary>
		/// Changes the dimensions and scroll bounds of the scrollbar.
		/// </summary>
		/// <param name="perc">Percentage of scroller (between 0 and 1)</param>
		public void SetScrollerPercentage( float perc )
		{
			// Can run before Awake, so the lookups happen here too; Init does nothing after its
			// first call.
			Init();

			// Scroller
			_scroller.dimensions = new Vector2( _scroller.dimensions.x, (int)(_scrollbarH * perc) );
			// Resizing resets the scroller to the top, so call JumpToPercentage afterwards to
			// restore the position.
			_scrollerTrans.SetLocalPositionY( 0 );
			// VScroll bounds
			_maxScrollY = (int)(_scrollbarH - _scroller.dimensions.y);
		}

		/// <summary>
		/// Jumps to the given percetage without tweening them.
		/// </summary>
		/// <param name="perc">Percentage to jump to (between 0 and 1)</param>
		public void JumpToPercentage( float perc )
		{
			// Init must have run first. Y goes negative downward: _maxScrollY 140 with perc 0.5
			// gives -70.
			_scrollerTrans.SetLocalPositionY( -(int)(_maxScrollY * perc) );
		}

		#endregion

		#region PRIVATE METHODS
		
		void Init()
		{
			if( _initialized ) return;

			_initialized = true;

			IHOtk2dSlicedSprite bg = GetComponent( typeof(IHOtk2dSlicedSprite) ) as IHOtk2dSlicedSprite;
			// Heights truncate to whole units: bar 200 with perc 0.33 gives scroller 66 and
			// _maxScrollY 134.
			_scrollbarH = (int)bg.dimensions.y;
			_scroller = _scrollerGO.GetComponent( typeof(IHOtk2dSlicedSprite) ) as IHOtk2dSlicedSprite;
			_scrollerTrans = _scroller.transform;
		}

		#endregion
	}
}
