/*
 * Drives screen shading from a DayTimer. By day it sets the day colour once; by night it
 * recomputes the blend between the day and night colours on every Update and advances
 * ScreenShading. The timer and shading exist only at runtime because they are not serialized.
 * Nothing happens before Initialize supplies a timer.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
    [CreateAssetMenu(fileName = "ScreenEffects", menuName = "UF/ScreenEffects")]
    public sealed class ScreenEffects : ScriptableObject
    {
        [SerializeField] private Color _dayColor;
        [SerializeField] private Color _nightColor;
        [NonSerialized] private Color _activeColor;

        [NonSerialized]
        private ScreenShading _screenShading;

        [NonSerialized]
        private DayTimer _dayTimer;

        private bool _isSetDayColor;

        public Color CurrentColor { get { return _screenShading.CurrentColor; } }

        public ScreenEffects()
        {
            _screenShading = new ScreenShading();
        }

        public void Initialize(DayTimer timer)
        {
            _dayTimer = timer;
            _screenShading.Initialize();
        }

        public void Update()
        {
            try
            {
                // Outside gameplay, with a timer present, shading stays frozen at its last colour.
                if (Main.Instance != null && Main.Instance.IsGame == false && _dayTimer != null) return;
                if (_dayTimer == null) return;

                // Setting the day colour once per day stops ScreenShading's blending; night clears
                // the flag so the next day sets it again.
                if (_dayTimer.IsDay)
                {
                    if (!_isSetDayColor)
                    {
                        _isSetDayColor = true;
                        _screenShading.SetColor(_dayColor);
                    }
                }
                else
                {
                    _isSetDayColor = false;
                    SetShadingColor();
                }
                
                _screenShading.Update();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Splits the night into two halves of workTime. While the value is at most workTime, the
        /// blend goes from day to night at value/workTime; after that, from night back to day.
        /// Example: a 120 s night gives workTime 60, and a value of 90 blends night to day at 0.5.
        /// Without a timer, or at game end, a day-to-night blend starts from 0 over 180 seconds.
        /// </summary>
        private void SetShadingColor()
        {
            if (_dayTimer != null && !_dayTimer.IsEndGame)
            {
                float currentTime = _dayTimer.AllDayLength - _dayTimer.CurrentTime;
                float workTime = _dayTimer.LengthOfNight / 2;

                if (currentTime <= workTime)
                {
                    _screenShading.SetShadingColor(_dayColor, _nightColor, currentTime, workTime);
                }
                else
                {
                    _screenShading.SetShadingColor(_nightColor, _dayColor, currentTime - workTime, workTime);
                }
            }
            else
            {
                _screenShading.SetShadingColor(_dayColor, _nightColor, 0, 180);
            }
        }

        /// <summary>
        /// Re-collects renderers and colour objects, then applies the current blend at once.
        /// </summary>
        public void Refresh()
        {
            SetShadingColor();
            _screenShading.RefreshObjectsList();
            _screenShading.RefreshColor();
        }

    }
}
