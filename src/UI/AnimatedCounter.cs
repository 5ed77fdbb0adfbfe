using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// Counts a label up from 0 to a value and ends on value.ToString(format) + postfix.
    /// </summary>
    public class AnimatedCounter : MonoBehaviour
    {
        [SerializeField]
        private Text _label = default;

        [SerializeField]
        private string _format = "f0";

        /// <summary>
        /// After delay the label counts for duration seconds, scaled by popScale while counting.
        /// </summary>
        public void Run(float value, float delay, float duration, float popScale, string postfix)
        {
            StopAllCoroutines();
            transform.localScale = Vector3.one;
            if (gameObject.activeInHierarchy == false)
            {
                _label.text = value.ToString(_format) + postfix;
                return;
            }

            StartCoroutine(Count(value, delay, duration, popScale, postfix));
        }

        private IEnumerator Count(float value, float delay, float duration, float popScale, string postfix)
        {
            _label.text = 0f.ToString(_format) + postfix;
            yield return new WaitForSeconds(delay);

            transform.localScale = Vector3.one * popScale;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                _label.text = Mathf.Lerp(0, value, t / duration).ToString(_format) + postfix;
                yield return null;
            }

            transform.localScale = Vector3.one;
            _label.text = value.ToString(_format) + postfix;
        }
    }
}
