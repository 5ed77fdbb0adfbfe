/*
 * Places a coin at a start transform, glides it to an end transform over a set time, then destroys
 * it.
 */
using System.Collections;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A coin that flies from one transform to another and is then destroyed.
    /// </summary>
    public class AnimateCoinBonus : MonoBehaviour
    {
        [SerializeField]
        private float _duration = 0.5f;

        public void TweenCoin(Transform start, Transform end)
        {
            transform.position = start.position;
            // A coroutine can't start on an inactive object, so the coin is destroyed at once
            // instead.
            if (gameObject.activeInHierarchy == false)
            {
                Destroy(gameObject);
                return;
            }

            StartCoroutine(Fly(start.position, end));
        }

        private IEnumerator Fly(Vector3 start, Transform end)
        {
            for (float t = 0; t < _duration; t += Time.deltaTime)
            {
                // Reads end.position every frame, so a moving target is followed; with _duration
                // 0.5 and t 0.25 the coin is halfway.
                transform.position = Vector3.Lerp(start, end.position, t / _duration);
                yield return null;
            }

            transform.position = end.position;
            Destroy(gameObject);
        }
    }
}
