/*
 * Shows one trophy per city the current player has unlocked, each with its count, in a row centred
 * on the panel, or a placeholder icon when none are unlocked. Start gathers the child CityTrophy
 * components once, and Refresh runs again whenever the current player changes.
 */
using System.Collections.Generic;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Trophies;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class CityTrophiesPanel : ABSDestroyableMonoBehaviour
	{
		private const int _DistanceBetweenTrophies = 40;

		[SerializeField]
		private GameObject _noUnlockedCitiesIco;

		private CityTrophy[] _trophies;

		private void Start()
		{
			_trophies = GetComponentsInChildren<CityTrophy>();
			Refresh();
			PlayersSystem.PlayersEvent += PlayersEventHandler;
		}

		public override void Destroy()
		{
			if (!destroyed)
			{
				PlayersSystem.PlayersEvent -= PlayersEventHandler;
				base.Destroy();
			}
		}

		private void Refresh()
		{
			List<CityTrophy> list = new List<CityTrophy>(_trophies.Length);
			foreach (CityTrophy cityTrophy in _trophies)
			{
				// unlockedCities is indexed by each trophy's cityType value.
				int count = StatsAndAchievementsSystem.stats.generalStats.unlockedCities[(int)cityTrophy.cityType];
				if (count > 0)
				{
					cityTrophy.gameObject.SetActive(true);
					cityTrophy.SetCount(count);
					list.Add(cityTrophy);
				}
				else
				{
					cityTrophy.gameObject.SetActive(false);
				}
			}
			if (list.Count == 0)
			{
				_noUnlockedCitiesIco.SetActive(true);
				return;
			}
			_noUnlockedCitiesIco.SetActive(false);
			// The 20 offset is half the spacing, which centres the row: 3 trophies give totWidth
			// 120 and start at -40, placing them at -40, 0 and 40; 2 trophies sit at -20 and 20.
			int totWidth = _DistanceBetweenTrophies * list.Count;
			int posX = -(int)(totWidth * 0.5f - 20f);
			foreach (CityTrophy item in list)
			{
				item.transform.SetLocalPositionX(posX);
				posX += _DistanceBetweenTrophies;
			}
		}

		private void PlayersEventHandler(PlayersEventArgs e)
		{
			if (e.type == PlayersEventArgs.EType.CurrPlayerChanged)
			{
				Refresh();
			}
		}
	}
}
