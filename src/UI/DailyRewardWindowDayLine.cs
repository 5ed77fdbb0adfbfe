using UnityEngine;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// One day of the week's daily rewards: plain, active (today's reward is due) or past.
    /// </summary>
    public class DailyRewardWindowDayLine : MonoBehaviour
    {
        [SerializeField]
        private Transform _activeMark = default;

        [SerializeField]
        private Transform _pastMark = default;

        /// <summary>
        /// True marks the day active; false puts the line back to plain.
        /// </summary>
        public void SetActive(bool isActive)
        {
            _activeMark.gameObject.SetActive(isActive);
            _pastMark.gameObject.SetActive(false);
        }

        public void SetAsPast()
        {
            _activeMark.gameObject.SetActive(false);
            _pastMark.gameObject.SetActive(true);
        }
    }
}
