/*
 * Lists every achievement in a column of boxes by cloning the serialized box once per title. Each
 * box is filled with the uppercase title, the description and the unlock state, and all boxes are
 * refilled whenever stats are reloaded.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.StatsAndAchievementsSystems;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class MixedAchievementsPanel : ABSDestroyableMonoBehaviour
	{
		/// <summary>
		/// Sized from Titles, so Descriptions and IsUnlocked must cover the same indices.
		/// </summary>
		readonly MixedAchievementsBox[] _achievementBoxes = new MixedAchievementsBox[Achievements.Titles.Length];
		const int _BoxesDistance = 46;

		[SerializeField] MixedAchievementsBox _achievementBox;

		void Start()
		{
			Transform t = transform;
			Vector3 boxPos = _achievementBox.transform.position;
			Quaternion boxRot = _achievementBox.transform.rotation;
			for (int i = 0; i < _achievementBoxes.Length; i++) {
				if (i == 0) _achievementBoxes[i] = _achievementBox;
				else {
					// Create next boxes
					boxPos.y -= _BoxesDistance;
					_achievementBoxes[i] = Instantiate(_achievementBox, boxPos, boxRot) as MixedAchievementsBox;
					_achievementBoxes[i].transform.parent = t; // Set parent after Instantiate, so they are positioned locally
				}
			}
			Reset();
			StatsAndAchievementsSystem.StatsEvent += StatsEventHandler;
		}

		public override void Destroy()
		{
			if (destroyed) return;

			// Removed here because the event is static and would otherwise keep calling into this
			// panel.
			StatsAndAchievementsSystem.StatsEvent -= StatsEventHandler;
			base.Destroy();
		}

		void Reset()
		{
			for (int i = 0; i < _achievementBoxes.Length; i++) {
				_achievementBoxes[i].SetContent(Achievements.Titles[i].ToUpper(), Achievements.Descriptions[i], Achievements.IsUnlocked(i));
			}
		}

		void StatsEventHandler(StatsEventArgs e)
		{
			switch (e.type) {
				case StatsEventArgs.EType.StatsReloaded:
					Reset();
					break;
			}
		}
	}
}
