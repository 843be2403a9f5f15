using UnityEngine;

namespace Holoville.GameCore.Components
{
    /// <summary>
    /// Plays the movie texture assigned to the renderer's main material.
    /// </summary>
    public class AutoplayMovie : MonoBehaviour
    {
        public bool loop;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;

        void Start()
        {
            var movie = renderer.material.mainTexture as MovieTexture;

            // Without a MovieTexture as the main texture, the component does nothing.
            if (movie == null) return;

            movie.loop = loop;
            movie.wrapMode = wrapMode;
            movie.filterMode = filterMode;

            // Loop, wrap and filter settings are applied before playback starts.
            movie.Play();
        }
    }
}
