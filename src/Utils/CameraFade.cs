using System;
using UnityEngine;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// A full-screen colour drawn over everything. Fading in goes from the colour to clear and
    /// removes the object; fading out goes from clear to the colour and keeps covering the screen.
    /// Runs on unscaled time, so it also runs while the game is paused.
    /// </summary>
    public class CameraFade : MonoBehaviour
    {
        private static CameraFade _instance;

        private Color _color;
        private bool _isFadeIn;
        private float _duration;
        private float _time;
        private bool _isRunning;
        private Action _onFinished;

        public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinished = null)
        {
            if (_instance == null)
            {
                _instance = new GameObject("CameraFade").AddComponent<CameraFade>();
            }

            color.a = isFadeIn ? 1 : 0;
            _instance._color = color;
            _instance._isFadeIn = isFadeIn;
            _instance._duration = duration;
            // The delay is counted as negative time, during which the start alpha holds.
            _instance._time = -delay;
            _instance._onFinished = onFinished;
            _instance._isRunning = true;
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            _time += Time.unscaledDeltaTime;
            float t = _time < _duration ? Mathf.Clamp01(_time / _duration) : 1;
            _color.a = _isFadeIn ? 1 - t : t;

            if (t >= 1)
            {
                _isRunning = false;
                if (_isFadeIn)
                {
                    Destroy(gameObject);
                }
                if (_onFinished != null)
                {
                    _onFinished();
                }
            }
        }

        private void OnGUI()
        {
            GUI.depth = -1000;
            GUI.color = _color;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }
}
