using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.HO2DToolkit;
using Holoville.HO2DToolkit.Components;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems {
	
/// <summary>
/// Handles menu navigation by pad or keyboard.
/// </summary>
public class MenuControlSystemBKP:MonoBehaviour,ISystem {
	public const string IgnoreKeyNavButton = "ignKeyNav";

	static int CompareButtonsByY(HOtk2dButton a, HOtk2dButton b)
	{
		if ( a.trans.position.y < b.trans.position.y ) return 1;
		else if ( a.trans.position.y > b.trans.position.y ) return -1;
		else return 0;
	}
	static int CompareButtonsByX(HOtk2dButton a, HOtk2dButton b)
	{
		if ( a.trans.position.x > b.trans.position.x ) return 1;
		else if ( a.trans.position.x < b.trans.position.x ) return -1;
		else return 0;
	}
	[SerializeField] private GameObject _focusEvidenceGO = null;

	Material _focusEvidenceMaterial;
	static bool _active;
	static MenuControlSystemBKP _instance;
	static Component _currFocusedPanel;
	static HOtk2dButton _currFocusedButton;
	static List<List<HOtk2dButton>> _buttonRows = new List<List<HOtk2dButton>>();
	static IHOtk2dSlicedSprite _focusEvidenceSprite;
	static Tweener _focusEvidenceTween;
	static Transform _trans;
	public static int rowFocusId{get;private set;}
	public static int columnFocusId{get;private set;}
	
		
	
	
		
	/*	----------------------------------------------------------------------------------------------------------
		 *		ISYSTEM IMPLEMENTATION
		 *		----------------------------------------------------------------------------------------------------------
		 */
	#region isystem_implementation
		
	/// <summary>
	/// Initializes the system.
	/// </summary>
	public void Init()
	{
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
		
		_focusEvidenceSprite = _focusEvidenceGO.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
		_focusEvidenceMaterial = _focusEvidenceGO.renderer.material;

		// Init other vars
		_focusEvidenceGO.SetActive(false);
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

	void Update()
	{
		if ( !_active ) return;
		
		// Commands
		if ( InputManager.IsEnter() ) {
			if ( _currFocusedButton != null ) {
				Press(_currFocusedButton);
				return;
			}
		} else if ( InputManager.IsMenuNavDown() ) {
			rowFocusId += 1;
			if ( rowFocusId > _buttonRows.Count - 1 ) rowFocusId = _buttonRows.Count - 1;
			columnFocusId = _buttonRows[rowFocusId].Count - 1;
			Focus(_buttonRows[rowFocusId][columnFocusId]);
			return;
		} else if ( InputManager.IsMenuNavUp() ) {
			rowFocusId -= 1;
			if ( rowFocusId < 0 ) rowFocusId = 0;
			columnFocusId = _buttonRows[rowFocusId].Count - 1;
			Focus(_buttonRows[rowFocusId][columnFocusId]);
			return;
		} else if ( InputManager.IsMenuNavLeft() ) {
			columnFocusId -= 1;
			if ( columnFocusId < 0 ) columnFocusId = 0;
			Focus(_buttonRows[rowFocusId][columnFocusId]);
			return;
		} else if ( InputManager.IsMenuNavRight() ) {
			columnFocusId += 1;
			if ( columnFocusId > _buttonRows[rowFocusId].Count - 1 ) columnFocusId = _buttonRows[rowFocusId].Count - 1;
			Focus(_buttonRows[rowFocusId][columnFocusId]);
			return;
		}
	}
	
	/// <summary>
	/// Activates key/pad navigation and focus the starting panel, or focuses the requested button.
	/// Searches for all buttons in the given panel and sorts them in rows and columns.
	/// </summary>
	/// <param name='panelToFocus'>
	/// Panel whose buttons to search and on which to start focusing operations.
	/// </param>
	/// <param name='startRowId'>
	/// Starting row for keyboard navigation.
	/// </param>
	/// <param name='startColumnId'>
	/// Starting column for keyboard navigation.
	/// </param>
	/// <param name='forceRefresh'>
	/// Force a new search of all buttons in the panel,
	/// even if  the panel was already focused.
	/// </param>
	public static void Activate(Component panelToFocus, int startRowId=0, int startColumnId=-1, bool forceRefresh=false)
	{
		_instance.StopAllCoroutines();
		_instance.StartCoroutine(_instance.ActivateCoroutine(panelToFocus, startRowId, startColumnId, forceRefresh));
	}
	/// <summary>
	/// Deactivates key/pad navigation.
	/// </summary>
	public static void Deactivate(List<List<HOtk2dButton>> buttonRows=null)
	{
		_instance.StopAllCoroutines();
		if ( buttonRows != null && buttonRows != _buttonRows ) return;
		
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
		IHOtk2dSlicedSprite bgSs = button.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
		bool isVFlipped = false;
		if ( bgSs == null ) {
			IHOtk2dSprite s = button.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			isVFlipped = s.scale.x == -1;
			Bounds bounds = s.GetBounds();
			if ( isVFlipped ) _focusEvidenceSprite.dimensions = new Vector2(-bounds.size.x + 10, bounds.size.y + 10);
			else _focusEvidenceSprite.dimensions = new Vector2(bounds.size.x + 10, bounds.size.y + 10);
		} else _focusEvidenceSprite.dimensions = new Vector2(bgSs.dimensions.x + 10, bgSs.dimensions.y + 10);

		Transform t = _focusEvidenceSprite.transform;
		t.position = button.trans.position;
		_focusEvidenceSprite.gameObject.SetActive(true);
		_focusEvidenceTween.Restart();
	}
	/// <summary>
	/// UnFocus the given button.
	/// </summary>
	/// <param name='button'>
	/// Button to unfocus.
	/// </param>
	static void Unfocus(HOtk2dButton button)
	{
		_currFocusedButton = null;
		_focusEvidenceSprite.gameObject.SetActive(false);
		_focusEvidenceTween.Pause();
	}
	static void Press(HOtk2dButton button)
	{
		button.SimulatePress();
	}

	IEnumerator ActivateCoroutine(Component panelToFocus, int startRowId=0, int startColumnId=-1, bool forceRefresh=false)
	{
		// First unfocus currently selected button
		if ( _currFocusedButton != null ) {
			Unfocus(_currFocusedButton);
		}

		yield return 0;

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
				if ( prevButton == null || !Mathf.Approximately(b.trans.position.y, prevButton.trans.position.y) ) _buttonRows.Add(new List<HOtk2dButton>());
				_buttonRows[_buttonRows.Count - 1].Add(b);
				prevButton = b;
			}
			foreach ( List<HOtk2dButton> l in _buttonRows ) l.Sort(CompareButtonsByX);
			
			rowFocusId = startRowId;
			if ( rowFocusId > _buttonRows.Count - 1 ) rowFocusId = _buttonRows.Count - 1;
			columnFocusId = startColumnId < 0 ? _buttonRows[rowFocusId].Count - 1 : startColumnId;
			if ( columnFocusId > _buttonRows[rowFocusId].Count - 1 ) columnFocusId = _buttonRows[rowFocusId].Count - 1;
		}

		_active = _buttonRows != null;
		
		// Focus first button
		if ( _active ) Focus(_buttonRows[rowFocusId][columnFocusId]);
	}
	
	void GameEventHandler(GameEventArgs e)
	{
		switch ( e.type ) {
		case GameEventArgs.EType.LevelWasLoaded:
			Deactivate();
			break;
		}
	}
	
	#endregion
}
}
