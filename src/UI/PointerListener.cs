/*
 * Sets the object's x and y scale to _scale while pressed and restores the scale captured in Awake
 * on release; z keeps its original value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UltimateFishmaster.UI
{
    public class PointerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private float _scale = default;

        private Vector3 _defaultScale;

        private void Awake()
        {
            _defaultScale = transform.localScale;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Absolute, not relative: a button with a default scale of 2 still ends up at exactly
            // _scale while pressed.
            transform.localScale = new Vector3(_scale, _scale, _defaultScale.z);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = _defaultScale;
        }
    }
}
