using System.Collections.Generic;
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.HOPoolOperatorV2;
using UnityEngine;
using Debug=Holoville.HOTools.Debug;

namespace Holoville.GameLib.GameplaySystems
{
	/// <summary>
	/// Manages bonus combos and speed/combo multiplier.
	/// It also listens to playerShip events to calculate multipliers.
	/// </summary>
	public class BonusSystem:ABSDestroyableMonoBehaviour, ITemporalSystem {
		/// <summary>
		/// The max speed multiplier you can get with speed.
		/// For example: if set to 10 the actual multiplier can range from 1 to 10.  
		/// </summary>
		public const float MaxSpeedMultiplier = 10f;
		/// <summary>
		/// The minimum multiplier when you don't have a combo. Should always be 1.
		/// </summary>
		public const int IdleComboMultiplier = 1;
		private const int _MaxIdleCombosBeforeCanceling = 5;
		private const int _MultiplierIncreaseXCombo = 1;
		private const int _MaxMultiplier = 10;
		/// <summary>
		/// Indexed by (int)ComboType. Index 0 is None, so adding or reordering ComboType values
		/// needs the same change here.
		/// </summary>
		private readonly string[] _comboTypeToDescription = new string[]{ // <<< IT HAS TO FOLLOW THE EXACT ORDER OF ComboType!!!
			"",
			"CLOSE\nCALL!", "READY\nTO\nDANCE", "IMPRES\nSIVE!!!", "HEAD\nAHEAD", "SNAKE\nMASTER!",
			"GOAT\nHERO!", "UNSTOP\nPABLE!", "CONTOR\nSIONIST!", "SPEED\nWORM!", "NINJA\nVIKING!",
			"DRUNK\nMASTER", "BARBARIAN!"
		};
		private const int _MaxBlockDataHistoryCount = 5;
		private readonly List<BlockData> _blockDataHistory = new List<BlockData>(_MaxBlockDataHistoryCount);
		private int _idleComboCount;
		
		// EVENTS
		public static event BonusEventDelegate BonusEvent;
		public static void DispatchComboEvent(BonusEventArgs e) { if (BonusEvent != null) BonusEvent(e); }
		
		// GETSET
	    /// <summary>
	    /// The fixed speed multiplier ranging from 1 (minBaseSpeed) to MaxSpeedMultiplier (maxBaseSpeed).
	    /// </summary>
        public static float speedMultiplier { get; private set; }
		/// <summary>
		/// The combo multiplier that is increased as we perform consecutive combos, ranging from 1 to maxMultiplier.
		/// </summary>
        public static int comboMultiplier { get; private set; }
		/// <summary>
		/// Indicates the current total multiplier
		/// </summary>
		public static float totalMultiplier { get { return speedMultiplier * comboMultiplier; } }
		/// <summary>
		/// Tells if we are in a <see cref="Enums.ComboType">combo</see> state
		/// </summary>
		public bool isComboing { get; private set; }
		
		
		public void Init() {
		}
		
		// AWAKE/START/UPDATE ________________________

		void Start() {
			// These statics survive scene loads, so Start sets them back to their idle values.
			comboMultiplier = IdleComboMultiplier;
			speedMultiplier = 1;
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
		}
		
		// DESTROY ___________________________________
		
		/// <summary>
		/// Destroys the BonusSystem
		/// </summary>
		public override void Destroy() {
			// Prevents multiple-calls loops
			if (destroyed) return;
			// Destroy delegates
			PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
			// Destroy base
			base.Destroy();
		}
		
		// PRIVATE METHODS ___________________________	

		private void ShowScore(int multiplier) {
			Vector3 screenPos = CamerasSystem.gameplayCam.cam.WorldToScreenPoint(GameplaySystem.playerShip.trans.position);
			// Offsets the text 90 pixels on screen, on the side opposite the ship's travel.
			switch (GameplaySystem.playerShip.direction) {
				case Direction.Forward: screenPos.y -= 90f; break;
				case Direction.Left: screenPos.x += 90f; break;
				case Direction.Right: screenPos.x -= 90f; break;
				case Direction.Backward: screenPos.y += 90f; break;
			}
			Transform elem = HOPoolManager.Spawn(WorldElementsPoolId.BonusText, screenPos, Quaternion.identity, null);
			// ShowScore runs after the multiplier increase, so it is at least 2 and the color
			// index at least 0. Values past the end of the list use the last color.
			int colorIndex = comboMultiplier - 2;
			if (colorIndex > Vars.options.bonusScoreTextColors.Count-1) colorIndex = Vars.options.bonusScoreTextColors.Count-1;
			elem.GetComponent<BonusText>().Animate("X" + multiplier, Vars.options.bonusScoreTextColors[colorIndex]);
		}
		
		private void ShowComboMessage(ComboType comboType) {
			string msg = _comboTypeToDescription[(int)comboType];
			// Screen position
			Vector3 wPos = CamerasSystem.backgroundCam.cam.ScreenToWorldPoint(new Vector3(ScreenManager.screenCenterX, ScreenManager.screenCenterY, CamerasSystem.backgroundCam.trans.position.y - GameplaySystem.playerShip.trans.position.y + 1));
			Vector3 rot = new Vector3(90f, 0, 0);
			// && binds tighter than ||, so the StraightWithProps check applies only to the
			// SpeedFreak case. Hard and Training always rotate the message toward the ship's
			// direction.
			if (Vars.options.gameDifficulty == GameDifficulty.Hard || Vars.options.gameDifficulty == GameDifficulty.Training || GameplaySystem.runningState == RunningState.SpeedFreak && GameplaySystem.playerShip.currentBlock.data.speedFreakType == SpeedFreakType.StraightWithProps) {
				switch (GameplaySystem.playerShip.direction) {
					case Direction.Left: rot.y = -90; break;
	                case Direction.Right: rot.y = 90; break;
	                case Direction.Backward: rot.y = 180; break;
	                default:break;
				}
			}
			Transform elem = HOPoolManager.Spawn(WorldElementsPoolId.BonusTextMessage, wPos, Quaternion.Euler(rot), null);
			elem.GetComponent<BonusText>().Animate(msg, AtmosphereSystem.currAtmosphere.bonusMessageColor);
		}
		
		private void ShowSpecial() {
			Vector3 screenPos = CamerasSystem.gameplayCam.cam.WorldToScreenPoint(GameplaySystem.playerShip.trans.position);
			switch (GameplaySystem.playerShip.direction) {
				case Direction.Forward: screenPos.y -= 90f; break;
				case Direction.Left: screenPos.x += 90f; break;
				case Direction.Right: screenPos.x -= 90f; break;
				case Direction.Backward: screenPos.y += 90f; break;
			}
			Transform elem = HOPoolManager.Spawn(WorldElementsPoolId.BonusSpecial, screenPos, Quaternion.identity, null);
			elem.GetComponent<BonusText>().Animate(null, Color.white);
		}
        
		void ApplyCombo(ComboType comboType) {
			ShowComboMessage(comboType);
			ShowScore(comboMultiplier);
			DispatchComboEvent(new BonusEventArgs(BonusEventArgs.EType.ComboGot, comboType));
		}
		
		void CheckCombos(BlockData blockData) {
			// Add to history. If it didn't happen it means there's not enough history
			if (!AddBlockDataToHistory(blockData)) return;
			
			ComboType type = ComboType.None;
			// Check possible combos
			BlockData currData = _blockDataHistory[_MaxBlockDataHistoryCount-2];
			BlockData lastData = _blockDataHistory[_MaxBlockDataHistoryCount-3];
			BlockData lastLastData = _blockDataHistory[_MaxBlockDataHistoryCount-4];
			BlockData lastLastLastData = _blockDataHistory[_MaxBlockDataHistoryCount-5];
            switch (currData.blockType) {
                case BlockType.RoadCorner:
				case BlockType.RoadDualBranch:
					if (currData.speedFreakType == SpeedFreakType.CornersWithoutProps) type = ComboType.SpeedfreakTurn;
					else if (lastData.prop == PropType.Wall || lastData.blockType == BlockType.Gap) type = ComboType.JumpAndTurn;
					else if (lastData.prop == PropType.Divider) type = ComboType.EvadeAndTurn;
                    break;
                case BlockType.Gap:
					if (lastLastLastData.blockType == BlockType.Gap || lastLastLastData.prop == PropType.Wall) type = ComboType.MultiJump;
					else if (lastLastLastData.prop == PropType.Divider) type = ComboType.MultiEvadeAndJump;
					else if (lastLastData.blockType == BlockType.RoadCorner || lastLastData.blockType == BlockType.RoadDualBranch) type = ComboType.TurnAndJump;
					else if ((lastLastLastData.prop == PropType.AltWall || lastLastLastData.prop == PropType.AltDivider) && lastLastLastData.propSmashed) type = ComboType.SmashAndAvoid;
                    break;
            }
			// Prop combos are checked only when the block type gave no combo, so block-type rules
			// win.
			if (type == ComboType.None) switch (currData.prop) {
				case PropType.Divider:
					if (lastLastData.blockType == BlockType.RoadCorner || lastLastData.blockType == BlockType.RoadDualBranch) type = ComboType.TurnAndEvade;
					else if (lastLastLastData.blockType == BlockType.Gap || lastLastLastData.prop == PropType.Wall) type = ComboType.MultiJumpAndEvade;
					else if (lastLastLastData.prop == PropType.Divider) type = ComboType.MultiEvade;
					else if ((lastLastLastData.prop == PropType.AltDivider || lastLastLastData.prop == PropType.AltWall) && lastLastLastData.propSmashed) type = ComboType.SmashAndAvoid;
					break;
				case PropType.Wall:
					if (lastLastData.blockType == BlockType.RoadCorner || lastLastData.blockType == BlockType.RoadDualBranch) type = ComboType.TurnAndJump;
					else if (lastLastLastData.prop == PropType.Divider) type = ComboType.MultiEvadeAndJump;
					else if (lastLastLastData.blockType == BlockType.Gap || lastLastLastData.prop == PropType.Wall) type = ComboType.MultiJump;
					else if ((lastLastLastData.prop == PropType.AltDivider || lastLastLastData.prop == PropType.AltWall) && lastLastLastData.propSmashed) type = ComboType.SmashAndAvoid;
					break;
				case PropType.AltWall:
				case PropType.AltDivider:
					if ((lastLastLastData.prop == PropType.AltWall || lastLastLastData.prop == PropType.AltDivider) && lastLastLastData.propSmashed) type = ComboType.MultiSmash;
					else if (lastLastLastData.blockType == BlockType.Gap || lastLastLastData.prop == PropType.Wall || lastLastLastData.prop == PropType.Divider) type = ComboType.AvoidAndSmash;
					break;
			}
			if (type == ComboType.None) {
				// No combo (or didn't complete an existing one)
				if (isComboing) {
					// We're still in a combo
					if (_idleComboCount > _MaxIdleCombosBeforeCanceling) {
						// We've been idle for too long: cancel combo
						isComboing = false;
						comboMultiplier = IdleComboMultiplier;
						_idleComboCount = 0;
					}
					else _idleComboCount++;
				}
			} else {
				// Combo
				isComboing = true;
				_idleComboCount = 0;
				// Goes up by 1 per combo, capped at 10. For example, three combos in a row take it
				// from 1 to 4.
				comboMultiplier += _MultiplierIncreaseXCombo;
				if (comboMultiplier > _MaxMultiplier) comboMultiplier = _MaxMultiplier;
				ApplyCombo(type);
			}
		}
		
		/// <summary>
		/// Adds a new BlockData to the combo history list, bumping older items if necessary.
		/// Returns TRUE if an item is added or bumped, FALSE if only a mere add occurred and not enough blockData is available for checking combos
		/// </summary>
		private bool AddBlockDataToHistory(BlockData blockData) {
			int curr = _blockDataHistory.Count;
			if (curr < _MaxBlockDataHistoryCount) {
				_blockDataHistory.Add(blockData);
				return false;
			}
			// Update stack history
			for (int i = 0; i < curr - 1; ++i) {
				_blockDataHistory[i] = _blockDataHistory[i+1];
			}
			_blockDataHistory[curr-1] = blockData;
			return true;
		}
		
		// DELEGATES _________________________________
		
		private void PlayerShipEventHandler(PlayerShipEventArgs e) {
			switch (e.type) {
				case PlayerShipEventArgs.EType.BlockChange:
					// With no current block nothing is added to the history.
					if (GameplaySystem.playerShip.currentBlock == null) return;
					CheckCombos(GameplaySystem.playerShip.currentBlock.data);
					break;
				case PlayerShipEventArgs.EType.SpeedChange:
					// MaxSpeedMultiplier is used here as the speed span above MinSpeed. For
					// example, 5 over MinSpeed gives p 0.5 and a multiplier of 1 + 9 * 0.5 = 5.5,
					// and 10 or more over gives 10.
					float p = (GameplaySystem.playerShip.speed - PlayerShip.MinSpeed) / MaxSpeedMultiplier;
					if (p > 1) p = 1;
					speedMultiplier = 1 + 9 * p;
					DispatchComboEvent(new BonusEventArgs(BonusEventArgs.EType.SpeedMultiplierChanged, ComboType.None));
					break;
				case PlayerShipEventArgs.EType.RuleBreakingAvoidance:
					ShowSpecial();
					break;
			}
		}
	}
}
