/*
 * Shows one difficulty's achievement progress as a row of step icons, a title and a hint for the
 * next score target. The icon and text components are looked up once in StoreData, which either
 * Start or Reset triggers, whichever runs first. Reset recolours every icon and rewrites both
 * texts from the Achievements queries.
 */
using System;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Enums;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	public class DifficultyAchievementBox : MonoBehaviour
	{
		#region Constants/Static

		/// <summary>
		/// Translucent white for steps not yet reached.
		/// </summary>
		static readonly Color _LockedColor = new Color(1,1,1,0.3f);
		static readonly Color _UnlockedColor = new Color(0.80784315f, 0.2784314f, 0.75686276f);
		static readonly Color _FullUnlockColor = new Color(0.99607843f, 0.682353f, 0);

		#endregion

		#region Editor vars

		[SerializeField]GameDifficulty _difficulty;
		[SerializeField]Transform[] _icoStepsTrans; // Bottom to top
		[SerializeField]GameObject _txtTitleGO;
		[SerializeField]GameObject _txtDescrGO;

		#endregion

		#region Private vars

		/// <summary>
		/// Reset can be called by a parent panel before this component's Start, so both entry
		/// points check this flag before looking up components.
		/// </summary>
		bool _initialized;
		IHOtk2dSprite[] _icoSteps;
		IHOtk2dTextMesh _txtTitle;
		IHOtk2dTextMesh _txtDescr;

		#endregion

		#region MonoBehaviour Methods

		void Start()
		{
			if ( !_initialized ) StoreData();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Call this in case you instantiate and destroy this panel multiple times in the same scene, since <code>Awake</code>
		/// will only be called the first time.
		/// </summary>
		public void Reset()
		{
			if ( !_initialized ) StoreData();
			for ( int i = 0; i < _icoSteps.Length; ++i ) {
				IHOtk2dSprite ico = _icoSteps[i];
				// With unlocked step 1 and four icons, icons 0 and 1 get the unlocked colour and
				// icons 2 and 3 the locked one. Once every step is unlocked, every reached icon
				// gets the full-unlock colour instead.
				ico.color = i <= Achievements.GetUnlockedStep(_difficulty)
					? Achievements.HasAllStepsUnlocked(_difficulty) ? _FullUnlockColor : _UnlockedColor
					: _LockedColor;
			}
			_txtTitle.SetTextMesh(_difficulty.ToString().ToUpper());
			_txtDescr.SetTextMesh(Achievements.HasAllStepsUnlocked(_difficulty)
				? "Complete! You are a " + _difficulty + " god!"
				: "^3NEXT >^0 reach a score of ^2" + Achievements.NextUnlockStepValue(_difficulty).ToString("N0")
			);
		}

		void StoreData()
		{
			_initialized = true;
			// Sorts icons by ascending local X so that array index matches on-screen left-to-right
			// order, which the step colouring in Reset relies on.
			Array.Sort(_icoStepsTrans, delegate(Transform x, Transform y) {
				if ( x.localPosition.x > y.localPosition.x ) return 1;
				if ( x.localPosition.x < y.localPosition.x ) return -1;
				return 0;
			});
			_icoSteps = new IHOtk2dSprite[_icoStepsTrans.Length];
			for ( int i = 0; i < _icoStepsTrans.Length; ++i ) {
				_icoSteps[i] = _icoStepsTrans[i].GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
			}
			_txtTitle = _txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtDescr = _txtDescrGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
		}

		#endregion
	}
}
