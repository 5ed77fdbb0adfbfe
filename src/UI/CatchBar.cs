using System.Collections.Generic;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A row of one icon per fish caught this session, left to right, each in its fish's colour.
    /// </summary>
    public class CatchBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab = default;

        [SerializeField]
        private float _itemStep = 50f;

        private List<Image> _items = new List<Image>();

        private int _count;

        /// <summary>
        /// Shows the icons up to the new fish's; number is the count caught before it (Character.AddCatchedFish),
        /// and the new one takes the fish's body colour.
        /// </summary>
        public void Set(int number, FishSettings fishSettings)
        {
            number++;
            while (_items.Count < number)
            {
                Image item = Instantiate(_itemPrefab, transform).GetComponent<Image>();
                item.transform.localPosition = new Vector3(_items.Count * _itemStep, 0, 0);
                _items.Add(item);
            }

            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(i < number);
            }

            _count = number;
            if (number > 0)
            {
                _items[number - 1].color = fishSettings.bodyColor.ToColorRGB();
            }
        }

        /// <summary>
        /// The last shown icon's position in the bar's parent; the bar's own position with none.
        /// </summary>
        public Vector3 GetLastItemLocalPosition()
        {
            if (_count == 0)
            {
                return transform.localPosition;
            }

            return transform.localPosition + _items[_count - 1].transform.localPosition;
        }
    }
}
