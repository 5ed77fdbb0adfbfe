/*
 * Shows the incubator list, sizing it from the saved incubator count each time the panel object is
 * enabled and clearing the saved list of newly hatched fish at that moment. Each frame it compares
 * rewarded-video availability with the last value it pushed to the scroll, and pushes again only
 * when that changes. A hidden trigger button counts taps since the last Show; from the fifth tap
 * on, it unlocks and equips head "id_0016" if that head is not already owned.
 */
using System;
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class HatchersPanel : MenuPanelWithBackButton
    {
        [SerializeField] private Button _trigger;
        [SerializeField] private HatchersScroll _scroll;

        /// <summary>
        /// The last ad availability sent to the boxes, so that Update calls ShowButtons only on a
        /// change rather than every frame.
        /// </summary>
        private bool _isAdAvailable;
        private int _countTaps;

        protected override void Awake()
        {
            base.Awake();
            _trigger.onClick.AddListener(PressOnTrigger);
        }

        private void PressOnTrigger()
        {
            _countTaps++;
            // The counter is reset only in Show, so the fifth tap and every later one reach this
            // branch; the Contains check keeps the head from being added twice.
            if (_countTaps >= 5)
            {
                if (Main.Instance.Save.GameData.GetAvaliableHeads().Contains("id_0016") == false)
                {
                    Main.Instance.Save.GameData.ActiveHead = "id_0016";
                    Main.Instance.Save.GameData.AddAvaliableHead("id_0016");
                    // Refresh so the character shows the head that was just made active.
                    Main.Instance.Data.MainCharacter.Data.Head.Refresh();
                }
                return;
            }
        }

        public override void Show()
        {
            base.Show();
            _countTaps = 0;
        }

        private void OnEnable()
        {
            int count = Main.Instance.Save.CountHatchers;
            _scroll.Initialize(count);
            UpdateBoxes();
            // Cleared right after opening, so the pause panel's new-hatch badge, which counts this
            // list, disappears once the incubators have been viewed.
            Main.Instance.Save.GameData.ClearNewHatchFishList();
        }

        protected override void Update()
        {
            base.Update();
            // IsInit guards against pushing ad state before PostInit of the scroll has set up its
            // boxes.
            if (_scroll.IsInit && AdsMediationManager.Instance.IsRewardedVideoAvaliable() != _isAdAvailable)
            {
                UpdateBoxes();
            }
        }

        private void UpdateBoxes()
        {
            _isAdAvailable = AdsMediationManager.Instance.IsRewardedVideoAvaliable();
            _scroll.ShowButtons(_isAdAvailable);
        }
    }
}
