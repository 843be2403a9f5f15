/*
 * A gameplay HUD showing distance, score, time, difficulty, player, a speed bar and animated bonus
 * counters. Start gathers component references through PrepareData, fills the first values and
 * subscribes to three static events. The event handlers then refresh single texts, and Destroy
 * unsubscribes and kills the tweens under both tween ids. Text meshes are pointed at two cloned
 * materials, so recoloring changes two materials plus a sprite list rather than every text.
 * SetColors and GetGeneralColor call PrepareData themselves when references are still null, so
 * they also work outside play mode.
 */
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.InterfaceSystems
{
	using HOTween = Holoville.HOTween.HOTween;

	/// <summary>
	/// Class that handles the gameplay interface.
	/// </summary>
	public class GameplayInterface : ABSDestroyableMonoBehaviour
	{
		/// <summary>
		/// This alpha replaces whatever alpha the color passed to SetColors carries.
		/// </summary>
		private const float _DefInterfaceTransparency = 0.43f;
		
		#region Serialized Vars
		[SerializeField] private GameObject _txtCurrDistanceGO;
		[SerializeField] private GameObject _txtMaxDistanceGO;
		[SerializeField] private GameObject _txtCurrScoreGO;
		[SerializeField] private GameObject _txtHighScoreGO;
		[SerializeField] private GameObject _txtTimeGO;
		[SerializeField] private GameObject _txtDifficultyGO;
		[SerializeField] private GameObject _txtSpeedMultiplierGO;
		[SerializeField] private GameObject _txtPlayerGO;
		[SerializeField] private GameObject _txtGapsJumpedGO;
		[SerializeField] private GameObject _txtWallsJumpedGO;
		[SerializeField] private GameObject _txtDividersEvadedGO;
		[SerializeField] private GameObject _txtWallsSmashedGO;
		[SerializeField] private GameObject _txtDividersSmashedGO;
		[SerializeField] private GameObject _txt100DistanceGO;
		[SerializeField] private GameObject _txt500DistanceGO;
		[SerializeField] private GameObject _txt1000DistanceGO;
		[SerializeField] private GameObject _speedbarGO;
		[SerializeField] private GameObject _avatarGO;
		[SerializeField] private Transform _arrowSpeed;

		[SerializeField] private GameObject[] _txtsWithVariableAlphaGOs; // Text that won't get a full alpha when the GUI color changes
		[SerializeField] private Transform[] _spritesWithoutVariableColor; // Sprites that won't get (or must lose) the general GUI color
		[SerializeField] private GameObject _touchOverlay; // Matches the overlay that appear if playing on onscreen controls, so the texts can be enabled/disabled together (useful for video recording)
		#endregion
		
		/// <summary>
		/// Every text mesh under this object; each one is given the colored material.
		/// </summary>
		private IHOtk2dTextMesh[] _txtsWithVariableColor;
		/// <summary>
		/// Texts not listed in _txtsWithVariableAlphaGOs; these are moved onto the material whose
		/// alpha is forced to 1.
		/// </summary>
		private List<IHOtk2dTextMesh> _txtsToKeepAtFullAlpha;
		/// <summary>
		/// Child sprites minus those listed in _spritesWithoutVariableColor; only these are tinted
		/// by SetColors.
		/// </summary>
		private IHOtk2dSprite[] _spritesWithVariableColor;
		
		private IHOtk2dTextMesh _txtCurrDistance, _txtMaxDistance;
		private IHOtk2dTextMesh _txtCurrScore, _txtHighScore;
		private IHOtk2dTextMesh _txtTime, _txtDifficulty, _txtSpeedMultiplier, _txtPlayer;
		private IHOtk2dTextMesh _txtGapsJumped, _txtWallsJumped, _txtDividersEvaded, _txtWallsSmashed, _txtDividersSmashed;
		private IHOtk2dTextMesh _txt100Distance, _txt500Distance, _txt1000Distance;
		private IHOtk2dSlicedSprite _speedbar;
		private IHOtk2dSprite _avatarSprite;
		/// <summary>
		/// Height of the speed bar as laid out, which stands for 100% speed.
		/// </summary>
		private float _defSpeedbarH;
		/// <summary>
		/// Resting x of the bonus texts, taken from the gaps-jumped text; every bonus animation
		/// first snaps its text back to this x.
		/// </summary>
		private float _defBonusX;
		/// <summary>
		/// Original shared material of the first text; it is only used as the source for the two
		/// copies below.
		/// </summary>
		private Material _fixedTextMaterial;
		private Material _coloredTextMaterial;
		private Material _coloredTextFullAlphaMaterial;

		#region Unity and GUI Methods
		private void Start()
		{
			PrepareData();

			RefreshMaxStats();
			RefreshCurrentStats();
			ResetBonuses();
			SetSpeedbar();
			_txtDifficulty.SetTextMesh(GameUtils.GetDifficultyDescription(Vars.options.gameDifficulty) + " MODE");
			
			// Hidden at start. Only turned on if touch is supported
			_touchOverlay.SetActive(false);

			// EVENT LISTENERS
			// COMMANDER
			Commander.GlobalCommand += GlobalCommandHandler;
			// On player ship event
			PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
			// On stats event
			StatsAndAchievementsSystem.StatsEvent += StatsEventHandler;
		}
		
		/// <summary>
		/// Sets this interface's colors.
		/// </summary>
		/// <param name="color">The color to set</param>
		/// <param name="tweenDuration">How many seconds to tween to the new color.
		/// Set to 0 to disable tweening (instant change)</param>
		public void SetColors(Color color, float tweenDuration = 0)
		{
			// Set transparency
			color.a = _DefInterfaceTransparency;

			// Kill any color tween
			HOTween.Complete(TweenId.GameplayInterfaceBonusEvent);
			// The running bonus animation jumps to its end state and any earlier color sequence is
			// dropped, so the new colors do not compete with an old tween.
			HOTween.Kill(TweenId.GameplayInterfaceChangeColors);
			
			// A null score text means PrepareData has not run yet.
			if (_txtCurrScore == null) PrepareData(); // For editor

			if (tweenDuration > 0) {
				// Every tween is inserted at time 0 so they all run in parallel. The sequence id
				// lets a later call or Destroy kill it.
				Sequence seq = new Sequence( new SequenceParms().IntId(TweenId.GameplayInterfaceChangeColors) );
				seq.Insert(0, HOTween.To(_coloredTextMaterial, tweenDuration, new TweenParms().Prop("color", color)));
				// Same RGB as the general color, but opaque.
				seq.Insert(0, HOTween.To(_coloredTextFullAlphaMaterial, tweenDuration, new TweenParms().Prop("color", color.CloneAndChangeAlpha(1f))));
				foreach (IHOtk2dSprite sprite in _spritesWithVariableColor) {
					seq.Insert(0, HOTween.To(sprite, tweenDuration, new TweenParms().Prop("color", color)));
				}
				seq.Play();
			} else {
				_coloredTextMaterial.color = color;
				_coloredTextFullAlphaMaterial.color = color.CloneAndChangeAlpha(1f);
				foreach (IHOtk2dSprite sprite in _spritesWithVariableColor) {
					sprite.color = color;
				}
			}
		}

		/// <summary>
		/// Returns the current general color.
		/// </summary>
		public Color GetGeneralColor()
		{
			if (_txtCurrScore == null) PrepareData(); // For editor
			return _txtCurrScore.color;
		}

		public override void Destroy()
		{
			if (destroyed) {
				return;
			}

			// The events are static, so they would keep calling this instance after destruction
			// unless removed.
			Commander.GlobalCommand -= GlobalCommandHandler;
			PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
			StatsAndAchievementsSystem.StatsEvent -= StatsEventHandler;
			HOTween.Kill(TweenId.GameplayInterfaceBonusEvent);
			HOTween.Kill(TweenId.GameplayInterfaceChangeColors);
			base.Destroy();
		}
		#endregion
		
		#region Methods
		// Gets all the necessary component references
		private void PrepareData()
		{
			_txtCurrDistance = _txtCurrDistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtMaxDistance = _txtMaxDistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtCurrScore = _txtCurrScoreGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtHighScore = _txtHighScoreGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtTime = _txtTimeGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtDifficulty = _txtDifficultyGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtSpeedMultiplier = _txtSpeedMultiplierGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtPlayer = _txtPlayerGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtGapsJumped = _txtGapsJumpedGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtWallsJumped = _txtWallsJumpedGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txtDividersEvaded = _txtDividersEvadedGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			// Smash counters exist only in Paranoid difficulty. Otherwise their objects are
			// destroyed and the fields stay null, which ResetBonuses checks.
			if (Vars.options.gameDifficulty == GameDifficulty.Paranoid) {
				_txtWallsSmashed = _txtWallsSmashedGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
				_txtDividersSmashed = _txtDividersSmashedGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			} else {
				Destroy(_txtWallsSmashedGO);
				Destroy(_txtDividersSmashedGO);
			}
			_txt100Distance = _txt100DistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txt500Distance = _txt500DistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_txt1000Distance = _txt1000DistanceGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			_speedbar = _speedbarGO.GetComponent(typeof(IHOtk2dSlicedSprite)) as IHOtk2dSlicedSprite;
			_avatarSprite = _avatarGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;

			// Captured before SetSpeedbar first shrinks the bar.
			_defSpeedbarH = _speedbar.dimensions.y;
			// Player data is read only at play time.
			if (Application.isPlaying) { // Avoid this part in editor
				_avatarSprite.SetSprite(PlayersSystem.currPlayer.avatarId);
				_txtPlayer.SetTextMesh(PlayersSystem.currPlayer.name);
			}
			
			Component[] comps = GetComponentsInChildren(typeof(IHOtk2dTextMesh));
			_txtsWithVariableColor = new IHOtk2dTextMesh[comps.Length];
			for (int i = 0; i < comps.Length; ++i) {
				_txtsWithVariableColor[i] = comps[i] as IHOtk2dTextMesh;
			}
			_txtsToKeepAtFullAlpha = new List<IHOtk2dTextMesh>(comps.Length); // Will contain the other texts that don't need a variable alpha
			for (int i = _txtsWithVariableColor.Length-1; i > -1; --i) {
				IHOtk2dTextMesh tMesh = _txtsWithVariableColor[i];
				// Backward iteration only reverses list order; membership is decided by whether
				// the text's GameObject appears in the serialized list.
				if (Array.IndexOf(_txtsWithVariableAlphaGOs, tMesh.gameObject) == -1) {
					_txtsToKeepAtFullAlpha.Add(tMesh);
				}
			}
			
			comps = GetComponentsInChildren(typeof(IHOtk2dSprite));
			// Sized as child sprites minus the excluded list, e.g. 10 sprites and 3 excluded give
			// 7 slots; c points at the last filled slot.
			_spritesWithVariableColor = new IHOtk2dSprite[comps.Length-_spritesWithoutVariableColor.Length];
			int c = -1;
			for (int i = 0; i < comps.Length; ++i) {
				var spr = comps[i] as IHOtk2dSprite;
				if (Array.IndexOf(_spritesWithoutVariableColor, spr.transform) == -1) {
					++c;
					_spritesWithVariableColor[c] = spr;
				}
			}
			
			_defBonusX = _txtGapsJumped.transform.position.x;

			_fixedTextMaterial = _txtsWithVariableColor[0].gameObject.renderer.sharedMaterial;
			// Copies are made so tinting never alters the original material that other renderers
			// may share.
			_coloredTextMaterial = new Material(_fixedTextMaterial);
			_coloredTextFullAlphaMaterial = new Material(_fixedTextMaterial);
			// Order matters: every text first gets the colored material, then the full-alpha
			// subset is switched over. Reversing the two loops would leave all texts on the
			// translucent material.
			foreach (IHOtk2dTextMesh txt in _txtsWithVariableColor) {
				txt.gameObject.renderer.sharedMaterial = _coloredTextMaterial;
			}
			
			for (int i = 0; i < _txtsToKeepAtFullAlpha.Count; ++i) {
				var tMesh = _txtsToKeepAtFullAlpha[i];
				tMesh.gameObject.renderer.sharedMaterial = _coloredTextFullAlphaMaterial;
			}
		}
		
		// Refreshes the current stats
		private void RefreshCurrentStats()
		{
			// "N0" prints a whole number with group separators, e.g. 12345.6 becomes "12,346"
			// under an English culture.
			_txtCurrDistance.SetTextMesh(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown().ToString("N0"));
			_txtCurrScore.SetTextMesh(StatsAndAchievementsSystem.stats.GetCurrScore().ToString("N0"));
		}
		// Refreshes the max stats
		private void RefreshMaxStats()
		{
			_txtMaxDistance.SetTextMesh(StatsAndAchievementsSystem.stats.GetMaxDistanceFlown().ToString("N0"));
			_txtHighScore.SetTextMesh(StatsAndAchievementsSystem.stats.GetHighScore().ToString("N0"));
		}
			
		// Resets bonuses text
		private void ResetBonuses()
		{
			_txtGapsJumped.SetTextMesh("FLIER X 0");
			_txtWallsJumped.SetTextMesh("GOAT X 0");
			_txtDividersEvaded.SetTextMesh("SNAKE X 0");
			_txt100Distance.SetTextMesh("TOURIST X 0");
			_txt500Distance.SetTextMesh("SERIOUS TRAVELLER X 0");
			_txt1000Distance.SetTextMesh("TRAVEL HERO X 0");
			if (_txtWallsSmashed != null) _txtWallsSmashed.SetTextMesh("RAM X 0");
			if (_txtDividersSmashed != null) _txtDividersSmashed.SetTextMesh("BULL X 0");
		}

		// Sets speedbar
		private void SetSpeedbar()
		{
			// "#.#" gives "X1.5" for 1.5 and "X2" for 2.
			_txtSpeedMultiplier.SetTextMesh("X" + BonusSystem.speedMultiplier.ToString("#.#"));
			// Example: a speed 5 above MinSpeed gives 0.5, so half height. The fraction is capped
			// at 1 but has no lower bound.
			float perc = (GameplaySystem.playerShip.speed-PlayerShip.MinSpeed) / 10; // With speed at 10 the bar will appear 100% full
			if (perc > 1) perc = 1;
			_speedbar.dimensions = new Vector2(_speedbar.dimensions.x, _defSpeedbarH * perc);
			// Bar color comes from the options gradient sampled at the same fraction.
			_speedbar.color = Vars.options.speedGUIGradient.Evaluate(perc);

			// Fix arrow position
			_arrowSpeed.SetLocalPositionY(_defSpeedbarH * perc + 1);	// The +1 is placed so the arrow doesn't clip 
																		// the bar when speed is at max even if the bar reaches 100%,
																		// because the bar has a more precise float position
		}

		// Animates the change of a bonus value
		private void AnimateBonusValueChange(IHOtk2dTextMesh txtBonus, string text)
		{
			Transform tr = txtBonus.transform;
			// Any earlier tween on this transform is finished first, then position and scale are
			// reset explicitly, so a quick second bonus starts from rest.
			HOTween.Complete(tr);
			Vector3 pos = tr.position;
			pos.x = _defBonusX;
			tr.position = pos;
			tr.localScale = Vector3.one;
			txtBonus.text = text;
			txtBonus.scale = Vector3.one;
			txtBonus.Commit();
			Sequence seqChangeValue = new Sequence( new SequenceParms().IntId(TweenId.GameplayInterfaceBonusEvent) );
			// From tweens start 50 units to the right and at 1.6 scale, then ease back to rest
			// over 0.35 s in parallel.
			seqChangeValue.Append(HOTween.From(tr, 0.35f, new TweenParms().Prop("position", new PlugVector3X(50, true)).Ease(EaseType.EaseOutQuad)));
			seqChangeValue.Insert(0, HOTween.From(txtBonus, 0.35f, new TweenParms().Prop("scale", new Vector3(1.6f, 1.6f, 1.6f)).Ease(EaseType.EaseOutQuad)));
			seqChangeValue.Play();
		}
		#endregion

		#region EVENT LISTENERS

		private void GlobalCommandHandler(GlobalCommandArgs e)
		{
			switch (e.type)
			{
			case GlobalCommandArgs.EType.ToggleGameplayUI:
				// Toggle game interface
				gameObject.SetActive(!gameObject.activeSelf);
				break;
			}
		}
		
		private void PlayerShipEventHandler( PlayerShipEventArgs e )
		{
			switch(e.type) {
			case PlayerShipEventArgs.EType.SpeedChange:
				SetSpeedbar();
				break;
			}
		}
		
		private void StatsEventHandler( StatsEventArgs e )
		{
			switch(e.type) {
			case StatsEventArgs.EType.CurrentStatsChange:
				RefreshCurrentStats();
				break;
			case StatsEventArgs.EType.TimeUnitElapsed:
				// Refreshed once per elapsed time unit rather than every frame.
				_txtTime.SetTextMesh(StatsAndAchievementsSystem.stats.GetCurrTimeFlown().SecondsToTime(false));
				break;
			case StatsEventArgs.EType.JumpGapBonusCaught:
				AnimateBonusValueChange(_txtGapsJumped, "FLIER X " + StatsAndAchievementsSystem.stats.GetCurrJumpGapBonuses());
				break;
			case StatsEventArgs.EType.JumpWallBonusCaught:
				AnimateBonusValueChange(_txtWallsJumped, "GOAT X " + StatsAndAchievementsSystem.stats.GetCurrJumpWallBonuses());
				break;
			case StatsEventArgs.EType.EvadeDividerBonusCaught:
				AnimateBonusValueChange(_txtDividersEvaded, "SNAKE X " + StatsAndAchievementsSystem.stats.GetCurrEvadeDividerBonuses());
				break;
			case StatsEventArgs.EType.SmashWallBonusCaught:
				AnimateBonusValueChange(_txtWallsSmashed, "RAM X " + StatsAndAchievementsSystem.stats.GetCurrSmashWallBonuses());
				break;
			case StatsEventArgs.EType.SmashDividerBonusCaught:
				AnimateBonusValueChange(_txtDividersSmashed, "BULL X " + StatsAndAchievementsSystem.stats.GetCurrSmashDividerBonuses());
				break;
			case StatsEventArgs.EType.DistanceMultiplier100Reached: // Don't use 100 or 500 or 1000 distance, because otherwise it would show more stuff in case special distances for competitions are used
				// The count comes from distance, e.g. 1234 flown gives 12 here, 2 for the 500 step
				// and 1 for the 1000 step.
				AnimateBonusValueChange(_txt100Distance, "TOURIST X " + (int)(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown()*0.01f));
				break;
			case StatsEventArgs.EType.DistanceMultiplier500Reached:
				AnimateBonusValueChange(_txt500Distance, "SERIOUS TRAVELLER X " + (int)(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown()*0.002f));
				break;
			case StatsEventArgs.EType.DistanceMultiplier1000Reached:
				AnimateBonusValueChange(_txt1000Distance, "TRAVEL HERO X " + (int)(StatsAndAchievementsSystem.stats.GetCurrDistanceFlown()*0.001f));
				break;
			}
		}
		#endregion
	}
}
