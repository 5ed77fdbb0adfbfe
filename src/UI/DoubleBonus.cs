using System;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// The pause screen's double money button. A rewarded video gives two hours of double money
    /// (GameData.DoubleBonus is its start); while it lasts the button shows the time left and
    /// pressing it does nothing.
    /// </summary>
    [Serializable]
    public class DoubleBonus
    {
        [SerializeField]
        private Button _button = default;

        [SerializeField]
        private Text _timerLabel = default;

        private EventHandler _onPress = new EventHandler();

        private bool _isInit;

        public EventHandler OnPress
        {
            get
            {
                return _onPress;
            }
        }

        public void Initialize()
        {
            _button.onClick.AddListener(Press);
            _isInit = true;
        }

        public bool IsBonusActive()
        {
            return Main.Instance.Save.GameData.IsAdBonus;
        }

        public void SetDoubleButtonTimer(string text)
        {
            _timerLabel.text = text;
        }

        public void Update()
        {
            // The pause panel updates this from its first frame, before the save is ready.
            if (_isInit == false)
            {
                return;
            }

            bool isActive = IsBonusActive();
            _button.interactable = isActive == false;

            string text = string.Empty;
            if (isActive)
            {
                TimeSpan left = Main.Instance.Save.GameData.DoubleBonus.AddHours(2) - UnbiasedTime.Instance.Now();
                text = UIService.GetShortTimeText(left);
            }

            if (_timerLabel.text != text)
            {
                SetDoubleButtonTimer(text);
            }
        }

        private void Press()
        {
            if (IsBonusActive() == false)
            {
                _onPress.Invoke();
            }
        }
    }
}
