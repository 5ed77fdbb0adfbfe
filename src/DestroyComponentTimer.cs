/*
 * Destroys its whole game object a serialized delay after Start, one second by default.
 */
namespace UltimateFishmaster
{
    using UnityEngine;

    public sealed class DestroyComponentTimer : MonoBehaviour
    {
        [SerializeField]
        private float _timeToDestroyAfterStart = 1f;

        private void Start()
        {
            Destroy(gameObject, _timeToDestroyAfterStart);
        }
    }
}
