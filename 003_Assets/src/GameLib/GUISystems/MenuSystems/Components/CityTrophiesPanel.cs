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
			CityTrophy[] trophies = _trophies;
			foreach (CityTrophy cityTrophy in trophies)
			{
				int num = StatsAndAchievementsSystem.stats.generalStats.unlockedCities[(int)cityTrophy.cityType];
				if (num > 0)
				{
					cityTrophy.gameObject.SetActive(true);
					cityTrophy.SetCount(num);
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
			int num2 = 40 * list.Count;
			int num3 = -(int)((float)num2 * 0.5f - 20f);
			foreach (CityTrophy item in list)
			{
				item.transform.SetLocalPositionX(num3);
				num3 += 40;
			}
		}

		private void PlayersEventHandler(PlayersEventArgs e)
		{
			PlayersEventArgs.EType type = e.type;
			if (type == PlayersEventArgs.EType.CurrPlayerChanged)
			{
				Refresh();
			}
		}
	}
}
