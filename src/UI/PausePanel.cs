/*
 * Main start and pause menu. Show hides the game panel and background, labels the start button
 * Resume or Start depending on whether the game is paused, starts the button animations, bounces
 * the double-bonus button unless a bonus is active, and refreshes badges for newly caught fish,
 * newly hatched fish and idle coins. Hide restores the game panel and money display and stops
 * these animations. The Start coroutine waits for save data, then either hides ads for no-ads
 * owners or shows the no-ads purchase button. Escape or back opens the quit window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EasyMobile;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class PausePanel : MenuPanel
    {
        [Serializable]
        public class CountWarningBox
        {
            [SerializeField] private Transform _container;
            [SerializeField] private Text _label;

            public Transform Container
            {
                get
                {
                    return _container;
                }
            }

            public Text Label
            {
                get
                {
                    return _label;
                }
            }
        }

        [Serializable]
        public class AnimationButtons
        {
            [SerializeField] private MenuPanel _panel;
            [SerializeField] private Animation[] _buttonsList;
            [SerializeField] private Animation _startButton;

            private bool _isPlayAnimations;
            private Coroutine _startButtonPlayCoroutine;


            /// <summary>
            /// Not a Unity message here because the class is no MonoBehaviour; Show calls it and
            /// Hide calls Stop, so each Show starts a new loop.
            /// </summary>
            public void Start()
            {
                _startButtonPlayCoroutine = _panel.StartCoroutine(StartButtonPlay());
            }

            public void Stop()
            {
                // Only the loop stored in the field is stopped.
                if (_startButtonPlayCoroutine != null)
                {
                    _panel.StopCoroutine(_startButtonPlayCoroutine);
                }
            }

            public IEnumerator StartButtonPlay()
            {
                // The loop never ends by itself; the start button pulses every 2.5 seconds until
                // Stop.
                float timeStep = 2.5f;
                while (true)
                {
                    yield return new WaitForSeconds(timeStep);
                    _startButton.Play();
                }
            }

            public IEnumerator PlayButtons()
            {
                // Buttons start 0.15 s apart, the first after one step, so with four buttons the
                // last starts at 0.6 s.
                float timeStep = 0.15f;
                for (int i = 0; i < _buttonsList.Length; i++)
                {
                    yield return new WaitForSeconds(timeStep);
                    _buttonsList[i].Play();
                }

                _isPlayAnimations = true;
            }
        }

        [SerializeField] private MainMenu _mainMenu;
        [SerializeField] private Transform _gamePanel;
        [SerializeField] private Transform _bg;
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _hatchersButton;
        [SerializeField] private Button _fishesButton;
        [SerializeField] private Button _locationsButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Transform _money;
        [SerializeField] private DoubleBonus _doubleBonus;
        [SerializeField] private CountWarningBox _newFishes;
        [SerializeField] private CountWarningBox _incubateFishes;
        [SerializeField] private CountWarningBox _coinsCount;
        [SerializeField] private AnimationButtons _animationButtons;
        [SerializeField] private Color _disableColor;
        [SerializeField] private Transform _warningGears;
        [SerializeField] private Button _noAdsButton;
        [SerializeField] private TweenBounceButton _tweenBounceButton;

        /// <summary>
        /// The rating is requested only while CountShowResultWindow equals exactly this value.
        /// </summary>
        private const int RateRequestRound = 5;

        private Text _startButtonLabel;
        private string _resumeButtonText;
        private string _startButtonText;
        private bool _adsIsInit;

        public Button StartButton
        {
            get
            {
                return _startButton;
            }
        }

        public Button LocationsButton
        {
            get
            {
                return _locationsButton;
            }
        }

        private Text StratButtonLabel
        {
            get
            {
                // The first access finds a Text among the start button's children and caches it;
                // if none is found it stays null and the lookup repeats on the next access.
                if (_startButtonLabel == null && _startButton != null)
                {
                    _startButtonLabel = _startButton.GetComponentInChildren<Text>();
                }
                return _startButtonLabel;
            }
        }

        private void Awake()
        {
            RegisterButtonEvents();
            // Both labels are localized once here and reused by every Show.
            InitializeTexts();
            _noAdsButton.gameObject.SetActive(false);
            AdsMediationManager.Instance.FetchInterstitional();
        }

        public void SetMenuButtonsEnabled(bool isEnable)
        {
            _locationsButton.gameObject.SetActive(isEnable);
            _fishesButton.gameObject.SetActive(isEnable);
            _hatchersButton.gameObject.SetActive(isEnable);
            _shopButton.gameObject.SetActive(isEnable);
        }

        private IEnumerator Start()
        {
            // Polls at each frame end until Main and its save data exist, since this Start may run
            // before they are ready.
            while(Main.Instance == null || Main.Instance.Save == null || Main.Instance.Save.GameData == null)
            {
                yield return new WaitForEndOfFrame();
            }
            _doubleBonus.Initialize();
            if (Main.Instance.Save.GameData.NoAds)
            {
                _noAdsButton.gameObject.SetActive(false);
                AdsMediationManager.Instance.HideAds();
            }
            else
            {
                _noAdsButton.gameObject.SetActive(true);
                _noAdsButton.onClick.AddListener(BuyNoAds);
                // Subscribed only when no-ads is not owned; the purchase callback just hides the
                // button.
                Purchaser.Instance.OnNoAdsPurchased += OnNoAdsPurchased;
            }
        }

        private void BuyNoAds()
        {
            Purchaser.Instance.BuyNoAds();
        }

        private void OnNoAdsPurchased(UnityEngine.Purchasing.Product product)
        {
            _noAdsButton.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            RemoveButtonEvents();
        }

        public override bool Hide()
        {
            bool result = base.Hide();
            _money.gameObject.SetActive(true);
            _gamePanel.gameObject.SetActive(true);
            // An empty string clears the double-bonus timer text.
            _doubleBonus.SetDoubleButtonTimer(string.Empty);
            _animationButtons.Stop();
            StopShakeBonusButton();

            // Guarded because the manager instance may be absent.
            if (UITelbetorSquareManager.Instance != null)
            {
                UITelbetorSquareManager.Instance.RemoveSquare();
            }

            return result;
        }

        public override void Show()
        {
            // The bonus button bounces only while no double bonus is active.
            if (_doubleBonus != null && _doubleBonus.IsBonusActive())
            {
                StopShakeBonusButton();
            }
            else
            {
                StartShakeBonusButton();
            }
            _doubleBonus.SetDoubleButtonTimer(string.Empty);
            base.Show();
            _bg.gameObject.SetActive(false);
            _gamePanel.gameObject.SetActive(false);
            // The same panel acts as start screen and pause screen; IsPause chooses the start
            // button label.
            bool isPause = Main.Instance.Data.GameGui.IsPause;
            string text = isPause ? _resumeButtonText : _startButtonText;
            SetStartButtonText(text);
            _animationButtons.Start();
            GetComponent<Animation>().Play();
            InitNewFishesWarning();
            InitIncubateFishesWarning();
            InitCoins();

            // The gear warning shows when gears need animating and have not been opened; it is
            // checked again whenever the app regains focus.
            _warningGears.gameObject.SetActive(Main.Instance.Save.GameData.NeedAnimateGears && Main.Instance.Save.GameData.IsOpenGears == false);

            UITelbetorSquareManager.Instance.HandleCrossPromoSquare();

            // Example: with the count at 5, the game not paused and the store allowing it, a
            // rating is requested, and again on each Show while the count stays at 5.
            if (isPause == false &&
                Main.Instance.Save.GameData.CountShowResultWindow == RateRequestRound &&
                StoreReview.CanRequestRating())
                StoreReview.RequestRating();
        }

        private void StartShakeBonusButton()
        {
            _tweenBounceButton.StartBounce();
        }

        private void StopShakeBonusButton()
        {
            _tweenBounceButton.PauseBounce();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                _warningGears.gameObject.SetActive(Main.Instance.Save.GameData.NeedAnimateGears && Main.Instance.Save.GameData.IsOpenGears == false);
            }
        }

        private void InitNewFishesWarning()
        {
            List<string> list = Main.Instance.Save.GameData.GetNewCatchedFishList();
            if (list == null || list.Count == 0)
            {
                _newFishes.Container.gameObject.SetActive(false);
            }
            else
            {
                _newFishes.Container.gameObject.SetActive(true);
                _newFishes.Label.text = list.Count.ToString();
            }
        }

        private void InitCoins()
        {
            // The first call stamps the current time, so the bonus starts from zero hours.
            if(Main.Instance.Save.GameData.FishCoinsBonusTime == default(DateTime))
            {
                Main.Instance.Save.GameData.FishCoinsBonusTime = UnbiasedTime.Instance.Now();
            }
            TimeSpan t = UnbiasedTime.Instance.Now() - Main.Instance.Save.GameData.FishCoinsBonusTime;

            // Whole hours since the stamp, clamped to 0..5, so a clock set back gives 0 and long
            // absences count as 5.
            int hours = Mathf.Clamp((int)t.TotalHours, 0, 5);
            List<string> list = Main.Instance.Save.GameData.GetCatchedFishList();
            int bonusCoins = 0;

            for (int i = 0; i < list.Count; i++)
            {
                FishSettings settins = GameBalance.Instance.GetFish(list[i]);
                if (settins != null)
                {
                    // Each caught fish adds avaliableAfterLake + 1 per hour; two fish with values
                    // 0 and 2 over 3 hours give (1 + 3) * 3 = 12.
                    bonusCoins += (settins.avaliableAfterLake + 1) * hours;
                }
            }

            // The total is only stored and shown; this method neither pays it out nor resets the
            // time stamp.
            Main.Instance.Save.GameData.CountBonusCoins = bonusCoins;

            if(bonusCoins == 0)
            {
                _coinsCount.Container.gameObject.SetActive(false);
            }
            else
            {
                _coinsCount.Container.gameObject.SetActive(true);
                _coinsCount.Label.text = bonusCoins.ToString();
            }
        }

        private void InitIncubateFishesWarning()
        {
            List<string> list = Main.Instance.Save.GameData.GetNewHatchFishList();
            if (list == null || list.Count == 0)
            {
                _incubateFishes.Container.gameObject.SetActive(false);
            }
            else
            {
                _incubateFishes.Container.gameObject.SetActive(true);
                _incubateFishes.Label.text = list.Count.ToString();
            }
        }


        private void RegisterButtonEvents()
        {
            _startButton.onClick.AddListener(PressStart);
            _fishesButton.onClick.AddListener(PressFishes);
            _hatchersButton.onClick.AddListener(PressHatchers);
            _settingsButton.onClick.AddListener(PressSettings);
            _shopButton.onClick.AddListener(PressShop);
            _locationsButton.onClick.AddListener(PressLocations);
            _doubleBonus.OnPress.AddListener(_mainMenu.ShowWatchVideoPanel);
        }

        /// <summary>
        /// Mirrors RegisterButtonEvents so each listener added there is removed on destroy.
        /// </summary>
        private void RemoveButtonEvents()
        {
            _startButton.onClick.RemoveListener(PressStart);
            _fishesButton.onClick.RemoveListener(PressFishes);
            _hatchersButton.onClick.RemoveListener(PressHatchers);
            _settingsButton.onClick.RemoveListener(PressSettings);
            _shopButton.onClick.RemoveListener(PressShop);
            _locationsButton.onClick.RemoveListener(PressLocations);
            _doubleBonus.OnPress.RemoveListener(_mainMenu.ShowWatchVideoPanel);
        }


        private void PressStart()
        {
            // Here the start button only refreshes the money display.
            Main.Instance.Data.GameGui.RefreshMoney();
        }

        private void PressLocations()
        {
            _mainMenu.ShowMap();
            CallAnalyticsButtonEvent("locations button");
        }

        private void PressFishes()
        {
            _mainMenu.ShowFishes();
            CallAnalyticsButtonEvent("fishdex button");
        }

        private void PressHatchers()
        {
            _mainMenu.ShowHatchers();
            CallAnalyticsButtonEvent("hatchers button");
        }

        private void PressSettings()
        {
            _mainMenu.ShowSettings();
            CallAnalyticsButtonEvent("settings button");
        }

        private void PressShop()
        {
            _mainMenu.ShowShop();
            CallAnalyticsButtonEvent("shop button");
        }

        private void InitializeTexts()
        {
            _resumeButtonText = Main.Instance.Localization.Get("ResumeButton");
            _startButtonText = Main.Instance.Localization.Get("StartButton");
        }

        protected override void PressBack()
        {
            _mainMenu.ShowQuitWindow();
        }

        private void SetStartButtonText(string text)
        {
            if (StratButtonLabel != null)
            {
                StratButtonLabel.text = text;
            }
        }

        private void CallAnalyticsButtonEvent(string buttonName)
        {
            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.PressButton(buttonName);
            }
        }

        protected override void Update()
        {
            base.Update();
            // The double bonus gets its per-frame tick from this panel's Update.
            _doubleBonus.Update();
        }
    }
}
