/*
 * Shows the overall difficulty-achievement rank above a set of child achievement boxes and
 * refreshes all of them together. It collects the boxes and draws everything in Start, then
 * redraws whenever the stats system reports that stats were reloaded. Destroy removes that
 * subscription.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class DifficultyAchievementsPanel : ABSDestroyableMonoBehaviour
	{
		#region Editor vars

		[SerializeField]GameObject _txtScoreGO;

		#endregion

		#region Private vars

		DifficultyAchievementBox[] _boxes;
		IHOtk2dTextMesh _fooTxtRank;
		IHOtk2dTextMesh _txtRank
		{ get {
			// Looks up the text component on first use and caches it.
			return _fooTxtRank ?? (_fooTxtRank = _txtScoreGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh);
		}}

		#endregion
		
		#region MonoBehaviour Methods

		void Start()
		{
			// Boxes are collected only once, so boxes added later are not refreshed.
			_boxes = GetComponentsInChildren<DifficultyAchievementBox>();
			Reset();

			StatsAndAchievementsSystem.StatsEvent += StatsEventHandler;
		}

		#endregion

		#region Methods

		void Reset()
		{
			// The maximum shown is the box count times four, so three boxes display "OF 12".
			_txtRank.SetTextMesh("RANK " + "^2" + Achievements.difficultyAchievementsRank
               + "^3 OF ^2" + (_boxes.Length * 4)
			);

			foreach (DifficultyAchievementBox en in _boxes) en.Reset();
		}

		#endregion

		#region Event handlers

		void StatsEventHandler(StatsEventArgs e)
		{
			switch ( e.type ) {
			case StatsEventArgs.EType.StatsReloaded:
	            Reset();
				break;
			}
		}

		#endregion
		
		#region Destroy

		public override void Destroy()
		{
			if ( destroyed ) return;

			StatsAndAchievementsSystem.StatsEvent -= StatsEventHandler;

			base.Destroy();
		}

		#endregion
	}
}
