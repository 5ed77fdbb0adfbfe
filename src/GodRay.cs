/*
 * Loops a FadeGroup in and out: each Raycast step fades toward the given state, waits one fade
 * time and then starts the next step with the opposite state.
 */
using System.Collections;
using UnityEngine;

namespace UltimateFishmaster
{
    [RequireComponent(typeof(FadeGroup))]
    public sealed class GodRay : MonoBehaviour
    {
        private FadeGroup _fadeGroup;

        private void Awake()
        {
            _fadeGroup = GetComponent<FadeGroup>();
        }

        /// <summary>
        /// Shows the group at once, then begins the cycle with a fade out.
        /// </summary>
        private void Start()
        {
            _fadeGroup.SetActive(true, true);
            StartCoroutine(Raycast(false));
        }

        private IEnumerator Raycast(bool isActive)
        {
            _fadeGroup.SetActive(isActive, false);
            // WaitForSeconds uses scaled time while FadeGroup fades in unscaled time, so a
            // timeScale of 0 halts the cycle after the current fade.
            yield return new WaitForSeconds(_fadeGroup.FadeTime);
            StartCoroutine(Raycast(!isActive));
        }

        public void SetActive(bool isActive)
        {
            if (!isActive)
            {
                StopAllCoroutines();
                _fadeGroup.SetActive(false, false);
            }
            else
            {
                StartCoroutine(Raycast(true));
            }
        }
    }
}
