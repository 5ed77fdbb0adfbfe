/*
 * Fish collection screen that lists every fish in a scrolling grid grouped by lake and lets the
 * player collect saved bonus coins. OnEnable rebuilds the grid through FishDexScroll and writes
 * the hatched/total counter, and Show sets the collect button from the saved bonus. Collecting
 * credits the coins to the save first, then flies up to 40 coin sprites from known fish toward the
 * money display. FishDexScroll sorts fish by lake, inserts lake headers, marks unknown and new
 * fish, and sizes each skin from its scale range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class FishesPanel : MenuPanelWithBackButton
    {
        #region Fields

        [SerializeField]
        private Text _countLabel;
        [SerializeField]
        private FishDexScroll _scroll;
        [SerializeField]
        private GameObject _coinPrefab;
        [SerializeField]
        private Transform _money;
        [SerializeField]
        private Button _collectCoinsButton;

        #endregion
        #region Life Cycle

        protected override void Awake()
        {
            base.Awake();

            _collectCoinsButton.onClick.AddListener(CollectCoins);
        }

        private void OnEnable()
        {
            var fishesTable = GameBalance.Instance.GetFishTable();
            fishesTable.CheckList();
            _scroll.Initialize(fishesTable.Count);
            // The list is copied with ToList because SetSkins removes and sorts entries in place.
            // The count it returns, the number of caught fish, goes to the localized format with
            // the table total; for example, 12 and 60.
            _scroll.SetSkins(fishesTable.List.ToList(), out int count);
            var countText = Main.Instance.Localization.Get("HatchedValue");
            _countLabel.text = string.Format(countText, count, fishesTable.Count).ToUpper();
        }

        #endregion

        #region Methods

        private void UpdateCollectCoinsButton(bool isEnabled)
        {
            _collectCoinsButton.gameObject.SetActive(isEnabled);
        }

        private void CollectCoins()
        {
            // The amount is read before RedeemBonusMoney zeroes it, so the animation and coin
            // label receive what was collected.
            var coinsCount = Main.Instance.Save.GameData.CountBonusCoins;
            RedeemBonusMoney();
            AnimateRedeemMoney(coinsCount);
            UpdateCollectCoinsButton(false);
        }

        private void AnimateRedeemMoney(int coinsCount)
        {
            // Caps the sprites at 40, while CoinLabel still counts the full amount. For example,
            // 250 coins spawn 40 sprites but count up by 250.
            var iterations = Mathf.Clamp(coinsCount, 0, 40);
            var list = _scroll.GetObjects(fish => fish.IsUnknown == false);

            for (int i = 0; i < iterations; i++)
            {
                var coin = Object.Instantiate(_coinPrefab);
                coin.transform.SetParent(transform);
                // Each coin starts at a randomly chosen known fish; the int overload of
                // Random.Range excludes the upper bound.
                var index = UnityEngine.Random.Range(0, list.Count);
                var targetTransform = list[index].transform;
                var script = coin.GetComponent<AnimateCoinBonus>();
                script.TweenCoin(targetTransform, _money);
            }

            Main.Instance.Data.GameGui.Menu.CoinLabel.AddCoins(coinsCount, 0.5f, 1);
            AudioManager.Instance.PlayCoin();

        }

        public override void Show()
        {
            // The button state is set before base.Show, so the panel appears with it already
            // correct.
            UpdateCollectCoinsButton(Main.Instance.Save.GameData.CountBonusCoins > 0);
            base.Show();
        }

        private void RedeemBonusMoney()
        {
            // With no bonus it returns early and leaves FishCoinsBonusTime unchanged.
            if (Main.Instance.Save.GameData.CountBonusCoins == 0)
            {
                return;
            }

            Main.Instance.Save.GameData.Money += Main.Instance.Save.GameData.CountBonusCoins;
            Main.Instance.Save.GameData.CountBonusCoins = 0;
            // Stamps the redeem time from UnbiasedTime, then saves everything.
            Main.Instance.Save.GameData.FishCoinsBonusTime = UnbiasedTime.Instance.Now();
            Main.Instance.Save.SaveAll();
        }

        #endregion
    }

    [Serializable]
    public class FishDexScroll : CustomVerticalScroll<FishSkinIDx>
    {
        #region Fields

        private GameSave _gameSave;
        private float _startScale = 26;

        #endregion

        private GameSave Save { get {
            if (_gameSave == null)
            {
                _gameSave = Main.Instance.Save;
            }

            return _gameSave;
        } }

        protected override void PreInit()
        {
            base.PreInit();
            StartContentHeight = 550;
        }

        #region Methods

        protected override void PostInit()
        {
            base.PostInit();
            // Slots from count onward are hidden through their parent. _startScale is then read
            // from slot 0, so the list needs at least one slot.
            for (int i = count; i < objectsList.Count; i++)
            {
                objectsList[i].transform.parent.gameObject.SetActive(false);
            }

            _startScale = objectsList[0].transform.localScale.x;
        }

        public void SetSkins(List<FishSettings> fishes, out int countHatchedResult)
        {
            var countHatched = 0;
            var hatchedFishes = new List<string>();
            fishes.RemoveAll(fish => string.IsNullOrEmpty(fish.id));
            var newFishes = Main.Instance.Save.GameData.GetNewCatchedFishList();

            // Sorting by avaliableAfterLake groups fish by lake, so headers can go where the lake
            // changes.
            fishes.Sort((x, y) => x.avaliableAfterLake.CompareTo(y.avaliableAfterLake));
            if (Save != null)
            {
                hatchedFishes = Save.GameData.GetCatchedFishList();
            }
            var lake = -1;
            for (var i = 0; i < objectsList.Count; i++)
            {
                if (fishes.Count <= i)
                {
                    objectsList[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    var isUnknown = !hatchedFishes.Contains(fishes[i].id);
                    // Rows hold three slots, so a header is placed only when a new lake starts at
                    // a row start. The header moves down by 100 × (lake + 1) − 50 (lake 0 gives
                    // 50, lake 1 gives 150), the content grows by 100, and this slot and every
                    // later one shift down 100.
                    if (i % 3 == 0 && lake != fishes[i].avaliableAfterLake)
                    {
                        lake = fishes[i].avaliableAfterLake;
                        var name = objectsList[i].transform.parent.parent.Find("name");
                        if (name != null)
                        {
                            name.gameObject.SetActive(true);
                            name.GetComponent<Text>().text = Main.Instance.Localization.Get("after_lake") + " " + Main.Instance.Localization.Get("Location_" + (lake+1));
                            name.gameObject.transform.localPosition -= new Vector3(0, 100 * (lake + 1) - 50, 0);
                            ContentRect.sizeDelta += new Vector2(0, 100);
                        }

                        for (int j = i; j < objectsList.Count; j++)
                        {
                            objectsList[j].transform.parent.localPosition -= new Vector3(0, 100, 0);
                        }
                    }
                    if (!isUnknown)
                    {
                        countHatched++;
                    }

                    // With IsShowGizmo on, every fish is drawn as known, but countHatched still
                    // counts only caught fish.
                    if (Save.SettingsData.IsShowGizmo)
                    {
                        objectsList[i].IsUnknown = false;
                    }
                    else
                    {
                        objectsList[i].IsUnknown = isUnknown;
                    }

                    objectsList[i].Initialize(fishes[i]);
                    // A scaling failure is logged with the fish id, and the loop carries on to the
                    // next slot.
                    try
                    {
                        objectsList[i].transform.localScale = GetScale(fishes[i]);
                    }
                    catch
                    {
                        Debug.Log(fishes[i].id);
                    }
                    // The New badge follows the new-caught list, which is cleared and saved after
                    // the loop. Badges therefore show only on the first rebuild after a catch.
                    var isNew = newFishes.Contains(fishes[i].id);
                    objectsList[i].transform.parent.Find("New").gameObject.SetActive(isNew);
                }
            }

            Main.Instance.Save.GameData.ClearNewCatchedFishList();
            Main.Instance.Save.SaveAll();
            countHatchedResult = countHatched;
        }

        private Vector3 GetScale(FishSettings fishSettings)
        {
            // Same sizing as the hatch screen: for ranges of at least 0.01 the result is the
            // midpoint of minScale and maxScale times _startScale, clamped to between half and
            // 1.5× _startScale.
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
