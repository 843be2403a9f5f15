/*
 * Keeps the player's score and statistics for the current run and for all runs, and turns gameplay
 * happenings into stat counts, points and StatsEvent broadcasts. Init loads the current player's
 * stats and subscribes handlers to game, player, gameplay, city, ship and bonus events. Those
 * handlers update the shared static StatsManager, which is reset after each level load. At game
 * over, StoreFinalStats folds the run into totals and maxima and saves them. A coroutine adds one
 * second of flight time per tick from when Running follows Startup until a level load or a crash
 * state stops it.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameCore.Extensions;
using UnityEngine;

namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	public class StatsAndAchievementsSystem : MonoBehaviour, ISystem
	{
		/// <summary>
		/// Raised through DispatchStatsEvent for every score change, bonus, milestone, reload and
		/// elapsed second.
		/// </summary>
		public static event StatsEventDelegate StatsEvent;
		/// <summary>
		/// IsLocked compares the Pro high score against this value to decide whether Paranoid is
		/// playable.
		/// </summary>
		public const int MinProScoreToUnlockParanoid = 200000;

		/// <summary>
		/// Base point values. The per-action ones are scaled by BonusSystem.totalMultiplier when
		/// awarded, but the three distance-milestone bonuses are added unscaled.
		/// </summary>
		public static readonly ObscuredInt PointsXDistanceUnit = 100;
		public static readonly ObscuredInt PointsXGapJumped = 400;
		public static readonly ObscuredInt PointsXWallJumped = 400;
		public static readonly ObscuredInt PointsXDividerEvaded = 700;
		public static readonly ObscuredInt PointsXWallSmashed = 300;
		public static readonly ObscuredInt PointsXDividerSmashed = 500;
		public static readonly ObscuredInt PointsXRuleBreakingAvoidance = 4000;
		public static readonly ObscuredInt PointsXEach100Distance = 2000;
		public static readonly ObscuredInt PointsXEach500Distance = 10000;
		public static readonly ObscuredInt PointsXEach1000Distance = 20000;

		/// <summary>
		/// Distance units added for each block the ship passes in Normal state.
		/// </summary>
		private static readonly ObscuredInt _DistanceXBlock = 1;
		/// <summary>
		/// Indexed by (int)ComboType, so entry order must match that enum. Index 0 gives no points,
		/// and a combo value outside 0..12 throws an index error in ComboGot.
		/// </summary>
		private readonly int[] _pointsXComboType = new int[] {
			0,
			600 /* TypeA */, 
			400 /* TypeB */,
			800 /* TypeC */,
			500 /* TypeF */,
			700 /* TypeG */,
			400 /* TypeH */,
			600 /* TypeI */,
			800 /* TypeJ */,
			400 /* TypeK */,
			600 /* TypeL */,
			500 /* TypeM */,
			400 /* TypeN */
		};

		/// <summary>
		/// Static and shared, so every instance and every static method read and write the same
		/// stats.
		/// </summary>
		public static StatsManager stats	= new StatsManager();
		public static bool showFriendsOnlyScores;

		/// <summary>
		/// Does nothing when no listener is subscribed.
		/// </summary>
		public static void DispatchStatsEvent( StatsEventArgs e )
		{
			if ( StatsEvent != null )
				StatsEvent( e );
		}
		/// <summary>
		/// Stats are loaded only when a current player exists. The per-run values are then cleared
		/// and achievements rebuilt before any event handler can fire.
		/// </summary>
		public void Init()
		{
			if ( PlayersSystem.currPlayer != null )
				SaveManager.LoadStats( PlayersSystem.currPlayer );
			//
			stats.ResetCurrentStats();
			Achievements.Recalculate();
			//
			Game.GameEvent += this.GameEventHandler;
			PlayersSystem.PlayersEvent += this.PlayersEventHandler;
			GameplaySystem.GameplayEvent += this.GameplayEventHandler;
			CitySystem.CityEvent += this.CityEventHandler;
			PlayerShip.PlayerShipEvent += this.PlayerShipEventHandler;
			BonusSystem.BonusEvent += this.BonusEventHandler;
		}

		/// <summary>
		/// Each tick adds one second to both the run time and the lifetime time. It loops until
		/// StopAllCoroutines is called.
		/// </summary>
		private IEnumerator TimeCountCoroutine()
		{
			while ( true ) {
				yield return new WaitForSeconds( 1 );
				stats.SetCurrTimeFlown( stats.GetCurrTimeFlown() + 1 );
				stats.SetTotTimeFlown( stats.GetTotTimeFlown() + 1 );
				DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.TimeUnitElapsed ) );
			}
		}

		public static void Reset()
		{
			stats.Reset();
			Achievements.Reset();
		}

		/// <summary>
		/// Only Paranoid can be locked, and the options flag or the cheat player name unlock
		/// everything. currPlayer must be non-null unless unlockAllModes is true, because of
		/// short-circuit evaluation. Example: a Pro high score of 199999 keeps Paranoid locked,
		/// while 200000 unlocks it.
		/// </summary>
		public static bool IsLocked( GameDifficulty mode )
		{
			if ( Vars.options.unlockAllModes  || PlayersSystem.currPlayer.name == CheatsIds.UnlockAllPlayerName ) return false;
			switch ( mode ) {
				case GameDifficulty.Paranoid:
					return stats.GetHighScore( GameDifficulty.Pro ) < MinProScoreToUnlockParanoid;
				default:
					return false;
			}
		}

		/// <summary>
		/// Totals and maxima are updated before Achievements.Recalculate so achievements see this
		/// run. Saving comes last and is skipped in debug mode.
		/// </summary>
		private void StoreFinalStats()
		{
			stats.SetTotRuns( stats.GetTotRuns() + 1 );
			// The total is widened to long before the run score is added, then stored back as
			// ulong.
			stats.SetTotScore( ( ulong ) ( ( long ) stats.GetTotScore() + stats.GetCurrScore() ) );
			// High score
			if ( stats.GetCurrScore() > stats.GetHighScore() ) stats.SetHighScore( stats.GetCurrScore() );
			// Distance flown
			if ( stats.GetCurrDistanceFlown() > stats.GetMaxDistanceFlown() ) stats.SetMaxDistanceFlown( stats.GetCurrDistanceFlown() );
			// Speedfreaks
			if ( stats.GetCurrSpeedfreaks() > stats.GetMaxSpeedfreaks() ) stats.SetMaxSpeedfreaks( stats.GetCurrSpeedfreaks() );
			// Time flown
			if ( stats.GetCurrTimeFlown() > stats.GetMaxTimeFlown() ) stats.SetMaxTimeFlown( stats.GetCurrTimeFlown() );
			//
			Achievements.Recalculate();
			if ( Vars.options.isDebugMode == false ) SaveManager.SaveStats( PlayersSystem.currPlayer );
		}

		/// <summary>
		/// Milestones are counted in hundreds of distance. For example, going from 99 to 100 gives
		/// hundreds of 0→1, which triggers the 100 bonus. Going from 499 to 500 gives hundreds of
		/// 4→5, and (int)(5*0.2)=1 beats (int)(4*0.2)=0, so the 500 bonus fires. At 1000, the 100,
		/// 500 and 1000 bonuses all fire together.
		/// </summary>
		private void IncreaseCurrentFlownDistance( int distanceUnits )
		{
			int prevDistanceMultipliersPassed = ( int ) ( stats.GetCurrDistanceFlown() * 0.01f );
			//
			stats.SetCurrDistanceFlown( stats.GetCurrDistanceFlown() + distanceUnits );
			stats.SetTotDistanceFlown( stats.GetTotDistanceFlown() + distanceUnits );
			IncreaseScoreBy( ( int ) ( PointsXDistanceUnit * BonusSystem.totalMultiplier ) ); // Calculated here, for performance sake
			// 
			int newDistanceMultipliersPassed = ( int ) ( stats.GetCurrDistanceFlown() * 0.01f ); // Reachead new multipliers
			// Requiring at least 1 keeps the first units of a run from counting as a milestone.
			if ( newDistanceMultipliersPassed >= 1 && newDistanceMultipliersPassed > prevDistanceMultipliersPassed ) { // +100 reached
				IncreaseScoreBy( PointsXEach100Distance );
				DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.DistanceMultiplier100Reached ) );
			}
			if ( ( int ) ( newDistanceMultipliersPassed * 0.2f ) > ( int ) ( prevDistanceMultipliersPassed * 0.2f ) ) {
				IncreaseScoreBy( PointsXEach500Distance );
				DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.DistanceMultiplier500Reached ) );
			}
			if ( ( int ) ( newDistanceMultipliersPassed * 0.1f ) > ( int ) ( prevDistanceMultipliersPassed * 0.1f ) ) {
				IncreaseScoreBy( PointsXEach1000Distance );
				DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.DistanceMultiplier1000Reached ) );
			}
		}

		/// <summary>
		/// Each bonus method below follows the same pattern: bump the run and lifetime counters,
		/// award points scaled by the current multiplier, then broadcast the matching event.
		/// </summary>
		private void GapJumped()
		{
			// Stats
			stats.SetCurrJumpGapBonuses( stats.GetCurrJumpGapBonuses() + 1 );
			stats.SetTotJumpGapBonuses( stats.GetTotJumpGapBonuses() + 1 );
			// Points
			IncreaseScoreBy( ( int ) ( PointsXGapJumped * BonusSystem.totalMultiplier ) );
			//
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.JumpGapBonusCaught ) );
		}

		private void WallJumped()
		{
			// Stats
			stats.SetCurrJumpWallBonuses( stats.GetCurrJumpWallBonuses() + 1 );
			stats.SetTotJumpWallBonuses( stats.GetTotJumpWallBonuses() + 1 );
			// Points
			IncreaseScoreBy( ( int ) ( PointsXWallJumped * BonusSystem.totalMultiplier ) );
			// 
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.JumpWallBonusCaught ) );
		}

		private void DividerEvaded()
		{
			// Stats
			stats.SetCurrEvadeDividerBonuses( stats.GetCurrEvadeDividerBonuses() + 1 );
			stats.SetTotEvadeDividerBonuses( stats.GetTotEvadeDividerBonuses() + 1 );
			// Points
			IncreaseScoreBy( ( int ) ( PointsXDividerEvaded * BonusSystem.totalMultiplier ) );
			//
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.EvadeDividerBonusCaught ) );
		}

		private void WallSmashed()
		{
			// Stats
			stats.SetCurrSmashWallBonuses( stats.GetCurrSmashWallBonuses() + 1 );
			stats.SetTotSmashWallBonuses( stats.GetTotSmashWallBonuses() + 1 );
			// Points
			IncreaseScoreBy( ( int ) ( PointsXWallSmashed * BonusSystem.totalMultiplier ) );
			//
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.SmashWallBonusCaught ) );
		}

		private void DividerSmashed()
		{
			// Stats
			stats.SetCurrSmashDividerBonuses( stats.GetCurrSmashDividerBonuses() + 1 );
			stats.SetTotSmashDividerBonuses( stats.GetTotSmashDividerBonuses() + 1 );
			// Points
			IncreaseScoreBy( ( int ) ( PointsXDividerSmashed * BonusSystem.totalMultiplier ) );
			//
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.SmashDividerBonusCaught ) );
		}

		/// <summary>
		/// Awards points only; no counter is kept for this bonus.
		/// </summary>
		private void RuleBreakingAvoidance()
		{
			IncreaseScoreBy( ( int ) ( PointsXRuleBreakingAvoidance * BonusSystem.totalMultiplier ) );
			//
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.RuleBrakingAvoidance ) );
		}

		/// <summary>
		/// Counts only and awards no points. StoreFinalStats later compares the run count against
		/// the stored maximum.
		/// </summary>
		private void SpeedfreakComplete()
		{
			stats.SetCurrSpeedfreaks( stats.GetCurrSpeedfreaks() + 1 );
			stats.SetTotSpeedfreaks( stats.GetTotSpeedfreaks() + 1 );
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.SpeedfreakComplete ) );
		}

		/// <summary>
		/// Also tracks the highest combo multiplier seen this run.
		/// </summary>
		private void ComboGot( ComboType comboType )
		{
			IncreaseScoreBy( ( int ) ( _pointsXComboType[( int ) comboType] * BonusSystem.totalMultiplier ) );
			// Set max multiplier reached
			if ( stats.GetCurrMaxMultiplier() < BonusSystem.comboMultiplier ) stats.SetCurrMaxMultiplier( BonusSystem.comboMultiplier ); // Max multiplier reached
		}

		#region Internal Methods

		/// <summary>
		/// Every award passes through here, so the score is passed through RoundToNearestTenth and
		/// a CurrentStatsChange event is sent each time.
		/// </summary>
		private void IncreaseScoreBy( int amount )
		{
			stats.SetCurrScore( ( stats.GetCurrScore() + amount ).RoundToNearestTenth( ) );
			DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.CurrentStatsChange ) );
		}

		#endregion

		#region Event Listeners

		private void GameEventHandler( GameEventArgs e )
		{
			switch ( e.type ) {
				case GameEventArgs.EType.LoadLevel:
					// Stops the flight-time counter before the level changes.
					StopAllCoroutines();
					break;
				case GameEventArgs.EType.LevelWasLoaded:
					// Clears per-run values only after the new level has loaded.
					stats.ResetCurrentStats();
					break;
				default:
					break;
			}
		}

		private void PlayersEventHandler( PlayersEventArgs e )
		{
			switch ( e.type ) {
				case PlayersEventArgs.EType.CurrPlayerChanged:
					// Reloads the new player's stats, rebuilds achievements, and tells listeners
					// that every shown value may have changed.
					SaveManager.LoadStats( PlayersSystem.currPlayer );
					Achievements.Recalculate();
					DispatchStatsEvent( new StatsEventArgs( StatsEventArgs.EType.StatsReloaded ) );
					break;
				default:
					break;
			}
		}

		private void GameplayEventHandler( GameplayEventArgs e )
		{
			switch ( e.type ) {
				case GameplayEventArgs.EType.GameplayStateChange:
					switch ( GameplaySystem.gameplayState ) {
						case GameplayState.Running:
							// The timer starts only on the Startup→Running transition. Entering
							// Running from any other state leaves the existing counter alone
							// rather than starting a second one.
							if ( GameplaySystem.prevGameplayState == GameplayState.Startup ) StartCoroutine( TimeCountCoroutine() );
							break;
						case GameplayState.GameOver:
							StoreFinalStats();
							break;
						default:
							break;
					}
					break;
				case GameplayEventArgs.EType.RunningStateChange:
					// A speedfreak counts as complete only when the state returns from SpeedFreak
					// to Normal.
					if ( GameplaySystem.prevRunningState == RunningState.SpeedFreak && GameplaySystem.runningState == RunningState.Normal ) {
						SpeedfreakComplete();
					}
					break;
				default:
					break;
			}
		}

		private void CityEventHandler( CityEventArgs e )
		{
			switch ( e.type ) {
				case CityEventArgs.EType.CityChangeStart:
					// Cities are counted only on Hard, Pro and Insane. The per-city counter is
					// indexed by city type and saved at once.
					switch ( Vars.options.gameDifficulty ) {
						case GameDifficulty.Hard:
						case GameDifficulty.Pro:
						case GameDifficulty.Insane:
							// Increase cities unlocked
							stats.generalStats.unlockedCities[( int ) CitySystem.currCity.type]++;
							SaveManager.SaveUnlockedCities( PlayersSystem.currPlayer );
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}

		private void PlayerShipEventHandler( PlayerShipEventArgs e )
		{
			switch ( e.type ) {
				case PlayerShipEventArgs.EType.BlockChange:
					// No previous block exists on the first change of a run, so nothing is
					// awarded.
					BlockData prevPlayerBlock = GameplaySystem.playerShip.prevBlockData;
					if ( prevPlayerBlock == null ) break;
					// Distance accrues only in Normal state, but the bonus checks below run in any
					// state.
					if ( GameplaySystem.playerShip.state == PlayerShipState.Normal ) IncreaseCurrentFlownDistance( _DistanceXBlock );
					// A gap takes precedence over any prop. Alternate walls and dividers pay only
					// when they were smashed.
					if ( prevPlayerBlock.blockType == BlockType.Gap ) GapJumped();
					else switch ( prevPlayerBlock.prop ) {
						case PropType.Wall:
							WallJumped();
							break;
						case PropType.Divider:
							DividerEvaded();
							break;
						case PropType.AltWall:
							if ( prevPlayerBlock.propSmashed ) WallSmashed();
							break;
						case PropType.AltDivider:
							if ( prevPlayerBlock.propSmashed ) DividerSmashed();
							break;
						default:
							break;
					}
					break;
				case PlayerShipEventArgs.EType.RuleBreakingAvoidance:
					RuleBreakingAvoidance();
					break;
				case PlayerShipEventArgs.EType.StateChange:
					switch ( e.target.state ) {
						case PlayerShipState.Falling:
						case PlayerShipState.Exploding:
						case PlayerShipState.Ensnaring:
							// Any of these crash states stops the flight-time counter.
							StopAllCoroutines();
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}

		private void BonusEventHandler( BonusEventArgs e )
		{
			switch ( e.type ) {
				case BonusEventArgs.EType.ComboGot:
					ComboGot( e.comboType );
					break;
				case BonusEventArgs.EType.SpeedMultiplierChanged:
					// The lifetime maximum is checked only when the run maximum rises.
					if ( BonusSystem.speedMultiplier > stats.GetCurrMaxSpeedMultiplier() ) {
						stats.SetCurrMaxSpeedMultiplier( BonusSystem.speedMultiplier );
						// Max multiplier
						if ( BonusSystem.speedMultiplier > stats.GetMaxSpeedMultiplier() ) stats.SetMaxSpeedMultiplier( BonusSystem.speedMultiplier );
					}
					break;
				default:
					break;
			}
		}

		#endregion
	}
}
