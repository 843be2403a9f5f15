/*
 * Keeps a per-city, ordered list of enabled atmosphere settings and applies one at a time to
 * ambient light, fog, the background camera, two lights, the city and background materials, the
 * interface colors and the camera filters. Init has to build the lists before Start, which finds
 * the lights and interface, applies the first atmosphere instantly and subscribes to game,
 * command, city and stats events. City changes and the distance-multiplier stats event advance to
 * the next atmosphere through an animated HOTween sequence, while Next and Prev commands switch
 * instantly. The current, previous and changing state are static, and every switch dispatches a
 * Change event.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GUISystems.InterfaceSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Core.Bases;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Holoville.GameLib.GameplaySystems
{
	using HOTween = Holoville.HOTween.HOTween;

	/// <summary>
	/// Controls atmosphere changes during gameplay.
	/// Atmospheres are dependent on the city.
	/// </summary>
	public class AtmosphereSystem : ABSDestroyableMonoBehaviour, ITemporalSystem
	{
		#region STATIC EVENT ///////////////////////////////////////////////////////////
		
		/// <summary>
		/// Event which dispatches messages related to <see cref="AtmosphereSystem"/>
		/// </summary>
		public static event AtmosphereEventDelegate AtmosphereEvent;
		
		/// <summary>Dispatches the passed <see cref="AtmosphereEventArgs"/> to listener methods</summary>
		private static void DispatchAtmosphereEvent(AtmosphereEventArgs e) {
			if (AtmosphereEvent!=null) AtmosphereEvent(e);
		}
		
		#endregion
		#region AUTO-PROPERTIES ///////////////////////////////////////////////////////////
		
		/// <summary>
		/// Returns the previous <see cref="AtmosphereSetting"/> instance.
		/// </summary>
		public static AtmosphereSetting prevAtmosphere { get; private set; }
		/// <summary>
		/// Returns the current <see cref="AtmosphereSetting"/> instance
		/// </summary>
		public static AtmosphereSetting currAtmosphere { get; private set; }
		/// <summary>
		/// Is TRUE if the game is transitioning from one atmosphere to the other
		/// </summary>
		public static bool isChanging { get; private set; }
		
		#endregion
		#region PUBLIC METHODS AND FIELDS ///////////////////////////////////////////////////////////

		/// <summary>
		/// Ambient light color.
		/// </summary>
		public Color ambientLightColor {
			// These wrapper properties expose RenderSettings and the background material as
			// members of this object, so the animated path in SetAtmosphere can tween them by
			// property name.
			get { return RenderSettings.ambientLight; }
			set { RenderSettings.ambientLight = value; }
		}
		/// <summary>
		/// Fog color.
		/// </summary>
		public Color fogColor {
			get { return RenderSettings.fogColor; }
			set { RenderSettings.fogColor = value; }
		}
		/// <summary>
		/// Fog density.
		/// </summary>
		public float fogDensity {
			get { return RenderSettings.fogDensity; }
			set { RenderSettings.fogDensity = value; }
		}
		/// <summary>
		/// Background illumin material multiplier.
		/// </summary>
		public float backgroundIlluminMultiplier {
			// Reads and writes the shared material directly, so every object using
			// GameplaySystem.sharedBackgroundMaterial changes along with it.
			get { return GameplaySystem.sharedBackgroundMaterial.GetFloat(ShaderProperty.IlluminationMultiplier); }
			set { GameplaySystem.sharedBackgroundMaterial.SetFloat(ShaderProperty.IlluminationMultiplier, value); }
		}

		/// <summary>
		/// Builds the list of enabled atmospheres for each enabled city collection
		/// </summary>
		public void Init()
		{
			// The first enabled collection becomes both the default city and the starting current
			// city, and this is decided before its settings are filtered.
			bool hasDefault = false;
			foreach (AtmosphereCollection collection in Vars.options.atmosphereCollections) {
				if (!collection.enabled) {
					continue;
				}
				if (!hasDefault) {
					hasDefault = true;
					_defaultCity = _currCityType = collection.cityType;
				}
				// Filter only active ones
				List<AtmosphereSetting> active = new List<AtmosphereSetting>(collection.atmospheres.Count);
				foreach (AtmosphereSetting setting in collection.atmospheres) {
					if (setting.enabled) {
						active.Add(setting);
					}
				}
				// Collections with no enabled settings get no dictionary entry.
				if (active.Count == 0) {
					continue;
				}
				// Apply special behavior
				switch (collection.behavior) {
				case AtmosphereCollection.AmtosphereBehavior.Rnd:
					// Rnd reorders the whole list with the Shuffle extension.
					active.Shuffle();
					break;
				case AtmosphereCollection.AmtosphereBehavior.RndOrdered:
					// RndOrdered rotates the list left by a random count from 0 to Count-1,
					// keeping the cyclic order: [A,B,C,D] rotated by 2 becomes [C,D,A,B].
					int rndValue = Random.Range(0, active.Count);
					while (rndValue > 0) {
						rndValue--;
						AtmosphereSetting tmp = active[0];
						active.RemoveAt(0);
						active.Add(tmp);
					}
					break;
				case AtmosphereCollection.AmtosphereBehavior.RndAfterFirst:
					// RndAfterFirst shuffles, then moves the original first entry back to the
					// front: [A,B,C,D] might shuffle to [C,A,D,B] and end as [A,C,D,B].
					AtmosphereSetting first = active[0];
					active.Shuffle();
					active.Remove(first);
					active.Insert(0, first);
					break;
				}
				// Dictionary.Add throws if two enabled collections that both have enabled settings
				// share a city type.
				_atmosphereByCity.Add(collection.cityType, active);
			}
			// Default starting values
			_currAtmosphereIndex = -1;
		}

		#endregion
		#region PRIVATE METHODS AND FIELDS ///////////////////////////////////////////////////////////
		
		/// <summary>
		/// With 0 and 1, the Paranoid fog expression Max(0, density * 1) returns any non-negative
		/// density unchanged, so 0.02 stays 0.02.
		/// </summary>
		private const float _ParanoidMinFogDensity = 0f;
		private const float _ParanoidFogMultiplier = 1f;
		
		/// <summary>
		/// Holds the per-city playback lists built by Init; the capacity of 30 is only the initial
		/// size.
		/// </summary>
		private readonly Dictionary<CityType, List<AtmosphereSetting>> _atmosphereByCity = 
			new Dictionary<CityType, List<AtmosphereSetting>>(30);
		
		private GameplayInterface _gameplayInterface;
		private Light _mainLight;
		private Light _backgroundLight;
		private Transform _backgroundLightTrans;
		private CityType _currCityType;
		private CityType _defaultCity;
		/// <summary>
		/// Position in the current city's list, reset to -1 whenever NextAtmosphere sees a city
		/// change.
		/// </summary>
		private int _currAtmosphereIndex;
		
		private void Start()
		{
			// Clears static state left by an earlier instance, so SetAtmosphere's same-instance
			// check does not skip the first setting.
			Reset();
			
			_gameplayInterface = FindObjectOfType(typeof(GameplayInterface)) as GameplayInterface;
			MainLight[] lights = FindObjectsOfType(typeof(MainLight)) as MainLight[];
			BackgroundLight[] bgLights = FindObjectsOfType(typeof(BackgroundLight)) as BackgroundLight[];
			// Uses the first light whose GameObject is activeSelf; SetAtmosphere reads these
			// fields in both its instant and animated paths.
			foreach (MainLight ml in lights) {
				if (ml.gameObject.activeSelf) {
					_mainLight = ml.light;
					break;
				}
			}
			foreach (BackgroundLight bgl in bgLights) {
				if (bgl.gameObject.activeSelf) {
					_backgroundLight = bgl.light;
					_backgroundLightTrans = _backgroundLight.transform;
					break;
				}
			}
			// NextAtmosphere indexes the dictionary directly and throws KeyNotFoundException on a
			// missing key, so Init must have filled it by now. The first atmosphere is applied
			// instantly.
			SetAtmosphere(NextAtmosphere());
			if (CamerasSystem.gameplayCam.bloomFilter != null) {
				Sequence introSeq = new Sequence();
				float introDuration = 1f;
				// HOTween.From starts the bloom intensity at 20 and animates it over one second
				// back to the value SetAtmosphere just set. The vignette aberration tween,
				// starting from 160, is inserted at time 0 so both run together.
				introSeq.Append(HOTween.From(CamerasSystem.gameplayCam.bloomFilter, introDuration, new TweenParms()
					.Prop("intensity", 20)
					.Ease(EaseType.EaseInOutBack, 0.2f, 0.5f)
				));
				// Vignette effect
				if (CamerasSystem.gameplayCam.vignettingFilter != null) introSeq.Insert(0, HOTween.From(CamerasSystem.gameplayCam.vignettingFilter, introDuration, new TweenParms()
					.Prop("aberration", 160)
					.Ease(EaseType.EaseInOutBack, 0.2f, 0.5f)
				));
				introSeq.Play();
			}
				
			Game.GameEvent += GameEventHandler;
			Commander.GlobalCommand += GlobalCommandHandler;
			CitySystem.CityEvent += CityEventHandler;
			StatsAndAchievementsSystem.StatsEvent += StatsEventHandler;
		}
		
		public override void Destroy()
		{
			if (destroyed) {
				return;
			}
		
			// Stops a pending SetAtmosphereCoroutine so it cannot switch the atmosphere after
			// teardown.
			StopAllCoroutines();
			
			Game.GameEvent -= GameEventHandler;
			Commander.GlobalCommand -= GlobalCommandHandler;
			CitySystem.CityEvent -= CityEventHandler;
			StatsAndAchievementsSystem.StatsEvent -= StatsEventHandler;
			
			// Kills any running atmosphere transition so it stops writing to the lights and
			// materials.
			HOTween.Kill(TweenId.AtmosphereSystem);
			HOTween.Kill(TweenId.Beats);
			
			base.Destroy();
		}
		
		private void Reset()
		{
			currAtmosphere = null;
			prevAtmosphere = null;
			isChanging = false;
		}

		private AtmosphereSetting NextAtmosphere()
		{
			// A city change restarts at the new city's first setting, and cities without a list
			// fall back to the default city's list. With three settings, index 2 increments to 3,
			// which wraps to 0.
			if (_currCityType != CitySystem.currCity.type) {
				// Reset to first
				_currAtmosphereIndex = -1;
				_currCityType = _atmosphereByCity.ContainsKey(CitySystem.currCity.type) ? CitySystem.currCity.type : _defaultCity;
			}
			List<AtmosphereSetting> settings = _atmosphereByCity[_currCityType];
			_currAtmosphereIndex ++;
			if (_currAtmosphereIndex >= settings.Count) {
				_currAtmosphereIndex = 0;
			}
			return settings[_currAtmosphereIndex];
		}
		
		private AtmosphereSetting PrevAtmosphere()
		{
			// Steps backward through the list last chosen by NextAtmosphere, without checking for
			// a city change: index 0 becomes -1 and wraps to Count - 1, which is 2 for three
			// settings.
			List<AtmosphereSetting> settings = _atmosphereByCity[_currCityType];
			_currAtmosphereIndex --;
			if (_currAtmosphereIndex < 0) {
				_currAtmosphereIndex = settings.Count - 1;
			}
			return settings[_currAtmosphereIndex];
		}
		
		private void SetAtmosphere(AtmosphereSetting atmosphereSetting, float animDuration=0)
		{
			// Reapplying the current instance does nothing and fires no event; for example,
			// NextAtmosphere on a one-entry list returns the same setting and nothing changes.
			if (atmosphereSetting == null || currAtmosphere == atmosphereSetting) {
				return;
			}
			// Current and previous are updated and Change is dispatched before any value moves, so
			// listeners already see the target as currAtmosphere, even during an animation.
			prevAtmosphere = currAtmosphere;
			currAtmosphere = atmosphereSetting;
			DispatchAtmosphereEvent(new AtmosphereEventArgs(AtmosphereEventArgs.EType.Change));

			// Stops a running transition so two sequences never drive the same properties.
			HOTween.Kill(TweenId.AtmosphereSystem);
			// A duration of zero or less, which is the default, applies every value at once and
			// clears isChanging.
			if (animDuration <= 0) {
				// Instant set
				isChanging = false;
				ambientLightColor = atmosphereSetting.ambientLightColor;
				fogColor = atmosphereSetting.fogColor;
				fogDensity = Vars.options.gameDifficulty == GameDifficulty.Paranoid
								? Mathf.Max(_ParanoidMinFogDensity, atmosphereSetting.fogDensity * _ParanoidFogMultiplier)
								: atmosphereSetting.fogDensity;
				// The background camera clears to the fog color, keeping the backdrop matched to
				// the fog.
				CamerasSystem.backgroundCam.cam.backgroundColor = atmosphereSetting.fogColor;
				_mainLight.color = atmosphereSetting.mainLightColor;
				_mainLight.intensity = atmosphereSetting.mainLightIntensity;
				_backgroundLight.color = atmosphereSetting.backgroundLightColor;
				_backgroundLight.intensity = atmosphereSetting.backgroundLightIntensity;
				_backgroundLightTrans.rotation = Quaternion.Euler(atmosphereSetting.backgroundLightRotation);
				backgroundIlluminMultiplier = atmosphereSetting.backgroundIlluminMultiplier;
				GameplaySystem.settings.cityMaterial.color = atmosphereSetting.backgroundCityColor;
				_gameplayInterface.SetColors(atmosphereSetting.interfaceColor);
				if (CamerasSystem.gameplayCam.bloomFilter != null) {
					CamerasSystem.gameplayCam.bloomFilter.intensity = atmosphereSetting.bloomIntensity;
				}
				if (CamerasSystem.gameplayCam.vignettingFilter != null) {
					CamerasSystem.gameplayCam.vignettingFilter.vignetting = atmosphereSetting.vignetting;
				}
				return;
			}
			
			// Animation
			isChanging = true;
			// The interface colors animate through their own call, and only when they differ from
			// the target.
			if (_gameplayInterface.GetGeneralColor() != atmosphereSetting.interfaceColor) {
				_gameplayInterface.SetColors(atmosphereSetting.interfaceColor, animDuration);
			}
			EaseType ease = EaseType.Linear;
			// isChanging stays true until this sequence's OnComplete runs.
			Sequence seq = new Sequence(new SequenceParms().IntId(TweenId.AtmosphereSystem)
					.OnComplete(()=>{isChanging = false;})
			);
			// The first tween is appended and all the others are inserted at time 0, so every
			// property animates in parallel and the sequence lasts animDuration.
			seq.Append(HOTween.To(this, animDuration, new TweenParms()
				.Prop("ambientLightColor", atmosphereSetting.ambientLightColor)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(this, animDuration, new TweenParms()
				.Prop("fogColor", atmosphereSetting.fogColor)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(this, animDuration, new TweenParms()
				.Prop("fogDensity", 
					Vars.options.gameDifficulty == GameDifficulty.Paranoid
						? Mathf.Max(_ParanoidMinFogDensity, atmosphereSetting.fogDensity * _ParanoidFogMultiplier)
						: atmosphereSetting.fogDensity
				)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(CamerasSystem.backgroundCam.cam, animDuration, new TweenParms()
				.Prop("backgroundColor", atmosphereSetting.fogColor)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(_mainLight, animDuration, new TweenParms()
				.Prop("color", atmosphereSetting.mainLightColor)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(_mainLight, animDuration, new TweenParms()
				.Prop("intensity", atmosphereSetting.mainLightIntensity)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(_backgroundLight, animDuration, new TweenParms()
				.Prop("color", atmosphereSetting.backgroundLightColor)
				.Ease(ease)
			));
			seq.Insert(0, HOTween.To(_backgroundLight, animDuration, new TweenParms()
				.Prop("intensity", atmosphereSetting.backgroundLightIntensity)
				.Ease(ease)
			));
			// The rotation tween is added only when the current Euler angles differ from the
			// target.
			if (_backgroundLightTrans.rotation.eulerAngles != atmosphereSetting.backgroundLightRotation) {
				seq.Insert(0, HOTween.To(_backgroundLightTrans, animDuration, new TweenParms()
					.Prop("rotation", atmosphereSetting.backgroundLightRotation)
					.Ease(ease)
				));
			}
			// The illumination multiplier uses EaseInOutQuad, while every other property eases
			// linearly.
			seq.Insert(0, HOTween.To(this, animDuration, new TweenParms()
				.Prop("backgroundIlluminMultiplier", atmosphereSetting.backgroundIlluminMultiplier)
				.Ease(EaseType.EaseInOutQuad)
			));
			seq.Insert(0, HOTween.To(GameplaySystem.settings.cityMaterial, animDuration, new TweenParms()
				.Prop("color", atmosphereSetting.backgroundCityColor)
				.Ease(ease)
			));
			if (CamerasSystem.gameplayCam.bloomFilter != null) {
				seq.Insert(0, HOTween.To(CamerasSystem.gameplayCam.bloomFilter, animDuration, new TweenParms()
					.Prop("intensity", atmosphereSetting.bloomIntensity)
					.Ease(ease)
				));
			}
			if (CamerasSystem.gameplayCam.vignettingFilter != null) {
				seq.Insert(0, HOTween.To(CamerasSystem.gameplayCam.vignettingFilter, animDuration, new TweenParms()
					.Prop("vignetting", atmosphereSetting.vignetting)
					.Ease(ease)
				));
			}
			seq.Play();
		}
		
		private IEnumerator SetAtmosphereCoroutine()
		{
			yield return 0; // Wait a frame to be sure the speed has been changed
			// If a change is already in progress, this trigger skips its atmosphere step rather
			// than queueing it.
			if (!isChanging) {
				// The animation duration comes from the options' atmosphereTransitionSpeed value.
				SetAtmosphere(NextAtmosphere(), Vars.options.atmosphereTransitionSpeed);
			}
		}
		
		#endregion
		#region EVENT HANDLERS ///////////////////////////////////////////////////////////
		
		private void GameEventHandler(GameEventArgs e)
		{
			switch (e.type) {
			case GameEventArgs.EType.LevelWasLoaded:
				// Leaving gameplay clears the static atmosphere state.
				if (Vars.gameState != GameState.GameplayLevel) {
					Reset();
				}
				break;
			}
		}
		
		private void GlobalCommandHandler(GlobalCommandArgs e)
		{
			switch (e.type) {
			case GlobalCommandArgs.EType.NextAtmosphere:
				// These commands step through the current city's list and apply instantly, with no
				// transition.
				SetAtmosphere(NextAtmosphere());
				break;
			case GlobalCommandArgs.EType.PrevAtmosphere:
				SetAtmosphere(PrevAtmosphere());
				break;
			}
		}
		
		private void CityEventHandler(CityEventArgs e)
		{
			switch (e.type) {
			case CityEventArgs.EType.CityChangeStart:
				// Cancels a pending distance-triggered change, so only the city change advances
				// the list this time.
				StopAllCoroutines();
				SetAtmosphere(NextAtmosphere(), Vars.options.atmosphereTransitionSpeed);
				break;
			}
		}
		
		private void StatsEventHandler(StatsEventArgs e)
		{
			switch (e.type) {
			case StatsEventArgs.EType.DistanceMultiplier100Reached:
				// If speed may be changing, wait a frame before setting a new atmosphere,
				// since DistanceMultiplier event is sent the frame the multiplier increases.
				StartCoroutine(SetAtmosphereCoroutine());
				break;
			}
		}
		
		#endregion
	}
}
