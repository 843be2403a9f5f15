using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.HO2DToolkit;
using Holoville.GameCore.Extensions;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.GameLib.GUISystems {
	using HOTween = Holoville.HOTween.HOTween;

	
/// <summary>
/// Handles menu navigation by pad or keyboard: focus moves over a panel's buttons (in rows by Y and columns by X)
/// and Enter presses the focused one. Commands come from <see cref="MenuSystems.MenuControlSystem"/>.
/// </summary>
public class HOMenuControlSystem:MonoBehaviour {
	/// <summary>
	/// A button whose id equals this value is left out of the rows, so pad/keyboard focus never
	/// lands on it.
	/// </summary>
	public const string IgnoreKeyNavButton = "ignKeyNav";
	const float _SliderStep = 0.1f;

	/// <summary>
	/// Sorts by descending Y, so row 0 is the topmost row (a button at y=5 comes before one at
	/// y=2).
	/// </summary>
	static int CompareButtonsByY(HOtk2dButton a, HOtk2dButton b)
	{
		if ( a.trans.position.y < b.trans.position.y ) return 1;
		else if ( a.trans.position.y > b.trans.position.y ) return -1;
		else return 0;
	}
	/// <summary>
	/// Sorts by ascending X, so column 0 is the leftmost button of a row.
	/// </summary>
	static int CompareButtonsByX(HOtk2dButton a, HOtk2dButton b)
	{
		if ( a.trans.position.x > b.trans.position.x ) return 1;
		else if ( a.trans.position.x < b.trans.position.x ) return -1;
		else return 0;
	}
	static GameObject _focusEvidenceGO;
	static bool _pulseFocusEvidence, _wrapNavigation, _controlSliders;
	static float _focusEvidencePadding;

	Material _focusEvidenceMaterial;
	static bool _active;
	static HOMenuControlSystem _instance;
	static Component _currFocusedPanel;
	static HOtk2dButton _currFocusedButton;
	static List<List<HOtk2dButton>> _buttonRows = new List<List<HOtk2dButton>>();
	static IHOtk2dSlicedSprite _focusEvidenceSprite;
	static Tweener _focusEvidenceTween;
	static Transform _trans;
	public static int rowFocusId{get;private set;}
	public static int columnFocusId{get;private set;}
	public static bool active { get { return _active; } }
	
		
	
	
		
	/*	----------------------------------------------------------------------------------------------------------
		 *		SETUP
		 *		----------------------------------------------------------------------------------------------------------
		 */
	#region setup
		
	/// <summary>
	/// Sets up the system (once).
	/// </summary>
	/// <param name='focusEvidence'>Sliced sprite that frames the focused button.</param>
	/// <param name='pulseFocusEvidence'>If TRUE the frame pulses while a button is focused.</param>
	/// <param name='focusEvidencePadding'>Space between the frame and the focused button, on each side.</param>
	/// <param name='wrapNavigation'>If TRUE moving past the last row or column goes to the first one, and vice versa.</param>
	/// <param name='controlSliders'>If TRUE left/right change a focused slider instead of moving the focus.</param>
	public static void Setup(IHOtk2dSlicedSprite focusEvidence, bool pulseFocusEvidence, float focusEvidencePadding, bool wrapNavigation, bool controlSliders)
	{
		// Only the first call has any effect. AddComponent runs Awake at once, which sets
		// _instance, so later calls return here and their arguments are ignored.
		if ( _instance != null ) return;
		_focusEvidenceGO = focusEvidence.gameObject;
		_pulseFocusEvidence = pulseFocusEvidence;
		_focusEvidencePadding = focusEvidencePadding;
		_wrapNavigation = wrapNavigation;
		_controlSliders = controlSliders;
		GameObject go = new GameObject("- HOMenuControlSystem");
		// Kept across level loads, together with the static state, so the focus has to be cleared
		// on every level load (see GameEventHandler).
		DontDestroyOnLoad(go);
		go.AddComponent<HOMenuControlSystem>();
	}
	
	#endregion
	
	
	
	
	/*		------------------------------------------------------------------------------------------------------------
	 *		OP
	 ----------------------------------------------------------------------------------------------------------
	 */

	#region op
	
	void Awake()
	{
		// Save instance
		_instance = this;
	}

	void Start()
	{
		_trans = transform;
		
		// Start runs after Setup has stored _focusEvidenceGO, so the frame object is already known
		// here.
		_focusEvidenceSprite = _focusEvidenceGO.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
		_focusEvidenceMaterial = _focusEvidenceGO.renderer.material;

		// Init other vars
		_focusEvidenceGO.SetActive(false);
		// Created paused and not auto-killed so Focus can Restart it and Unfocus can Pause it. It
		// runs from alpha 0.4 to the material's colour and back, looping forever. It ignores the
		// time scale, so the frame keeps pulsing while the game is paused.
		_focusEvidenceTween = HOTween.From(_focusEvidenceMaterial,
			0.3f,
			new TweenParms().
				UpdateType(UpdateType.TimeScaleIndependentUpdate).
				Prop("color", _focusEvidenceSprite.color.CloneAndChangeAlpha(0.4f)).
				Loops(-1, LoopType.Yoyo).Ease(EaseType.Linear)
				.AutoKill(false)
				.Pause()
			);
		
		Game.GameEvent += GameEventHandler;
	}

	/// <summary>
	/// Presses the focused button.
	/// </summary>
	public static void Enter()
	{
		if ( _active && _currFocusedButton != null ) Press(_currFocusedButton);
	}
	/// <summary>
	/// Moves the focus to the row below.
	/// </summary>
	public static void Down()
	{
		if ( !_active ) return;
		rowFocusId += 1;
		// With 3 rows, Down from row 2 goes to row 0 when wrapping, otherwise it stays on row 2.
		if ( rowFocusId > _buttonRows.Count - 1 ) rowFocusId = _wrapNavigation ? 0 : _buttonRows.Count - 1;
		// Changing row always lands on the rightmost button of the new row, not on the same column
		// index.
		columnFocusId = _buttonRows[rowFocusId].Count - 1;
		Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	/// <summary>
	/// Moves the focus to the row above.
	/// </summary>
	public static void Up()
	{
		if ( !_active ) return;
		rowFocusId -= 1;
		if ( rowFocusId < 0 ) rowFocusId = _wrapNavigation ? _buttonRows.Count - 1 : 0;
		columnFocusId = _buttonRows[rowFocusId].Count - 1;
		Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	/// <summary>
	/// Moves the focus to the previous column (or decreases a focused slider).
	/// </summary>
	public static void Left()
	{
		if ( !_active ) return;
		// With slider control on, a focused slider takes left/right in 0.1 steps and the focus
		// does not move.
		IHOtk2dHorizontalSlider slider = FocusedSlider();
		if ( slider != null ) {
			slider.DecreaseBy(_SliderStep);
			return;
		}
		columnFocusId -= 1;
		// Left on column 0 goes to the last column when wrapping, otherwise it stays on column 0.
		if ( columnFocusId < 0 ) columnFocusId = _wrapNavigation ? _buttonRows[rowFocusId].Count - 1 : 0;
		Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	/// <summary>
	/// Moves the focus to the next column (or increases a focused slider).
	/// </summary>
	public static void Right()
	{
		if ( !_active ) return;
		IHOtk2dHorizontalSlider slider = FocusedSlider();
		if ( slider != null ) {
			slider.IncreaseBy(_SliderStep);
			return;
		}
		columnFocusId += 1;
		if ( columnFocusId > _buttonRows[rowFocusId].Count - 1 ) columnFocusId = _wrapNavigation ? 0 : _buttonRows[rowFocusId].Count - 1;
		Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	static IHOtk2dHorizontalSlider FocusedSlider()
	{
		// Returns null when slider control is off or nothing is focused, so left/right move the
		// focus instead.
		if ( !_controlSliders || _currFocusedButton == null ) return null;
		return _currFocusedButton.GetComponent(typeof(IHOtk2dHorizontalSlider)) as IHOtk2dHorizontalSlider;
	}
	
	/// <summary>
	/// Activates key/pad navigation and focus the starting panel, or focuses the requested button.
	/// Searches for all buttons in the given panel and sorts them in rows and columns.
	/// </summary>
	/// <param name='panelToFocus'>
	/// Panel whose buttons to search and on which to start focusing operations.
	/// </param>
	/// <param name='startButtonName'>
	/// Name of the button's GameObject to focus first (if NULL or not found the last one of the first row).
	/// </param>
	/// <param name='forceRefresh'>
	/// Force a new search of all buttons in the panel,
	/// even if  the panel was already focused.
	/// </param>
	public static void Activate(Transform panelToFocus, string startButtonName=null, bool forceRefresh=false)
	{
		// Needs Setup to have run first. Stopping coroutines first keeps an earlier, still-pending
		// activation from finishing after this one.
		_instance.StopAllCoroutines();
		_instance.StartCoroutine(_instance.ActivateCoroutine(panelToFocus, startButtonName, forceRefresh));
	}
	/// <summary>
	/// Deactivates key/pad navigation.
	/// </summary>
	public static void DeactivateAll()
	{
		// Stops any pending ActivateCoroutine, so it cannot turn navigation back on after this
		// call.
		_instance.StopAllCoroutines();
		
		// Deactivate
		if ( _currFocusedButton != null ) Unfocus(_currFocusedButton);
		_currFocusedPanel = null;
		_active = false;
	}
	
	/// <summary>
	/// Focus the given button.
	/// </summary>
	/// <param name='button'>
	/// Button to focus.
	/// </param>
	static void Focus(HOtk2dButton button)
	{
		// Unfocus previous button first
		if ( _currFocusedButton != null ) Unfocus(_currFocusedButton);

		// Focus new button
		_currFocusedButton = button;
		// The frame takes the button's sliced-sprite size, or else its sprite bounds, plus padding
		// on each side. A 100x40 button with padding 5 gives a 110x50 frame.
		IHOtk2dSlicedSprite bgSs = button.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
		bool isVFlipped = false;
		if ( bgSs == null ) {
			// A button without a sliced sprite must have an IHOtk2dSprite.
			IHOtk2dSprite s = button.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			isVFlipped = s.scale.x == -1;
			Bounds bounds = s.GetBounds();
			if ( isVFlipped ) _focusEvidenceSprite.dimensions = new Vector2(-bounds.size.x + _focusEvidencePadding * 2, bounds.size.y + _focusEvidencePadding * 2);
			else _focusEvidenceSprite.dimensions = new Vector2(bounds.size.x + _focusEvidencePadding * 2, bounds.size.y + _focusEvidencePadding * 2);
		} else _focusEvidenceSprite.dimensions = new Vector2(bgSs.dimensions.x + _focusEvidencePadding * 2, bgSs.dimensions.y + _focusEvidencePadding * 2);

		Transform t = _focusEvidenceSprite.transform;
		t.position = button.trans.position;
		_focusEvidenceSprite.gameObject.SetActive(true);
		// When pulsing is off the tween stays paused, and the frame shows the material's current
		// colour.
		if ( _pulseFocusEvidence ) _focusEvidenceTween.Restart();
	}
	/// <summary>
	/// UnFocus the given button.
	/// </summary>
	/// <param name='button'>
	/// Button to unfocus.
	/// </param>
	static void Unfocus(HOtk2dButton button)
	{
		// The argument is not used: this always clears the current focus and hides the frame.
		_currFocusedButton = null;
		_focusEvidenceSprite.gameObject.SetActive(false);
		_focusEvidenceTween.Pause();
	}
	static void Press(HOtk2dButton button)
	{
		button.SimulatePress();
	}

	IEnumerator ActivateCoroutine(Transform panelToFocus, string startButtonName=null, bool forceRefresh=false)
	{
		// First unfocus currently selected button
		if ( _currFocusedButton != null ) {
			Unfocus(_currFocusedButton);
		}

		// Waits one frame before scanning the panel, so changes the caller made to it in the same
		// frame are in place when the buttons are collected.
		yield return 0;

		// Rows are rebuilt only for a new panel or on forceRefresh. Otherwise the earlier layout
		// is reused, even if the panel's buttons have changed since.
		if ( panelToFocus != _currFocusedPanel || forceRefresh ) {
			_currFocusedPanel = panelToFocus;
			
			// Arrange buttons in rows and columns
			HOtk2dButton[] buttons = panelToFocus.GetComponentsInChildren<HOtk2dButton>();
			List<HOtk2dButton> hoBts = new List<HOtk2dButton>();
			foreach ( HOtk2dButton hoBt in buttons ) {
				if ( !hoBt.enabled || hoBt.id == IgnoreKeyNavButton ) continue;
				hoBts.Add(hoBt);
			}
			hoBts.Sort(CompareButtonsByY);
			_buttonRows.Clear();
			HOtk2dButton prevButton = null;
			foreach ( HOtk2dButton b in hoBts ) {
				// Buttons are sorted by Y, so equal heights sit next to each other. A new row
				// starts whenever Y differs from the previous button's Y.
				if ( prevButton == null || !Mathf.Approximately(b.trans.position.y, prevButton.trans.position.y) ) _buttonRows.Add(new List<HOtk2dButton>());
				_buttonRows[_buttonRows.Count - 1].Add(b);
				prevButton = b;
			}
			foreach ( List<HOtk2dButton> l in _buttonRows ) l.Sort(CompareButtonsByX);
		}
		// By default focus starts on the rightmost button of the top row. Otherwise it starts on
		// the first button, top row first, whose GameObject name matches startButtonName.
		if ( _buttonRows.Count > 0 ) {
			rowFocusId = 0;
			columnFocusId = _buttonRows[0].Count - 1;
			for ( int r = 0; r < _buttonRows.Count; ++r ) {
				int c = _buttonRows[r].FindIndex(b => b.name == startButtonName);
				if ( c == -1 ) continue;
				rowFocusId = r;
				columnFocusId = c;
				break;
			}
		}

		// A panel with no usable buttons leaves navigation inactive, and Up/Down/Left/Right/Enter
		// then do nothing.
		_active = _buttonRows.Count > 0;
		
		// Focus first button
		if ( _active ) Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	
	/// <summary>
	/// The static fields still point at the previous scene's buttons. Clearing the panel here
	/// forces the next Activate to rebuild the rows.
	/// </summary>
	void GameEventHandler(GameEventArgs e)
	{
		switch ( e.type ) {
		case GameEventArgs.EType.LevelWasLoaded:
			DeactivateAll();
			break;
		}
	}
	
	#endregion
}
}
