/*
 * Resolves the player ship's eight effects in Start. Each effect is found as the IEffect component
 * on a GameObject assigned in the inspector, activated, and exposed through public fields for
 * other code to play. Those fields stay null until Start has run. The speed-increase effect is
 * also moved under the gameplay camera.
 */
using Holoville.HOTween;
using UnityEngine;
using System;

namespace Holoville.GameLib.GameplaySystems.Components {
/// <summary>
/// Effects that can be directly played on the player ship.
/// </summary>
public class PlayerShipEffects:MonoBehaviour {

	[SerializeField] private GameObject _fallingEffectGO = null;
	[SerializeField] private GameObject _explosionEffectGO = null;
	[SerializeField] private GameObject _smashEffectGO = null;
	[SerializeField] private GameObject _ensnareEffectGO = null;
	[SerializeField] private GameObject _ensnareExplosionEffectGO = null;
	[SerializeField] private GameObject _speedFreakEffectGO = null;
	[SerializeField] private GameObject _speedIncreaseEffectGO = null;
	[SerializeField] private GameObject _cityChangeEffectGO = null;

	/// <summary>
	/// Public but not serialized, so these fields are filled only at runtime from the GameObjects
	/// above.
	/// </summary>
	[NonSerialized] public IEffect fallingEffect;
	[NonSerialized] public IEffect explosionEffect;
	[NonSerialized] public IEffect smashEffect;
	[NonSerialized] public IEffect ensnareEffect;
	[NonSerialized] public IEffect ensnareExplosionEffect;
	[NonSerialized] public IEffect speedFreakEffect;
	[NonSerialized] public IEffect speedIncreaseEffect;
	[NonSerialized] public IEffect cityChangeEffect;

	void Start()
	{
		// GetComponent with an interface type finds whatever component implements IEffect on that
		// object.
		fallingEffect = _fallingEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		explosionEffect = _explosionEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		smashEffect = _smashEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		ensnareEffect = _ensnareEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		ensnareExplosionEffect = _ensnareExplosionEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		speedFreakEffect = _speedFreakEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		speedIncreaseEffect = _speedIncreaseEffectGO.GetComponent(typeof(IEffect)) as IEffect;
		cityChangeEffect = _cityChangeEffectGO.GetComponent(typeof(IEffect)) as IEffect;

		// Only an effect that is a MonoBehaviour has a GameObject to activate, and a null result
		// fails the is test and is skipped.
		if ( fallingEffect is MonoBehaviour ) (fallingEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( explosionEffect is MonoBehaviour ) (explosionEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( smashEffect is MonoBehaviour ) (smashEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( ensnareEffect is MonoBehaviour ) (ensnareEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( ensnareExplosionEffect is MonoBehaviour ) (ensnareExplosionEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( speedFreakEffect is MonoBehaviour ) (speedFreakEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( speedIncreaseEffect is MonoBehaviour ) (speedIncreaseEffect as MonoBehaviour).gameObject.SetActive(true);
		if ( cityChangeEffect is MonoBehaviour ) (cityChangeEffect as MonoBehaviour).gameObject.SetActive(true);

		// Put speed increase effect in the camera space so that it won't rotate with the ship
        Transform speedIncreaseEffectTrans = (speedIncreaseEffect as MonoBehaviour).transform;
        // The Transform.parent setter keeps the current world position, so the effect stays where
        // it is but then follows the camera.
        speedIncreaseEffectTrans.parent = CamerasSystem.gameplayCam.trans;
	}
}
}
