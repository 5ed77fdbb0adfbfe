using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// The money label. It counts towards the current coins count; a Refresh(int) during a count
    /// moves the target, so the count ends on that number.
    /// </summary>
    public class CoinLabel : MonoBehaviour
    {
        [SerializeField]
        private Text _label = default;

        private int _coinsCount;

        private int _shownCount;

        private Coroutine _counting;

        public void Initialize()
        {
            SetCoinsCount(Main.Instance.Save.GameData.Money);
            Refresh();
        }

        public void SetCoinsCount(int count)
        {
            _coinsCount = count;
        }

        /// <summary>
        /// Stops any count and shows the coins count at once.
        /// </summary>
        public void Refresh()
        {
            if (_counting != null)
            {
                StopCoroutine(_counting);
                _counting = null;
            }

            Show(_coinsCount);
        }

        public void Refresh(int count)
        {
            _coinsCount = count;
            if (_counting == null)
            {
                Show(_coinsCount);
            }
        }

        public void AddCoins(int coins, float delay, float duration)
        {
            CountTo(_coinsCount + coins, delay, duration);
        }

        public void SubtractCoins(int coins, float delay, float duration)
        {
            CountTo(_coinsCount - coins, delay, duration);
        }

        private void CountTo(int count, float delay, float duration)
        {
            _coinsCount = count;
            if (_counting != null)
            {
                StopCoroutine(_counting);
                _counting = null;
            }

            // A coroutine can't run on an inactive object, so the label then jumps to the end.
            if (gameObject.activeInHierarchy == false)
            {
                Show(_coinsCount);
                return;
            }

            _counting = StartCoroutine(Count(_shownCount, delay, duration));
        }

        private IEnumerator Count(int from, float delay, float duration)
        {
            yield return new WaitForSeconds(delay);
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                Show(Mathf.RoundToInt(Mathf.Lerp(from, _coinsCount, t / duration)));
                yield return null;
            }

            _counting = null;
            Show(_coinsCount);
        }

        private void Show(int count)
        {
            _shownCount = count;
            _label.text = count.ToString();
        }
    }
}
