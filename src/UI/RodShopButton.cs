/*
 * A shop button that also shows a rod's rope length as the number plus " m", so 25 shows "25 m";
 * with no label assigned the call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class RodShopButton : ShopButtonBase
    {
        [SerializeField]
        private Text _lengthRopeLabel = default;

        public void SetRopeLength(int length)
        {
            if (_lengthRopeLabel != null)
            {
                _lengthRopeLabel.text = length + " m";
            }
        }
    }
}
