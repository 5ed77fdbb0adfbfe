/*
 * A shop button that can also show a lure's sink speed as a whole number; without the optional
 * label, SetSinkSpeed does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class LureShopButton : ShopButtonBase
    {
        [SerializeField]
        private Text _sinkSpeedLabel = default;

        /// <summary>
        /// The label is optional.
        /// </summary>
        public void SetSinkSpeed(int speed)
        {
            if (_sinkSpeedLabel != null)
            {
                _sinkSpeedLabel.text = speed.ToString();
            }
        }
    }
}
