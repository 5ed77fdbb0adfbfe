/*
 * Keeps a pupil on a circle of _radius around its starting local position, pointing toward a
 * target transform. With no target, the pupil stays wherever it was last placed.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    //Moves the pupil in the direction of the object
    public class FishEye : MonoBehaviour
    {
        [SerializeField] private float _radius;

        private Vector3 _defaultPosition;
        private Transform _target;


        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private void Start()
        {
            _defaultPosition = transform.localPosition;
        }

        private void Update()
        {
            if (Main.Instance != null && Main.Instance.IsGame == false)
            {
                return;
            }

            if (_target != null)
            {
                // The rest position is converted through the parent every frame, so the circle
                // moves and rotates with the fish.
                Vector3 center = transform.parent.TransformPoint(_defaultPosition);
                Vector3 offset = _target.position - center;
                // Normalizing makes the target's distance irrelevant. A target exactly at the
                // center gives a zero offset, leaving the pupil at the center.
                offset.Normalize();
                transform.position = center + offset * _radius;
            }
        }
    }
}
