/*
 * Holds the serialized references to the in-game HUD and exposes them read-only so Gui can attach
 * listeners and set label text. It is a plain serializable class, not a component, so its
 * Initialize and Update run only when the owner calls them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public sealed class GameUI
    {
        #region Fields

        [SerializeField]
        private CatchBar _bar;
        [SerializeField]
        private Button _menuButton;
        [SerializeField]
        private Text _timerLabel;
        [SerializeField]
        private Text _weightLabel;
        [SerializeField]
        private CoinLabel _coinLabel;
        [SerializeField]
        private Text _gameVersionLabel;
        [SerializeField]
        private CharacterMessage _message;
        [SerializeField]
        private WarningTimeLabel _warningTimeLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the handler created when the object is built; the private PressHelp invokes it.
        /// </summary>
        public EventHandler OnPressHelp { get { return _onPressHelp; } }

        public Button MenuButton { get { return _menuButton; } }

        public CatchBar ScoreBar { get { return _bar; } }

        public Text GameVersionLabel { get { return _gameVersionLabel; } }

        public Text TimerLabel { get { return _timerLabel; } }

        public Text WeightLabel { get { return _weightLabel; } }

        public CharacterMessage Message { get { return _message; } }

        public WarningTimeLabel WarningTimeLabel { get { return _warningTimeLabel; } }

        #endregion

        #region Methods

        public void Initialize()
        {
            // Clears the weight label so no total shows before the first catch.
            _weightLabel.text = string.Empty;
            _coinLabel.Initialize();
        }

        private void PressHelp()
        {
            _onPressHelp.Invoke();
        }

        public void Update()
        {
            // The warning label reference is optional; when it is null the frame is skipped.
            if(_warningTimeLabel != null)
            {
                _warningTimeLabel.Update();
            }
        }

        public void ShowGameVersion(bool isShow)
        {
            _gameVersionLabel.enabled = isShow;
        }

        #endregion

        #region Fields

        /// <summary>
        /// This field is not serialized; it is created along with the object, so OnPressHelp has a
        /// handler before Initialize runs.
        /// </summary>
        private EventHandler _onPressHelp = new EventHandler();

        #endregion
    }
}
