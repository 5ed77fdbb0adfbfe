/*
 * Shows a countdown to the next daily bonus and marks the bonus days already passed this week.
 * Show recomputes the remaining time from the saved timestamps and resets the day lines. Update
 * then ticks that TimeSpan down once per second and, once it goes negative, activates the line for
 * the current day.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class DailyRewardedPanel : MenuPanelWithBackButton
    {
        [SerializeField]
        private Text _time;
        [SerializeField]
        private DailyRewardWindowDayLine[] _lines;
        [SerializeField]
        private Color _defaultColor;
        private TimeSpan _estimatedTime = default(TimeSpan);
        /// <summary>
        /// Starts at 1, and Show sets it back to 1, so the first Update after showing refreshes the
        /// label at once instead of a second later.
        /// </summary>
        private float _dt = 1;

        public override void Show()
        {
            Main.Instance.Save.GameData.CheckTimes();
            _estimatedTime = Main.Instance.Save.GameData.OneDayBonus.AddHours(24) - UnbiasedTime.Instance.Now();
            _dt = 1;

            foreach (var line in _lines)
            {
                line.SetActive(false);
            }

            var deltaHours = (UnbiasedTime.Instance.Now() - Main.Instance.Save.GameData.OneWeekBonus).TotalHours;
            var deltaDays = Mathf.FloorToInt((int) deltaHours / 24f);
            deltaDays = Mathf.Clamp(deltaDays, 0, 4);
            for (int i=0; i<deltaDays; i++)
            {
                _lines[i].SetAsPast();
            }
            base.Show();
            if(_estimatedTime.TotalSeconds < 0)
                AudioManager.Instance.PlayDailyBonus();
        }

        protected override void Update()
        {
            base.Update();
            _dt += Time.deltaTime;
            if (_dt >= 1)
            {
                _dt = 0;
                // The text is taken before the decrement, so the label shows the value from the
                // start of this tick.
                string text = UIService.GetTimeText(_estimatedTime);
                _estimatedTime = TimeSpan.FromSeconds(_estimatedTime.TotalSeconds - 1);
                if (_estimatedTime.TotalSeconds < 0)
                {
                    // Day count minus one, clamped to 0..4. For example, 50 hours gives 2 − 1 =
                    // index 1.
                    var index = Mathf.FloorToInt((int) (UnbiasedTime.Instance.Now() - Main.Instance.Save.GameData.OneWeekBonus).TotalHours / 24f) - 1;
                    _lines[Mathf.Clamp(index, 0, 4)].SetActive(true);
                    text = "00h:00m:00s";
                }
                _time.text = Main.Instance.Localization.Get("next_daily") + "\n" + text;
            }
        }
    }
}
