/*
 * Starts a full-screen black camera fade lasting _fadeDurationTime; FadeIn and FadeOut differ only
 * in the boolean passed to CameraFade.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
    [Serializable]
    public class ScreenFadeComponent
    {
        [SerializeField] private float _fadeDurationTime = 1.0f;
        [SerializeField] private Color _color = Color.black;

        public float FadeDurationTime => _fadeDurationTime;

        public void FadeIn()
        {
            Utils.CameraFade.StartAlphaFade(Color.black, true, _fadeDurationTime, 0f);
        }

        public void FadeOut()
        {
            Utils.CameraFade.StartAlphaFade(Color.black, false, _fadeDurationTime, 0f);
        }
    }
}
