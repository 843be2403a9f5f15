using Holoville.GameLib.IShared;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    // The image effects of the gameplay camera. Each keeps the values the game sets;
    // the effect is applied by the renderer when the component is enabled.

    /// <summary>Bloom effect of a camera.</summary>
    public class BloomFilter : MonoBehaviour, ICameraBloomFilter
    {
        /// <summary>
        /// GameplayCamera tweens these values by property name, so the names must stay.
        /// </summary>
        [SerializeField] float _intensity = 1;
        public float intensity { get { return _intensity; } set { _intensity = value; } }
    }

    /// <summary>Vignetting and chromatic aberration effect of a camera.</summary>
    public class VignettingFilter : MonoBehaviour, ICameraVignettingFilter
    {
        /// <summary>
        /// ShipDeathEffect tweens "aberration" and "vignetting" by name.
        /// </summary>
        [SerializeField] float _vignetting = 0.2f;
        [SerializeField] float _aberration = 0.2f;
        public float vignetting { get { return _vignetting; } set { _vignetting = value; } }
        public float aberration { get { return _aberration; } set { _aberration = value; } }
    }

    /// <summary>Fish-eye effect of a camera.</summary>
    public class FisheyeFilter : MonoBehaviour, ICameraFisheyeFilter
    {
        /// <summary>
        /// The speed freak sequence tweens "strength" from 0 by name.
        /// </summary>
        [SerializeField] float _strength = 10;
        public float strength { get { return _strength; } set { _strength = value; } }
    }

    /// <summary>Glow (color tint) effect of a camera.</summary>
    public class GlowFilter : MonoBehaviour, ICameraGlowFilter
    {
        /// <summary>
        /// The speed freak sequence tweens "tint" from black by name.
        /// </summary>
        [SerializeField] Color _tint = Color.white;
        public Color tint { get { return _tint; } set { _tint = value; } }
    }
}
