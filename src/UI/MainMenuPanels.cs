/*
 * Shared menu helpers and small panels: static time and colour formatting, a last-seconds
 * countdown label, a rewarded-video panel that pauses the game and adds time, a shop purchase
 * panel and a confirm dialog. The panels read and write game state through Main.Instance.Save and
 * refresh the money display after spending. The ad panel listens for video availability only while
 * shown. The dialog hands back the id given to Show, and its yes subscribers are dropped on every
 * hide.
 */
using System;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class UIService
    {
        #region Methods

        #region Public

        public static string GetTimeText(TimeSpan time)
        {
            // Hours come from TotalHours, so durations past a day keep counting up. For example,
            // 26 h 5 min 3 s gives "26h:05m:03s".
            return string.Format("{0:D2}h:{1:D2}m:{2:D2}s", (int) Mathf.Floor((float) time.TotalHours), time.Minutes, time.Seconds);
        }

        public static string GetShortTimeText(TimeSpan time)
        {
            // Same numbers as GetTimeText without the unit letters, for example "26:05:03".
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int) Mathf.Floor((float) time.TotalHours), time.Minutes, time.Seconds);
        }

        public static string GetBlueString(string text)
        {
            // Wraps the text in a Unity rich-text colour tag, so the target label needs rich text
            // enabled.
            return string.Format(@"<color=#0087EF>{0}</color>", text);
        }

        public static string GetYellowString(string text)
        {
            return string.Format(@"<color=#FDBB00>{0}</color>", text);
        }

        #endregion

        #endregion
    }

    [Serializable]
    public class WarningTimeLabel
    {
        [SerializeField]
        private Text _label;
        /// <summary>
        /// Upper bound of the countdown; values from 1 up to this, inclusive, are shown.
        /// </summary>
        [SerializeField]
        private int _timeToShow = 5;
        private float _time;

        public GameTimer Timer { get; set; }

        /// <summary>
        /// Timer must be assigned before the first Update. A value in range is shown truncated, for
        /// example 3.7 shows "3", and anything outside the range clears the label. Text is only
        /// written when it changes, so the label is not reassigned every frame.
        /// </summary>
        public void Update()
        {
            _time = Timer.GetTime();
            if (_time <= _timeToShow && _time >= 1)
            {
                var text = ((int) Timer.GetTime()).ToString();
                if (!_label.text.Equals(text))
                {
                    _label.text = text;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_label.text))
                {
                    _label.text = string.Empty;
                }
            }
        }
    }


    public class BonusTimePanel : MenuPanelWithBackButton
    {
        #region Fields

        [SerializeField]
        private Button _watchButton;

        #endregion

        #region Constructor

        #endregion

        #region Life Cycle

        protected override void Awake()
        {
            base.Awake();
            _watchButton.onClick.AddListener(PressWatch);

            // This reflects ad availability at Awake; Show checks again and then follows
            // OnRewardVideoAvailable.
            UpdateButtons();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only hides the panel; Hide does the unpausing.
        /// </summary>
        protected override void PressBack()
        {
            Hide();
        }

        private void PressWatch()
        {
            // On reward, EnableTimeBonus runs. The second callback is PressBack, which hides the
            // panel.
            AdsMediationManager.Instance.ShowRewardedVideo(EnableTimeBonus, PressBack);
        }

        private void EnableTimeBonus()
        {

            // Adds 10 to the game timer and turns off interstitials.
            Main.Instance.Timer.AddTime(10);
            AdsMediationManager.Instance.IsInterstitialAllowed = false;
            Debug.Log("debug: BonustimePanel, here we put IsInterstitialAllowed =" + AdsMediationManager.Instance.IsInterstitialAllowed);
        }

        private void UpdateButtons()
        {
            var avaliable = AdsMediationManager.Instance.IsRewardedVideoAvaliable();
            _watchButton.gameObject.SetActive(avaliable);
        }

        /// <summary>
        /// Records whether Show ran, so Hide only unpauses a pause that Show started.
        /// </summary>
        private bool _isShow;

        public override void Show()
        {
            base.Show();
            _isShow = true;
            AdsMediationManager.Instance.OnRewardVideoAvailable += OnRewardVideoAvailable;
            UpdateButtons();

            // Matched by QuickUnpause in Hide.
            Main.Instance.Data.GameGui.QuickPause();
        }

        private void OnRewardVideoAvailable(bool isAvailable)
        {
            UpdateButtons();
        }

        public override bool Hide()
        {
            if (_isShow)
            {
                Main.Instance.Data.GameGui.QuickUnpause();
            }

            // Unsubscribes on every Hide. Removing a handler that is not attached has no effect,
            // so calling Hide again does nothing here.
            AdsMediationManager.Instance.OnRewardVideoAvailable -= OnRewardVideoAvailable;
            _isShow = false;
            return base.Hide();
        }

        #endregion
    }

    [Serializable]
    public class BuyShopItemPanel : MenuPanelWithBackButton
    {
        #region Fields

        [SerializeField]
        private Button _buy;
        [SerializeField]
        private Text _costLabel;
        [SerializeField]
        private Image _lureImage;
        [SerializeField]
        private Image _rodImage;
        [SerializeField]
        private GameObject _lureContainer;
        [SerializeField]
        private GameObject _rodContainer;
        [SerializeField]
        private Text _descriptionLabel;
        [SerializeField]
        private Text _purchasedLabel;
        private ShopSettings _settings;

        #endregion

        #region Life Cycle

        protected override void Awake()
        {
            base.Awake();
            _buy.onClick.AddListener(PressBuy);
        }

        #endregion

        #region Methods

        private void PressBuy()
        {
            // Does nothing when no item is set, for example after PressBack has cleared it.
            if (_settings != null)
            {
                // The type is matched against the enum names as strings. Any other type string
                // skips both adds, but the cost below is still taken.
                if (_settings.type == ShopSettings.Type.lure.ToString())
                {
                    Main.Instance.Save.GameData.AddAvaliableLure(_settings.personalId);
                }
                else if (_settings.type == ShopSettings.Type.rod.ToString())
                {
                    Main.Instance.Save.GameData.AddAvaliableRod(_settings.personalId);
                }

                // Money is not checked again here; SetItem only shows the buy button when the cost
                // is covered.
                Main.Instance.Save.GameData.Money -= _settings.cost;
                Main.Instance.Data.GameGui.RefreshMoney();
                Main.Instance.Save.SaveAll();

                PressBack();
            }
        }

        protected override void PressBack()
        {
            // Goes back to the shop and clears _settings, so a repeated buy press finds no item.
            Menu.ShowShop();
            _settings = null;
        }

        public void SetItem(ShopSettings settings, Sprite image)
        {
            _settings = settings;
            // Buy is shown only if money covers the cost. It is hidden again below if the item is
            // already owned, which also shows the purchased label.
            bool moneyAvalieble = Main.Instance.Save.GameData.Money >= settings.cost;
            _buy.gameObject.SetActive(moneyAvalieble);
            _costLabel.text = settings.cost.ToString();
            _descriptionLabel.text = Main.Instance.Localization.Get(settings.descriptionKey);
            _purchasedLabel.text = string.Empty;

            // Anything that is not a lure is handled as a rod, for both the ownership check and
            // the image.
            if (settings.type == ShopSettings.Type.lure.ToString())
            {
                var avaliableLures = Main.Instance.Save.GameData.GetAvaliableLures();
                if (avaliableLures.Contains(_settings.personalId))
                {
                    _buy.gameObject.SetActive(false);
                    _purchasedLabel.text = Main.Instance.Localization.Get("purchased");
                }

                _lureContainer.SetActive(true);
                _rodContainer.SetActive(false);
                _lureImage.sprite = image;
            }
            else
            {
                var avaliableRods = Main.Instance.Save.GameData.GetAvaliableRods();
                if (avaliableRods.Contains(_settings.personalId))
                {
                    _buy.gameObject.SetActive(false);
                    _purchasedLabel.text = Main.Instance.Localization.Get("purchased");
                }

                _lureContainer.SetActive(false);
                _rodContainer.SetActive(true);
                _rodImage.sprite = image;
            }
        }
        #endregion
    }

    [Serializable]
    public class BuyWindow
    {
        #region Fields

        [SerializeField]
        private Transform _root;
        [SerializeField]
        private Button _yesButton;
        [SerializeField]
        private Button _noButton;
        [SerializeField]
        private Text _descriptionLabel;
        /// <summary>
        /// Created inline, so OnPressYes and OnHide can be subscribed to before Initialize.
        /// </summary>
        private EventHandler<int> _onPressYes = new EventHandler<int>();
        private EventHandler _onHide = new EventHandler();
        private int _id = -1;
        #endregion

        #region Properties

        public EventHandler<int> OnPressYes { get
        {
            return _onPressYes;
        } }

        public EventHandler OnHide { get
            {
                return _onHide;
            } }

        /// <summary>
        /// Checks the label for null, unlike Show, which writes the label directly.
        /// </summary>
        public string Description { get
            {
                if (_descriptionLabel != null)
                {
                    return _descriptionLabel.text;
                }

                return string.Empty;
            }
            set
            {
                if (_descriptionLabel != null)
                {
                    _descriptionLabel.text = value;
                }
            } }

        #endregion

        #region Methods

        /// <summary>
        /// Call once only: each call adds another listener to both buttons.
        /// </summary>
        public void Initialize()
        {
            _yesButton.onClick.AddListener(PressYes);
            _noButton.onClick.AddListener(PressNo);
        }

        private void PressYes()
        {
            // Invoke runs before Hide, since Hide resets _id to -1 and clears the yes subscribers.
            _onPressYes.Invoke(_id);
            Hide();
        }

        private void PressNo()
        {
            _onHide.Invoke();
            Hide();
        }

        /// <summary>
        /// The message is shown uppercased, and the id is kept until Hide.
        /// </summary>
        public void Show(string message, int id)
        {
            _id = id;
            _root.gameObject.SetActive(true);
            _descriptionLabel.text = message.ToUpper();
        }

        /// <summary>
        /// After Hide, callers must subscribe to OnPressYes again before the next Show. OnHide
        /// subscribers are kept.
        /// </summary>
        public void Hide()
        {
            _id = -1;
            // A tile's yes-listener left by No would buy with the next tile's yes.
            _onPressYes.Clear();
            _root.gameObject.SetActive(false);
        }

        #endregion
    }
}
