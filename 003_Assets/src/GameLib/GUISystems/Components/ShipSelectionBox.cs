/*
 * Menu box for one ship type. It greys out and shows a lock icon while the ship is not unlocked,
 * and it highlights its title when the current player uses that ship. Components are fetched
 * lazily through cached properties. Start draws the initial state and subscribes to player events.
 * A change of current player or of ship redraws the box, and Destroy unsubscribes.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	[RequireComponent(typeof(HOtk2dButton))]
	public class ShipSelectionBox : ABSDestroyableMonoBehaviour
	{
		static readonly Color _TitleDefColor = new Color(0.5411765f, 0.2980392f, 0.6f, 1f);
		static readonly Color _TitleHighlightColor = new Color(0.9960784f, 0.682353f, 0f, 1f);

		public GameObject shipImgGO;
		public GameObject icoLocked;
		public GameObject txtTitleGO;
		public PlayerShipType shipType;

		public bool isLocked { get; private set; }

		public HOtk2dButton button
		{
			get
			{
				if (_fooButton == null) _fooButton = GetComponent<HOtk2dButton>();
				return _fooButton;
			}
		}

		IHOtk2dSprite _shipImg
		{
			get
			{
				if (_fooShipImg == null) _fooShipImg = shipImgGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
				return _fooShipImg;
			}
		}

		IHOtk2dTextMesh _txtTitle
		{
			get
			{
				if (_fooTxtTitle == null) _fooTxtTitle = txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				return _fooTxtTitle;
			}
		}

		HOtk2dButton _fooButton;
		IHOtk2dSprite _fooShipImg;
		IHOtk2dTextMesh _fooTxtTitle;

		void Start()
		{
			Reset();
			PlayersSystem.PlayersEvent += PlayersEventHandler;
		}

		public override void Destroy()
		{
			// Guard keeps a second Destroy call from unsubscribing and destroying twice.
			if (destroyed) return;

			PlayersSystem.PlayersEvent -= PlayersEventHandler;
			base.Destroy();
		}

		void Reset()
		{
			isLocked = !Achievements.IsShipUnlocked(shipType);
			icoLocked.SetActive(isLocked);
			// Dims the ship image to 35% alpha while locked. Only alpha changes; the sprite's
			// current RGB is kept.
			_shipImg.color = _shipImg.color.CloneAndChangeAlpha(isLocked ? 0.35f : 1f);
			_txtTitle.color = PlayersSystem.currPlayer.shipType == shipType ? _TitleHighlightColor : _TitleDefColor;
			_txtTitle.Commit();
		}

		void PlayersEventHandler(PlayersEventArgs e)
		{
			// Other player events are ignored; only these two can change lock state or highlight.
			switch (e.type) {
			case PlayersEventArgs.EType.CurrPlayerChanged:
			case PlayersEventArgs.EType.PlayerShipChanged:
				Reset();
				break;
			}
		}
	}
}
