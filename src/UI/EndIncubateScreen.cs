/*
 * Shows the result of hatching a fish: its name and skin, plus any fish that this hatch unlocks.
 * Initialize fills the labels and skins and updates the save: it records the hatched fish, removes
 * the incubator, adjusts the hatcher count and checks the collection achievement. Show then plays
 * the content animation and sound and grants the hatching money. The animation is stopped in
 * Awake, so it only starts in Show.
 */
using System;
using System.Linq;
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class EndIncubateScreen : MenuPanelWithBackButton
    {
        #region Fields

        private GameSave _gameSave;
        [SerializeField]
        private Text _hatchedLabel;
        [SerializeField]
        private Text _hatchedFishNameLabel;
        [SerializeField]
        private Text _unlockedLabel;
        [SerializeField]
        private Text _unlockedFishNameLabel;
        [SerializeField]
        private FishSkinIDx _fishHatched;
        [SerializeField]
        private FishSkinIDx _fishUnlocked;
        [SerializeField]
        private Transform _contentTransform;
        private Animation _contentAnimation;
        /// <summary>
        /// Fallback base size only; Awake replaces it with the hatched skin's scene scale, so
        /// GetScale works relative to the prefab.
        /// </summary>
        private float _startScale = 26;

        #endregion

        /// <summary>
        /// Reads Main.Instance.Save on first access and caches it after that.
        /// </summary>
        private GameSave Save { get {
            if (_gameSave == null)
            {
                _gameSave = Main.Instance.Save;
            }

            return _gameSave;
        } }

        #region Life Cycle

        protected override void Awake()
        {
            base.Awake();
            _startScale = _fishHatched.transform.localScale.x;
            _contentAnimation = _contentTransform.GetComponent<Animation>();
            _contentAnimation.Stop();
        }

        #endregion

        #region Method

        public void Initialize(string fishId)
        {
            var localization = Main.Instance.Localization;
            _hatchedFishNameLabel.text = localization.Get("Fish_" + fishId);
            _hatchedLabel.text = localization.Get("HatchedFishMessage");

            var fishesTable = GameBalance.Instance.GetFishTable().List;
            var unlockedFishId = string.Empty;
            // Takes the first fish, in table order, whose avaliableAfterUnlock equals the hatched
            // id. If none matches, the id stays empty and the unlocked slot is hidden with its
            // labels cleared.
            foreach (var settings in fishesTable)
            {
                if (settings.avaliableAfterUnlock == fishId)
                {
                    unlockedFishId = settings.id;
                    break;
                }
            }

            SetSkin(GameBalance.Instance.GetFishTable().Get(fishId), _fishHatched);
            if (string.IsNullOrEmpty(unlockedFishId))
            {
                _fishUnlocked.gameObject.SetActive(false);
                _unlockedLabel.text = string.Empty;
                _unlockedFishNameLabel.text = string.Empty;
            }
            else
            {
                _fishUnlocked.gameObject.SetActive(true);
                _unlockedFishNameLabel.text = localization.Get("Fish_" + unlockedFishId);
                _unlockedLabel.text = localization.Get("UnlockedFishMessage");
                SetSkin(GameBalance.Instance.GetFishTable().Get(unlockedFishId), _fishUnlocked);
            }

            Save.AddHatchedFish(fishId);
            Save.RemoveIncubator(fishId);
            // A hatcher above the free count is dropped when its fish hatches, and SaveAll runs
            // only in this branch.
            if (Save.CountHatchers > GameSave.CountFreeHatchers)
            {
                Save.CountHatchers--;
                Save.SaveAll();
            }

            int count = Save.GetHatchedList().Count;

            // Reaching 30 hatched fish unlocks the collection through game services, but only when
            // that singleton exists.
            if (count >= 30 && GameServicesEM.Instance != null)
            {
                GameServicesEM.Instance.UnlockCollect();
            }
        }

        public void SetSkin(FishSettings fishSettings, FishSkinIDx skin)
        {
            skin.IsUnknown = false;
            skin.Initialize(fishSettings);
            skin.transform.localScale = GetScale(fishSettings);
        }

        public override void Show()
        {
            base.Show();
            _contentAnimation.Play();

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayFishFromHatch();
            }

            // The reward is added on every Show call and displayed through RefreshMoney.
            Main.Instance.Save.GameData.Money += GameBalance.Instance.GlobalData.moneyForHatching;
            Main.Instance.Data.GameGui.RefreshMoney();
        }

        protected override void PressBack()
        {
            Hide();
            // Hides this screen and pops it off the main menu's view stack.
            _mainMenu.PopTopView();
        }

        private Vector3 GetScale(FishSettings fishSettings)
        {
            // For any weight range of at least 0.01, weight / step is exactly 50, so finalScale is
            // the midpoint of minScale and maxScale. For example, scales 0.8 and 1.2 give 0.004 ×
            // 50 = 0.2, so final is 1.0. With _startScale 26 that is 26, kept within 13..39.
            var averageWeight = fishSettings.minWeight + (fishSettings.maxWeight - fishSettings.minWeight) / 2;
            var step = Mathf.Clamp((fishSettings.maxWeight - fishSettings.minWeight) / 100, 0.0001f, int.MaxValue);
            var widthScale = (fishSettings.maxScale - fishSettings.minScale) / 100;
            var weight = averageWeight - fishSettings.minWeight;
            var lerpPoint = weight / step;
            var scaleSubtract = widthScale * lerpPoint;
            var finalScale = fishSettings.maxScale - scaleSubtract;
            var scale = Mathf.Clamp(finalScale * _startScale, _startScale / 2, _startScale * 1.5f);
            return new Vector3(scale, scale, 1);
        }
        #endregion
    }
}
