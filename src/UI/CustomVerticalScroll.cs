using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A vertical list made anew on each Initialize: rows of the cell prefab under the content,
    /// one below another, until there are at least count cells. A row may hold several cells
    /// (every T in the prefab); objectsList holds them all in order.
    /// </summary>
    [System.Serializable]
    public class CustomVerticalScroll<T> where T : Component
    {
        [SerializeField]
        private RectTransform _content = default;

        [SerializeField]
        private GameObject _cellPrefab = default;

        [SerializeField]
        private float _cellHeight = default;

        protected int count;

        protected List<T> objectsList = new List<T>();

        private List<GameObject> _rows = new List<GameObject>();

        protected float StartContentHeight { get; set; }

        protected RectTransform ContentRect
        {
            get
            {
                return _content;
            }
        }

        public void Initialize(int count)
        {
            this.count = count;
            PreInit();

            // The old rows are hidden now, so they do nothing until they are destroyed at the
            // end of the frame.
            foreach (var row in _rows)
            {
                row.SetActive(false);
                GameObject.Destroy(row);
            }
            _rows.Clear();
            objectsList.Clear();

            int cellsInRow = Mathf.Max(1, _cellPrefab.GetComponentsInChildren<T>(true).Length);
            int rows = (count + cellsInRow - 1) / cellsInRow;
            for (int i = 0; i < rows; i++)
            {
                GameObject row = GameObject.Instantiate(_cellPrefab, _content);
                row.transform.localPosition -= new Vector3(0, i * _cellHeight, 0);
                _rows.Add(row);
                objectsList.AddRange(row.GetComponentsInChildren<T>(true));
            }

            _content.sizeDelta = new Vector2(_content.sizeDelta.x, StartContentHeight + rows * _cellHeight);
            PostInit();
        }

        /// <summary>
        /// The first count cells that match.
        /// </summary>
        public List<T> GetObjects(System.Predicate<T> predicate)
        {
            return objectsList.GetRange(0, count).FindAll(predicate);
        }

        protected virtual void PreInit()
        {
        }

        protected virtual void PostInit()
        {
        }
    }
}
