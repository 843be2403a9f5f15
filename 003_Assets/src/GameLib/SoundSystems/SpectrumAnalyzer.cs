/*
 * Reads the spectrum of an audio source each frame while activated, draws eight frequency bands as
 * a debug line and logs how much each band rose. Activate and Deactivate set static state that
 * Update reads. Init must have stored the instance before the first draw, because the line
 * renderer is added to its game object.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using UnityEngine;

namespace Holoville.GameLib.SoundSystems
{

    public class SpectrumAnalyzer : MonoBehaviour, ISystem
    {
        /// <summary>
        /// GetSpectrumData needs a power-of-two buffer; here that is 512 bins.
        /// </summary>
        static readonly float[] _Samples = new float[512];
        static readonly float[] _Values = new float[8];
        static bool _isActive;
        static AudioSource _src;
        static LineRenderer _debugLineRenderer;
        static SpectrumAnalyzer _instance;

        #region Main Methods

        public void Init()
        {
            _instance = this;
        }

        void Update()
        {
            if (!_isActive) return;
            _src.GetSpectrumData(_Samples, 0, FFTWindow.BlackmanHarris);
            DrawFeedback();
        }

        #endregion

        #region Public Methods

        public static void Activate(AudioSource targetSrc)
        {
            _isActive = true;
            _src = targetSrc;
        }

        public static void Deactivate()
        {
            _isActive = false;
            _src = null;
        }

        #endregion

        #region Private Methods

        static void DrawFeedback()
        {
            if (_debugLineRenderer == null)
            {
                _debugLineRenderer = _instance.gameObject.AddComponent<LineRenderer>();
                _instance.gameObject.layer = LayerId.GUI;
                _debugLineRenderer.material = new Material(Shader.Find("Particles/Additive"));
                _debugLineRenderer.SetColors(Color.white, Color.white);
                _debugLineRenderer.SetWidth(1, 1);
                _debugLineRenderer.SetVertexCount(_Values.Length);
            }

            string debugRes = "";

            int frameIndex = 0;
            float colorThreshold = 0;

            for (int i = 0, count = _Values.Length; i < count; i++)
            {
                float average = 0;

                // Band i covers 2^(i+1) bins (2, 4, up to 256), which uses 510 of the 512 samples.
                int numberOfSamples = (int)Mathf.Pow(2, i) * 2;
                for (int j = 0; j < numberOfSamples; j++)
                {
                    // Weights each bin by its position, so higher bins count more.
                    average += _Samples[frameIndex] * (frameIndex + 1);
                    frameIndex++;
                }

                // Divides by the running bin count rather than this band's size: 2 for band 0, 6
                // for band 1.
                average /= frameIndex;

                // This is the rise of the scaled average since the previous frame, clamped to
                // 0..4, so any fall gives 0.
                colorThreshold = Mathf.Clamp(average * 10 - _Values[i], 0, 4);

                ////Pulsated scale values
                _Values[i] = average * 10;
                debugRes += colorThreshold.ToString("0.000") + ",";
                _debugLineRenderer.SetPosition(i, new Vector3(i * 100, (int)(Screen.height * 0.3f) + _Values[i] * 40));
            }
            Debug.Log(debugRes);
        }
        #endregion
    }
}
