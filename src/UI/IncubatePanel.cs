/*
 * Lets the player put the fish chosen by SetFish into an incubator. SetFish fills in the name, a
 * caviar tint from the fish's body colour and the incubation time, then updates the free-incubator
 * count, which is saved CountHatchers minus incubators in use. Incubate records the fish as a new
 * hatch, takes an incubator and returns to the results screen, as back does too. Every half second
 * Update offers a rewarded video that adds one incubator, but only while none is free and fewer
 * than six exist. The first Show turns on the tutorial overlay and saves at once.
 */
using System;
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class IncubatePanel : MenuPanelWithBackButton
    {
        [SerializeField] private Text _fishNameLabel;
        [SerializeField] private Text _timeLabel;
        [SerializeField] private Button _incubateButton;
        [SerializeField] private Text _countIncubators;
        [SerializeField] private Button _addIncubatorButton;
        [SerializeField] private Image _caviar;
        [SerializeField] private Text _msg;
        [SerializeField] private GameObject _tutorial;

        private string _id;
        /// <summary>
        /// Seconds accumulated since the last check in Update; it throttles the check to about
        /// twice a second.
        /// </summary>
        private float _dt;

        private GameSave Save
        {
            get
            {
                return Main.Instance.Save;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _incubateButton.onClick.AddListener(Incubate);
            // Hidden until Update finds no free incubator and a rewarded video ready.
            _addIncubatorButton.gameObject.SetActive(false);
            _addIncubatorButton.onClick.AddListener(PressAddIncubator);
            _msg.gameObject.SetActive(false);
        }

        public override void Show()
        {
            if (Main.Instance.Save.GameData.TutorialIncubatorShown == false)
            {
                _tutorial.SetActive(true);
                Main.Instance.Save.GameData.TutorialIncubatorShown = true;
                // Saved immediately so the tutorial flag persists even if the game closes before
                // the next save.
                Main.Instance.Save.SaveAll();
            }
            base.Show();
        }

        public override bool Hide()
        {
            _tutorial.SetActive(false);
            return base.Hide();
        }

        private void PressAddIncubator()
        {
            // AddNewIncubator runs as the reward callback of the video; null is passed as the
            // other callback.
            AdsMediationManager.Instance.ShowRewardedVideo(AddNewIncubator, null);
        }

        private void AddNewIncubator()
        {
            _addIncubatorButton.gameObject.SetActive(false);
            // The free count goes from 0 to 1, so UpdateCountHatchers shows the incubate button
            // again and hides the message.
            Main.Instance.Save.CountHatchers++;
            UpdateCountHatchers();
        }

        private void Incubate()
        {
            // _id is the fish last given to SetFish, so Incubate relies on SetFish having been
            // called first.
            Save.GameData.AddNewHatchFish(_id);
            Save.AddIncubator(_id);
            Menu.ShowResults();
            AudioManager.Instance.PlayFishToHatch();
        }

        private void AddReward()
        {
            UpdateCountHatchers();
        }

        private void UpdateCountHatchers()
        {
            List<GameSave.IncubatorData> usedList = Save.GetIncubators();
            // Example: 3 incubators owned and 2 in use shows "x1" with the incubate button
            // visible; with 3 in use it shows "x0", hides the button and shows the message.
            int count = Save.CountHatchers - usedList.Count;
            _countIncubators.text = "x" + count;
            _incubateButton.gameObject.SetActive(count > 0);
            _msg.gameObject.SetActive(count == 0);
        }

        protected override void PressBack()
        {
            // Back returns to the results screen instead of the pause menu used by the base class.
            Menu.ShowResults();
        }

        public void SetFish(string fishId)
        {
            _id = fishId;

            _fishNameLabel.text = Main.Instance.Localization.Get("Fish_" + _id);

            var fishSettings = GameBalance.Instance.GetFishTable().Get(_id);
            _caviar.color = fishSettings.bodyColor.ToColorRGB();

            string timePrefix = Main.Instance.Localization.Get("Time") + ": ";
            TimeSpan t = TimeSpan.FromSeconds(fishSettings.GetIncubationTime());
            string timeString = UIService.GetTimeText(t);
            _timeLabel.text = timePrefix + timeString;

            UpdateCountHatchers();
        }

        protected override void Update()
        {
            base.Update();
            _dt += Time.deltaTime;
            if (_dt < 0.5f)
            {
                return;
            }
            _dt = 0;

            // Only checked while the button is hidden, so once shown it stays until a video reward
            // hides it.
            if (_addIncubatorButton.gameObject.activeInHierarchy == false && AdsMediationManager.Instance.IsRewardedVideoAvaliable())
            {
                List<GameSave.IncubatorData> usedList = Save.GetIncubators();
                int count = Save.CountHatchers - usedList.Count;
                if (count == 0)
                {
                    _addIncubatorButton.gameObject.SetActive(true);
                }

                // At six or more incubators the button is kept hidden even with none free, so the
                // ad reward can raise the count from five to six but not beyond.
                if (Save.CountHatchers >= 6)
                {
                    _addIncubatorButton.gameObject.SetActive(false);
                }
            }
        }
    }
}
