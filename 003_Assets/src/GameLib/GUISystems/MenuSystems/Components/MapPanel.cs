/*
 * Panel showing a map texture that is built when the player ship starts exploding, with buttons to
 * save it as a PNG and to toggle a full-screen zoom. Start records the original positions of the
 * panel, title, buttons and map so Zoom can restore them: the panel as a world position, the
 * others as local positions. A highscore-submit menu event on screens wider than 800 shifts the
 * panel right and updates the stored position, so unzooming returns there. Handlers are hooked in
 * Awake and removed in Destroy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Holoville.GameCore;
using Holoville.GameCore.Enums;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class MapPanel : ABSDestroyableMonoBehaviour
	{
		[SerializeField] Transform _map;
		[SerializeField] HOtk2dButton _btSave;
		[SerializeField] HOtk2dButton _btZoom;
		[SerializeField] Transform _title;

		bool _isZoomed;
		Texture2D _mapTex;
		Transform _trans;
		Vector2 _orSize;
		Vector3 _mapOrScale;
		IHOtk2dSlicedSprite _mapContainerSprite;
		readonly Dictionary<Transform, Vector3> _transToOrPosition = new Dictionary<Transform, Vector3>(4);

		void Awake()
		{
			PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
			GameoverPanel.MenuEvent += MenuEventHandler;
			_btSave.Press += ButtonEventHandler;
			_btZoom.Press += ButtonEventHandler;
		}

		void Start()
		{
			_trans = transform;
			_mapOrScale = _map.localScale;
			_mapContainerSprite = GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
			_orSize = _mapContainerSprite.dimensions;
			_transToOrPosition.Add(_trans, _trans.position);
			_transToOrPosition.Add(_title, _title.localPosition);
			_transToOrPosition.Add(_btSave.trans, _btSave.trans.localPosition);
			_transToOrPosition.Add(_btZoom.trans, _btZoom.trans.localPosition);
			_transToOrPosition.Add(_map, _map.localPosition);
		}

		public override void Destroy()
		{
			if (destroyed) return;

			PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
			GameoverPanel.MenuEvent -= MenuEventHandler;
			_btSave.Press -= ButtonEventHandler;
			_btZoom.Press -= ButtonEventHandler;
			base.Destroy();
		}

		void DrawMap()
		{
			// The map quad's current X scale is passed in, with 256 on mobile platforms instead of
			// 2048 as the second argument.
			_mapTex = MapSystem.CreateMapTexture((int)_map.localScale.x, GameInfo.genericPlatformType == GenericPlatformType.Mobile ? 256 : 2048);
			_map.renderer.material.mainTexture = _mapTex;
		}

		void SaveMap()
		{
			byte[] bytes = (_map.renderer.sharedMaterial.mainTexture as Texture2D).EncodeToPNG();
			string path = Application.persistentDataPath + "/goscurry_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".png";
			FileStream file = File.Open(path, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(file);
			writer.Write(bytes);
			file.Close();
			GUISystem.ShowPopupDialog("Map saved in\n" + path, null, false);
		}

		void Zoom()
		{
			_isZoomed = !_isZoomed;
			if (_isZoomed) {
				_mapContainerSprite.dimensions = new Vector2(ScreenManager.screenWidth, ScreenManager.screenHeight);
				_trans.position = new Vector3(ScreenManager.screenCenterX, ScreenManager.screenCenterY, _trans.position.z);
				_btSave.trans.SetLocalPositionY(-ScreenManager.screenCenterY + 19);
				_btZoom.trans.SetLocalPositionY(-ScreenManager.screenCenterY + 19);
				_title.SetLocalPositionY(_btSave.trans.localPosition.y + 38f);
				// The map side is the container height minus 35. For example, a 600-pixel-high
				// screen gives a scale of 565 on both axes.
				int mapSize = (int)(_mapContainerSprite.dimensions.y - 35f);
				_map.localScale = new Vector3(mapSize, mapSize, 1f);
				_map.SetLocalPositionY(15f);
			} else {
				_mapContainerSprite.dimensions = _orSize;
				// The stored world position is restored, but the current Z is kept, since the
				// button handler may have changed it.
				float z = _trans.position.z;
				_trans.position = _transToOrPosition[_trans];
				_trans.SetPositionZ(z);
				_btSave.trans.SetLocalPositionY(_transToOrPosition[_btSave.trans].y);
				_btZoom.trans.SetLocalPositionY(_transToOrPosition[_btZoom.trans].y);
				_title.SetLocalPositionY(_transToOrPosition[_title].y);
				_map.localScale = _mapOrScale;
				_map.SetLocalPositionY(_transToOrPosition[_map].y);
			}
			// Uses trilinear filtering when the texture is larger than the displayed map and point
			// filtering otherwise. For example, a 2048 texture on a 565 map is trilinear.
			_mapTex.filterMode = _mapTex.width > _map.localScale.x ? FilterMode.Trilinear : FilterMode.Point;
		}

		void PlayerShipEventHandler(PlayerShipEventArgs e)
		{
			if (e.type != PlayerShipEventArgs.EType.StateChange) return;
			if (e.target.state != PlayerShipState.Exploding) return;

			DrawMap();
		}

		void MenuEventHandler(MenuEventArgs e)
		{
			if (e.type != MenuEventArgs.EType.SubmitHighscore) return;

			if (ScreenManager.screenWidth > 800) {
				// Shifts right by half the width beyond 800, capped at 70. A 1000-wide screen
				// gives min(70, 100) = 70; a 900-wide one gives 50.
				_trans.ShiftPositionX(Mathf.Min(70, (int)((ScreenManager.screenWidth - 800) * 0.5f)));
				_transToOrPosition[_trans] = _trans.position;
			}
		}

		void ButtonEventHandler(HOtk2dButtonEvent e)
		{
			if (e.type != HOtk2dButtonEventType.Release) return;
			// Every release pushes the panel to local Z -10 before acting on the button.
			_trans.SetLocalPositionZ(-10f);
			if (e.target == _btSave) {
				SaveMap();
				return;
			}
			if (e.target == _btZoom) Zoom();
		}
	}
}
