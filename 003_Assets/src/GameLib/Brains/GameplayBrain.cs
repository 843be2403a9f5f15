/*
 * Builds the gameplay scene on Awake. It publishes itself as the static instance, hands the GUI
 * camera to the toolkit GUI manager and DepthManager, and shares the background material through
 * GameplaySystem. It then creates nine systems in a fixed order and keeps them in _systems.
 * Destroy walks that list and destroys only the systems that implement ITemporalSystem before
 * running the base teardown.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.Brains
{
  public class GameplayBrain : ABSTemporalBrain
  {
    #region static public properties ////////////////////////////////////////////////////////

    public static GameplayBrain instance { get; private set; }

    #endregion

    #region public vars ////////////////////////////////////////////////////////

    public GameplayPausePanel gameplayPausePanel;
    public GameoverPanel gameoverPanel;
    public Material backgroundMaterial;

    #endregion

    #region serialized public vars ////////////////////////////////////////////////////////

    [SerializeField]
    Camera _guiCamera;

    #endregion

    #region private vars ////////////////////////////////////////////////////////

    readonly List<ISystem> _systems = new List<ISystem>();

    #endregion

    #region Unity functions ////////////////////////////////////////////

    protected override void Awake()
    {
      base.Awake();
      // Set after base.Awake, so the instance is only published once the base setup has run.
      instance = this;
      // GUI
      HOtk2dGUIManager.defaultGuiCamera = DepthManager.guiCamera = _guiCamera;
      // Assign background material (used by several components)
      GameplaySystem.sharedBackgroundMaterial = backgroundMaterial;
      // Systems
      _systems.Add(this.InstantiateSystemComponent<GameplaySystem>(false, transform));
      // CitySystem and TutorialSystem are created with a null parent, unlike the systems parented
      // to this transform, and CitySystem is loaded from a resource path.
      _systems.Add(this.InstantiateSystemComponent<CitySystem>(false, null, ResourcePath.CitySystem));
      _systems.Add(this.InstantiateSystemComponent<WorldSystem>(false, transform));
      _systems.Add(this.InstantiateSystemComponent<CamerasSystem>(false, transform));
      _systems.Add(this.InstantiateSystemComponent<AtmosphereSystem>(false, transform));
      _systems.Add(this.InstantiateSystemComponent<BonusSystem>(false, transform));
      _systems.Add(this.InstantiateSystemComponent<GameplayControlsSystem>(false, transform));
      _systems.Add(this.InstantiateSystemComponent<TutorialSystem>(false, null));
      // MapSystem goes through InstantiateSystem rather than InstantiateSystemComponent.
      _systems.Add(this.InstantiateSystem<MapSystem>());
    }

    public override void Destroy()
    {
      // Guards against a second Destroy call running the teardown twice.
      if (destroyed) return;

      foreach (ISystem system in _systems) {
        ITemporalSystem temporalSys = system as ITemporalSystem;
        // Systems that don't implement ITemporalSystem are skipped here.
        if (temporalSys != null) temporalSys.Destroy();
      }
      base.Destroy();
    }

    #endregion
  }
}
