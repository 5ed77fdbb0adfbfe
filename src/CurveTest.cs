using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Moves a target along a quadratic Bezier curve from start through control to end, at about
    /// speed units per second (the curve's length is taken as its control polygon's).
    /// </summary>
    public class CurveTest
    {
        private Transform _target;
        private Vector3 _start;
        private Vector3 _control;
        private Vector3 _end;
        private float _step;
        private float _t;

        public bool IsUpdate { get { return _t < 1; } }

        public void Initialize(Transform target, Vector3 start, Vector3 control, Vector3 end, float speed)
        {
            _target = target;
            _start = start;
            _control = control;
            _end = end;
            _step = speed / (Vector3.Distance(start, control) + Vector3.Distance(control, end));
            _t = 0;
        }

        public void Update()
        {
            _t = Mathf.Clamp01(_t + Time.deltaTime * _step);
            _target.position = Vector3.Lerp(Vector3.Lerp(_start, _control, _t), Vector3.Lerp(_control, _end, _t), _t);
        }
    }
}
