/*
 * Settings screen that toggles sound and vibration, opens rating, leaderboards, achievements,
 * privacy and a dev window, and lists shuffled author names. Awake caches the toggle button labels
 * and wires every button, and Start syncs the indicators with the saved settings. The toggles
 * change the settings data in memory, which is written to storage only when back is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using Telbetor;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class SettingsPanel : MenuPanelWithBackButton
    {
        [SerializeField]
        private Button _soundButton;
        [SerializeField]
        private Button _vibroButton;
        [SerializeField]
        private Button _leaderboardsButton;
        [SerializeField]
        private Button _acheivementsButton;
        [SerializeField]
        private Button _rateButton;
        [SerializeField]
        private Button _restorePurchases;
        [SerializeField]
        private Button _privacyButton;
        [SerializeField]
        private Image _soundOffIndicator;
        [SerializeField]
        private Image _wavesSprite;
        [SerializeField]
        private Button _devButton;
        [SerializeField]
        private DevWindow _devWindow;

        [SerializeField]
        private List<string> _authors;
        [SerializeField]
        private Text _authorsLabel;

        private string _vibroText;
        private string _soundText;
        private string _onText;
        private string _offText;

        private Text _vibroButtonLabel;
        private Text _soundButtonLabel;
        private GameSave _gameSave;

        /// <summary>
        /// Cached on first access from Main.Instance.
        /// </summary>
        private GameSave Save { get { if (_gameSave == null) _gameSave = Main.Instance.Save; return _gameSave; } }

        private bool IsVibro { get { return Save.SettingsData.Vibro; } set { Save.SettingsData.Vibro = value; } }
        private bool IsSound { get { return Save.SettingsData.Sound; } set { Save.SettingsData.Sound = value; } }

        protected override void Awake()
        {
            base.Awake();

            _soundButtonLabel = _soundButton.GetComponentInChildren<Text>();
            _vibroButtonLabel = _vibroButton.GetComponentInChildren<Text>();

            _soundButton.onClick.AddListener(PressSound);
            _vibroButton.onClick.AddListener(PressVibro);
            _devButton.onClick.AddListener(PressDev);
            _rateButton.onClick.AddListener(PressRate);
            _restorePurchases.onClick.AddListener(RestorePurchases);
            _leaderboardsButton.onClick.AddListener(PressLeaderboards);
            _acheivementsButton.onClick.AddListener(PressAcheivements);

            // The privacy button is wired only in GDPR countries and hidden elsewhere.
            if (TelbetorPromo.IsInGDPRCountry())
            {
                _privacyButton.onClick.AddListener(PressPrivacy);
            }
            else
            {
                _privacyButton.gameObject.SetActive(false);
            }


            // Achievements stay visible and restore purchases stays hidden, whatever the scene
            // setup.
            _acheivementsButton.gameObject.SetActive(true);
            _restorePurchases  .gameObject.SetActive(false);
        }

        private void RestorePurchases()
        {
            Purchaser.Instance.RestorePurchases();
        }

        private void PressRate()
        {
            StoreReview.RequestRating();
        }

        private void PressLeaderboards()
        {
            // Game services are initialized on demand, and if they are still not initialized
            // afterwards the press does nothing. When they are ready, both saved records are
            // reported before the leaderboards open.
            if (GameServicesEM.Instance != null)
            {
                if (GameServicesEM.Instance.IsInit == false)
                {
                    GameServicesEM.Instance.Initialize();
                }

                if (GameServicesEM.Instance.IsInit)
                {
                    GameServicesEM.Instance.ReportWeight(Main.Instance.Save.GameData.RecordWeight);
                    GameServicesEM.Instance.ReportAmount(Main.Instance.Save.GameData.RecordCount);
                    GameServicesEM.Instance.ShowLeaderboards();
                }
            }
        }

        private void PressAcheivements()
        {
            if (GameServicesEM.Instance != null)
            {
                // Same on-demand initialization as for leaderboards.
                if (GameServicesEM.Instance.IsInit == false)
                {
                    GameServicesEM.Instance.Initialize();
                }

                if (GameServicesEM.Instance.IsInit)
                {
                    GameServicesEM.Instance.ShowAchievements();
                }
            }
        }

        private void PressPrivacy()
        {
            TelbetorPromo.ShowGDPR();
        }

        private void PressDev()
        {
            _devWindow.Show();
        }

        private void PressSound()
        {
            IsSound = !IsSound;

            if (AudioManager.Instance != null)
            {
                // Volume follows the new setting as all or nothing, and the off indicator shows
                // while sound is off.
                AudioManager.Instance.Volume = Save.SettingsData.Sound ? 1 : 0;
            }

            _soundOffIndicator.enabled = !IsSound;
        }

        private void PressVibro()
        {
            IsVibro = !IsVibro;

            // The waves sprite is visible while vibration is on.
            _wavesSprite.enabled = IsVibro;
        }

        private void Start()
        {
            // Indicators start out matching the saved settings.
            _wavesSprite.enabled = IsVibro;
            _soundOffIndicator.enabled = !IsSound;
        }

        protected override void PressBack()
        {
            base.PressBack();
            // Toggle changes are persisted only here, after the base panel handles back.
            Main.Instance.Save.SaveSettings();
        }

        public override void Show()
        {
            base.Show();

            var authorString = GetRandomOrderAuthors();
            // The authors are reshuffled on every opening.
            _authorsLabel.text = string.Format("<color=yellow> Developed by:</color>\n<size=64>{0}</size>", authorString);
        }

        private string GetRandomOrderAuthors()
        {
            // The list is shuffled and then joined one name per line.
            _authors.Shuffle();
            return string.Join("\n", _authors.ToArray());
        }
    }
}
