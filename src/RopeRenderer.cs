using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Draws the rope's line through its nodes. The end of the line can be tinted; DefaultColor
    /// is the line's colour when the rope wakes.
    /// </summary>
    public class RopeRenderer : MonoBehaviour
    {
        [SerializeField]
        private LineRenderer _lineRenderer;

        private Rope _rope;
        private Color _defaultColor;

        public Color DefaultColor { get { return _defaultColor; } }

        private void Awake()
        {
            _rope = GetComponent<Rope>();
            _defaultColor = _lineRenderer.startColor;
        }

        private void LateUpdate()
        {
            Node[] nodes = _rope.Nodes;
            _lineRenderer.positionCount = nodes.Length;
            for (int i = 0; i < nodes.Length; i++)
            {
                _lineRenderer.SetPosition(i, nodes[i].transform.position);
            }
        }

        public void SetColorToEnd(Color color)
        {
            _lineRenderer.endColor = color;
        }

        public void SetDefaultColor()
        {
            _lineRenderer.startColor = _defaultColor;
            _lineRenderer.endColor = _defaultColor;
        }
    }
}
