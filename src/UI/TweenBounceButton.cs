using UnityEngine;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// Makes its object pulse in scale while bouncing. It may be started while inactive; it
    /// bounces whenever its object is active.
    /// </summary>
    public class TweenBounceButton : MonoBehaviour
    {
        [SerializeField]
        private float _amplitude = 0.1f;

        [SerializeField]
        private float _speed = 4f;

        private bool _isBouncing;

        private float _time;

        public void StartBounce()
        {
            _isBouncing = true;
        }

        public void PauseBounce()
        {
            _isBouncing = false;
            transform.localScale = Vector3.one;
        }

        private void Update()
        {
            if (_isBouncing)
            {
                _time += Time.unscaledDeltaTime;
                transform.localScale = Vector3.one * (1 + _amplitude * Mathf.Abs(Mathf.Sin(_time * _speed)));
            }
        }
    }
}
