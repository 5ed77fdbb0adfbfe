using UnityEngine;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// A circle drawn with debug lines for one frame per Draw.
    /// </summary>
    public class DebugCircle
    {
        private int _segments;
        private float _radius;
        private Vector3[] _points;

        public DebugCircle(int segments, float radius)
        {
            _segments = segments;
            _radius = radius;
        }

        public void Initialize()
        {
            _points = new Vector3[_segments + 1];
            for (int i = 0; i <= _segments; i++)
            {
                float angle = 2 * Mathf.PI * i / _segments;
                _points[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * _radius;
            }
        }

        public void Clear()
        {
            // Debug lines last one frame, so there is nothing left to remove.
        }

        public void Draw(float x, float y)
        {
            Vector3 center = new Vector3(x, y);
            for (int i = 0; i < _segments; i++)
            {
                Debug.DrawLine(center + _points[i], center + _points[i + 1], Color.green);
            }
        }
    }
}
