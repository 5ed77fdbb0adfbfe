/*
 * Offers a rewarded video that grants a double bonus. The watch button is enabled only while a
 * video is reported as available. Pressing it plays the video and returns to the pause menu, and
 * the reward callback stores the current unbiased time as DoubleBonus and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class ShowVideoPanel : MenuPanelWithBackButton
    {
        [SerializeField]
        private Button _watchButton;

        protected override void Awake()
        {
            base.Awake();

            _watchButton.onClick.AddListener(PressWatch);
        }

        public override void Show()
        {
            UpdateButtons(AdsMediationManager.Instance.IsRewardedVideoAvaliable());
            base.Show();
            // The availability listener is attached after the initial state is set and detached in
            // Hide, so only a visible panel reacts to changes.
            AdsMediationManager.Instance.OnRewardVideoAvailable += UpdateButtons;
        }

        public override bool Hide()
        {
            AdsMediationManager.Instance.OnRewardVideoAvailable -= UpdateButtons;
            return base.Hide();
        }

        private void PressWatch()
        {
            AdsMediationManager.Instance.ShowRewardedVideo(EnableDoubleBonus, null);
            Menu.ShowPause();
        }

        private void EnableDoubleBonus()
        {
            Main.Instance.Save.GameData.DoubleBonus = UnbiasedTime.Instance.Now();
            Main.Instance.Save.SaveAll();
        }

        private void UpdateButtons(bool isAvailable)
        {
            _watchButton.interactable = isAvailable;
        }
    }
}
