/*
 * Drives the player ship's trail renderers with two reusable HOTween sequences. One lengthens and
 * reshapes the normal trails while the game runs in SpeedFreak state. The other grows the boost
 * trails from zero up to their authored values, and deactivates them once it is rewound. Start
 * builds both sequences with AutoKill off so they can be replayed in either direction, then
 * subscribes to gameplay and ship events. The handlers play the sequences forward or backward, and
 * Destroy unsubscribes and kills them.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
  public class PlayerShipTrails : ABSDestroyableMonoBehaviour
  {
    #region serialized vars ////////////////////////////////////////////////////////

    [SerializeField]
    TrailRenderer[] _normalTrails;
    [SerializeField]
    TrailRenderer[] _boostTrails;

    #endregion

    #region private vars ////////////////////////////////////////////////////////

    /// <summary>
    /// Normal-trail tween: over 0.2s each trail moves to time 0.35, start width 0.8 and end width
    /// 0.04.
    /// </summary>
    Sequence _speedFreakTrailTween;
    Sequence _boostTrailTween;

    #endregion

    #region Unity fucntions ////////////////////////////////////////////

    void Start()
    {
      // SpeedFreak trail Tween
      _speedFreakTrailTween = new Sequence(new SequenceParms().AutoKill(false));
      foreach (TrailRenderer tr in _normalTrails) {
        // Every tween is inserted at time 0, so all trails animate in parallel.
        _speedFreakTrailTween.Insert(0,
                                     HOTween.HOTween.To(tr, 0.2f,
                                                        new TweenParms()
                                                       .Prop("time", 0.35f)
                                                       .Prop("startWidth", 0.8f)
                                                       .Prop("endWidth", 0.04f)
                                                       .Ease(EaseType.Linear)));
      }
      // Boost trail Tween
      _boostTrailTween = new Sequence(new SequenceParms()
                                     .AutoKill(false)
                                     .OnRewinded(() => {
                                       // Custom rewind: disable boost trails at the end
                                       foreach (TrailRenderer trail in _boostTrails) {
                                         // Runs when the sequence played backwards reaches its
                                         // start, so boost trails are hidden only after they have
                                         // shrunk to zero.
                                         trail.gameObject.SetActive(false);
                                       }
                                     }));
      // The authored values are read before zeroing. The tween then runs from zero up to them, so
      // a trail authored with time 0.5 animates from 0 to 0.5 over one second.
      float trailTime, trailStartWidth, trailEndWidth;
      foreach (TrailRenderer tr in _boostTrails) {
        // Store current trail values, and set them to 0 to create correct Tween
        trailTime = tr.time;
        trailStartWidth = tr.startWidth;
        trailEndWidth = tr.endWidth;
        tr.time = 0;
        tr.startWidth = tr.endWidth = 0;
        // Create Tween
        _boostTrailTween.Insert(0,
                                HOTween.HOTween.To(tr, 1,
                                                   new TweenParms()
                                                  .Prop("time", trailTime)
                                                  .Prop("startWidth", trailStartWidth)
                                                  .Prop("endWidth", trailEndWidth)
                                                  .Ease(EaseType.EaseOutQuad)));
        // Disable all boost trails
        tr.gameObject.SetActive(false);
      }

      // Register events
      GameplaySystem.GameplayEvent += GameplayEventHandler;
      PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
    }

    public override void Destroy()
    {
      if (destroyed) return;

      GameplaySystem.GameplayEvent -= GameplayEventHandler;
      PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
      // Null checks cover a Destroy that runs before Start has built the sequences.
      if (_speedFreakTrailTween != null) {
        _speedFreakTrailTween.Kill();
        _speedFreakTrailTween = null;
      }
      if (_boostTrailTween != null) {
        _boostTrailTween.Kill();
        _boostTrailTween = null;
      }

      base.Destroy();
    }
    #endregion

    #region Methods ////////////////////////////////////////////

    /// <summary>
    /// Trails must be active before PlayForward, because the rewind callback deactivates them.
    /// </summary>
    void EnableBoostTrails(bool doEnable)
    {
      foreach (TrailRenderer trail in _boostTrails) trail.gameObject.SetActive(doEnable);
    }

    #endregion

    #region Event handlers ////////////////////////////////////////////

    void GameplayEventHandler(GameplayEventArgs e)
    {
      switch (e.type) {
      case GameplayEventArgs.EType.RunningStateChange:
        if (GameplaySystem.runningState == RunningState.SpeedFreak) {
          // Entering SpeedFreak also shows the boost trails, whether or not the ship is boosting.
          _speedFreakTrailTween.PlayForward();
          EnableBoostTrails(true);
          _boostTrailTween.PlayForward();
        } else {
          _speedFreakTrailTween.PlayBackwards();
          // Leaving SpeedFreak keeps the boost trails out while the ship is still boosting.
          if (GameplaySystem.playerShip.isBoosting == false) _boostTrailTween.PlayBackwards();
        }
        break;
      }
    }

    void PlayerShipEventHandler(PlayerShipEventArgs e)
    {
      // Boost events are ignored outside Normal state, so a BoostStop during SpeedFreak doesn't
      // hide the boost trails.
      if (GameplaySystem.runningState != RunningState.Normal) return;

      switch (e.type) {
      case PlayerShipEventArgs.EType.BoostStart:
        EnableBoostTrails(true);
        _boostTrailTween.PlayForward();
        break;
      case PlayerShipEventArgs.EType.BoostStop:
        _boostTrailTween.PlayBackwards();
        break;
      }
    }
    #endregion
  }
}
