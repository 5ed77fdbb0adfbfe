/*
 * Shows a caught fish's weight and the localized kilogram word in a container, then hides it after
 * a countdown run each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// The bubble by the character that shows a caught fish's weight for a while.
    /// </summary>
    public class CharacterMessage : MonoBehaviour
    {
        [SerializeField]
        private Transform _container = default;

        [SerializeField]
        private Text _label = default;

        [SerializeField]
        private float _showTime = 1.5f;

        private float _time;

        public void ShowCaughtWarning(float weight)
        {
            // Two decimals, so weight 3.456 shows as 3.46 before the unit.
            _label.text = weight.ToString("f2") + " " + Main.Instance.Localization.Get("Kg");
            _container.gameObject.SetActive(true);
            // A new catch while the bubble is shown restarts the full countdown.
            _time = _showTime;
        }

        private void Update()
        {
            if (_time > 0)
            {
                _time -= Time.deltaTime;
                if (_time <= 0)
                {
                    _container.gameObject.SetActive(false);
                }
            }
        }
    }
}
