/*
 * Displays one shop item's name, sprite and status. The three statuses are on sale with a cost,
 * owned, and in use. Each status setter turns its own status object on and the other two off, so
 * only one shows at a time. IsSaleStatus reflects the last setter called. The optional glow can be
 * toggled, and the ExtendedButton on the same object is fetched on first access and cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class ShopButtonBase : MonoBehaviour
    {
        [SerializeField]
        private Image _image = default;

        [SerializeField]
        private Text _titleLabel = default;

        [SerializeField]
        private Text _costLabel = default;

        [SerializeField]
        private Transform _inUseStatus = default;

        [SerializeField]
        private Transform _mineStatus = default;

        [SerializeField]
        private Transform _costStatus = default;

        [SerializeField]
        private Transform _glowEffect = default;
        
        /// <summary>
        /// Stays null if the object has no ExtendedButton, and GetComponent then runs again on
        /// every access.
        /// </summary>
        private ExtendedButton _extendedButton;

        /// <summary>
        /// False until SetSaleStatus is called, and cleared again by the owned and in-use setters.
        /// </summary>
        private bool _isSaleStatus;

        public ExtendedButton Button
        {
            get
            {
                if (_extendedButton == null)
                {
                    _extendedButton = GetComponent<ExtendedButton>();
                }

                return _extendedButton;
            }
        }

        public bool IsSaleStatus => _isSaleStatus;

        public void SetName(string name)
        {
            // Shown upper-cased; a null name throws here.
            _titleLabel.text = name.ToUpper();
        }

        public void SetOwnStatus()
        {
            _isSaleStatus = false;
            _costStatus.gameObject.SetActive(false);
            _inUseStatus.gameObject.SetActive(false);
            _mineStatus.gameObject.SetActive(true);
        }

        public void SetUseStatus()
        {
            _isSaleStatus = false;
            _costStatus.gameObject.SetActive(false);
            _inUseStatus.gameObject.SetActive(true);
            _mineStatus.gameObject.SetActive(false);
        }

        public void SetSaleStatus(int cost)
        {
            _isSaleStatus = true;
            _costStatus.gameObject.SetActive(true);
            _inUseStatus.gameObject.SetActive(false);
            _mineStatus.gameObject.SetActive(false);
            // A cost of 150 shows as "150".
            _costLabel.text = cost.ToString();
        }

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public void HideHighlight()
        {
            Debug.Log("<color=green>Hide</color> " + _titleLabel.text);
            // The glow is optional; the log line is written either way.
            if (_glowEffect != null)
            {
                _glowEffect.gameObject.SetActive(false);
            }
        }

        public void ShowHighlight()
        {
            Debug.Log("<color=green>Show</color> " + _titleLabel.text);
            if (_glowEffect != null)
            {
                _glowEffect.gameObject.SetActive(true);
            }
        }
    }
}
