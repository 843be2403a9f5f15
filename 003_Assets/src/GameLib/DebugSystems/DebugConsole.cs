/*
 * Draws a debug overlay using Unity's immediate-mode GUI: a box in a 280-pixel-wide column on the
 * left edge, centered vertically. It has content only while the game state is GameplayLevel. In
 * that state it shows the ship speed, world difficulty and chain counters, and details of the
 * block the player ship is in.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.GUISystems.MenuSystems;

using UnityEngine;

namespace Holoville.GameLib.DebugSystems
{
/// <summary>
/// Debug system.
/// </summary>
public class DebugConsole:MonoBehaviour
{
	/// <summary>
	/// Set on the first OnGUI call, so the label style is built only once, when GUI.skin can be
	/// read.
	/// </summary>
	bool _guiSet;
	GUIStyle _labelStyle;
	/// <summary>
	/// Cache for the lookup below, so the scene search does not run on every OnGUI call.
	/// </summary>
	WorldSystem _fooWorldSystem;

	/*		----------------------------------------------------------------------------------------------------------
	 *		GETS / SETS
	 *		----------------------------------------------------------------------------------------------------------
	 */
	#region gets/sets

	PlayerShip _playerShip { get{ return GameplaySystem.playerShip; }}
	Block _currBlock { get{ return _playerShip.currentBlock; }}
	WorldSystem _worldSystem { get{
		// Unity's null test is also true for a destroyed object. The search runs again if nothing
		// was found before or the cached system is gone.
		if ( _fooWorldSystem == null ) _fooWorldSystem = FindObjectOfType(typeof(WorldSystem)) as WorldSystem;
		return _fooWorldSystem;
	}}

	#endregion





	/*		----------------------------------------------------------------------------------------------------------
	 *		OP
	 *		----------------------------------------------------------------------------------------------------------
	 */
	#region op

	void OnGUI()
	{
		if ( !_guiSet ) {
			_guiSet = true;
			_labelStyle = new GUIStyle(GUI.skin.label);
			_labelStyle.padding = new RectOffset(0, 0, 0, 0);
			_labelStyle.margin = new RectOffset(0, 0, 0, 0);
			_labelStyle.clipping = TextClipping.Overflow;
		}
		// The area starts 5 pixels from the top-left corner and spans the full screen height.
		GUILayout.BeginArea(new Rect(5, 5, 280, Screen.height));
		// Together with the FlexibleSpace after the box, this centers the box vertically inside
		// the area.
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUI.skin.box);
		// Any other game state leaves the box empty.
		switch ( Vars.gameState ) {
		case GameState.GameplayLevel:
			GUILayout.Label("Speed: " + GameplaySystem.playerShip.speed, _labelStyle);
			GUILayout.Label("Global/CurrChain Difficulty: " + _worldSystem.worldData.globalDifficulty + "/" + _worldSystem.worldData.currChainDifficulty, _labelStyle);
			GUILayout.Label("Tot chains created: " + _worldSystem.worldData.totChainsCreated, _labelStyle);
			GUILayout.Label("Farthest block data ID: " + _worldSystem.worldData.farthestBlockDataId, _labelStyle);
			GUILayout.Label("Farthest block ID: " + _worldSystem.world.farthestBlockId, _labelStyle);
			// The ship may not be in a block yet, so the block fields are shown only when there is
			// one.
			if ( _currBlock != null ) {
				GUILayout.Label("Current general direction: " + _currBlock.data.generalDirection, _labelStyle);
				GUILayout.Label("Current block ID: " + _currBlock.data.id, _labelStyle);
				GUILayout.Label("Current block feature: " + _currBlock.data.specialFeature, _labelStyle);
				if ( _currBlock.data.specialFeature == BlockSpecialFeatureType.SpeedFreakMode ) {
					GUILayout.Label("Speedfreak block ID: " + _currBlock.data.speedFreakId, _labelStyle);
					// speedFreakId is used as this block's offset into its speed-freak segment.
					// For example, block id 120 with speedFreakId 5 gives start 115, and a segment
					// length of 20 gives end 135.
					int startBlockId = _currBlock.data.id - _currBlock.data.speedFreakId;
					int endBlockId = startBlockId + _currBlock.data.speedFreakSegmentLength;
					GUILayout.Label("Speedfreak mode start/end: " + startBlockId + "/" + endBlockId, _labelStyle);
				}
			}
			break;
		}
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}

	#endregion
}
}
