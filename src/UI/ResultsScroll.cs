/*
 * Fills the results list with the caught fish, tracks which ones are sold and computes sale
 * prices. SetSkins sets up one FishIncubateButton per fish and offers incubation for new hatchable
 * species. It also totals the unsold value, scales each icon by weight, records the catch, checks
 * achievements, saves and then reveals the slots one by one. Each sale goes through PressSell,
 * which applies daily bonus multipliers and a growing combo bonus for species caught more than
 * once, then reports the amount to ResultPanel through OnPressSell. Sold slot indices persist
 * across SetSkins calls until Clear empties them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UltimateFishmaster.Data;
using Telbetor;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class ResultsScroll : CustomVerticalScroll<FishSkinIDx>
    {
        /// <summary>
        /// The step by which the combo bonus rate rises per sale of a duplicated species. It is
        /// also the delay in seconds between slot reveals.
        /// </summary>
        private const float kBonusSize = 0.3f;

        private EventHandler<int, FishIncubateButton>   _onPressSell = new EventHandler<int, FishIncubateButton>();
        /// <summary>
        /// Sum of the base costs of unsold slots. PressSell subtracts each sold fish's base cost,
        /// so IsAllSold turns true once this reaches zero.
        /// </summary>
        private int                                     _money;
        private GameSave                                _gameSave;
        /// <summary>
        /// Ids that appear more than once in the current catch; only these earn the combo bonus.
        /// </summary>
        private List<string>                            _fishWithBonus = new List<string>();
        /// <summary>
        /// Current combo rate per species id, starting at 0 and raised by kBonusSize on each sale.
        /// </summary>
        private Dictionary<string, float>               _comboBonus = new Dictionary<string, float>();
        private MainMenu                                _mainMenu;
        private ResultPanel                             _resultScreen;
        /// <summary>
        /// Slot indices already sold. They are kept between SetSkins calls so a rebuilt list keeps
        /// those buttons off.
        /// </summary>
        private List<int>                               _soldFishIds = new List<int>();

        private int                                     _countFishes;

        private List<FishIncubateButton>                _sellButtons = new List<FishIncubateButton>();
                                    
        /// <summary>
        /// PostInit replaces this value with the first slot's scale, which GetScale treats as the
        /// 1.0 size.
        /// </summary>
        private float _startScale = 26;

        public EventHandler<int, FishIncubateButton> OnPressSell { get { return _onPressSell; } }
       
        public bool IsAllSold { get { return _money <= 0; } }
        public int  Money { get { return _money; } }

        private GameSave Save { get { if (_gameSave == null) _gameSave = Main.Instance.Save; return _gameSave; } }

        protected override void PreInit()
        {
            StartContentHeight = 1600;
        }

        protected override void PostInit()
        {
            base.PostInit();
            // Slots beyond the requested count are hidden.
            for (int i = count; i < objectsList.Count; i++)
            {
                objectsList[i].transform.parent.gameObject.SetActive(false);
            }

            _startScale = objectsList[0].transform.localScale.x;
        }

        public void SetSkins(List<FishData> fishes, MainMenu mainMenu, ResultPanel resultPanel)
        {
            // Ids already offered for incubation in this pass, so only the first fish of a species
            // gets the incubate button.
            List<string> offeredIds = new List<string>();
            _comboBonus.Clear();
            _fishWithBonus.Clear();
            _sellButtons.Clear();

            _money = 0;

            _countFishes    = fishes.Count;
            _resultScreen   = resultPanel;
            _mainMenu       = mainMenu;

            var hatchList = Save.GetHatchedList();
            var incList   = Save.GetIncubators();

            var fishTable = GameBalance.Instance.GetFishTable();

            _resultScreen.BonusMoney.text = GetBonusMessage();

            for (int i = 0; i < fishes.Count; i++)
            {
                var fishButton = objectsList[i].transform.parent.GetComponent<FishIncubateButton>();
                fishButton.Id = i;
                fishButton.SetActiveButton(false);

                fishButton.SetFishData(fishes[i]);
                fishButton.CostLabel.text = ((int)fishes[i].Settings.cost).ToString();
                
                fishButton.OnPressSellEventHandler.AddListener(PressSell);

                fishButton.Init();

                var fishId = fishes[i].Settings.id;

                // Incubation is offered only for a species not yet offered, not hatched, not in an
                // incubator and marked hatchable in the fish table.
                if
                (
                    !offeredIds.Contains(fishId)                                            &&
                    !hatchList.Contains(fishId)                                             &&
                    !incList.Exists(item => item.id == fishId)                              &&
                    fishTable.IsAvaliableHatch(fishId)
                )
                {
                    offeredIds.Add(fishId);
                    fishButton.SetActiveButton(true);

                    fishButton.OnPressEventHandler.Clear();
                    fishButton.OnPressEventHandler.AddListener(PressIncubate);
                }

                // Sold slots stay off and add nothing to the total. Other slots show the sell
                // button unless the panel's SellList already holds them, and their base cost is
                // added to Money.
                if (_soldFishIds.Contains(fishButton.Id))
                {
                    fishButton.SetActiveSellButton(false);
                }
                else
                {
                    fishButton.SetActiveSellButton(!_resultScreen.SellList.Contains(fishButton.Id));
                    _money += (int)fishes[i].Settings.cost;
                }

                _sellButtons.Add(fishButton);

                // A species joins the combo list once when at least two fish of it are in the
                // catch; three of one species still add its id only once.
                if
                (
                    fishes.FindAll(item => item.Settings.id == fishId).Count > 1            &&
                    !_fishWithBonus.Contains(fishId)
                )
                {
                    _fishWithBonus.Add(fishId);
                }
            }

            // Min keeps the loop within the prepared slots if there are more fish than slots.
            for (int i = 0; i < Mathf.Min(objectsList.Count, fishes.Count); i++)
            {
                objectsList[i].IsUnknown = false;
                objectsList[i].Initialize(fishes[i].Settings);
                objectsList[i].transform.localScale = GetScale(fishes[i].Settings, fishes[i].Weight);
            }

            // Every fish is added to the caught tally, and species absent from the caught list
            // also go through AddNewCatchedFish.
            var catchedFishList = Main.Instance.Save.GameData.GetCatchedFishList();
            for (int i = 0; i < fishes.Count; i++)
            {
                var fishId = fishes[i].Settings.id;

                Main.Instance.Save.GameData.AddCatchedFish(fishId);

                if(catchedFishList.Contains(fishId) == false)
                {
                    Main.Instance.Save.GameData.AddNewCatchedFish(fishId);
                }
            }

            UnlockAchievements(fishes);

            Main.Instance.Save.SaveAll();
            // The staggered reveal runs as a coroutine started on the result panel.
            _resultScreen.StartCoroutine(ShowButtons());
        }

        private string GetBonusMessage()
        {
            string bonusString = string.Empty;
            // Only one bonus message shows, chosen in order: week bonus, then day bonus, then ad
            // bonus, otherwise none.
            if (Main.Instance.Save.GameData.IsWeekBonus)
            {
                bonusString = string.Format(Main.Instance.Localization.Get("money_daily_bonus_message"), GameBonus.OneWeekBonusFishCost);
            }
            else if (Main.Instance.Save.GameData.IsDayBonus)
            {
                bonusString = string.Format(Main.Instance.Localization.Get("money_daily_bonus_message"), GameBonus.OneDayBonusFishCost);
            }
            else if (Main.Instance.Save.GameData.IsAdBonus)
            {
                bonusString = string.Format(Main.Instance.Localization.Get("money_bonus_message"), GameBonus.AdBonus);
            }
            else
            {
                bonusString = string.Empty;
            }

            return bonusString;
        }

        private void UnlockAchievements(List<FishData> fishes)
        {
            // Three checks: at least three fish heavier than 10, more than ten fish in total, and
            // five or more of one species. For example, counts of 5 and 2 give a maximum of 5.
            var bigFishes = fishes.FindAll(fish => fish.Weight > 10f);
            if (bigFishes.Count >= 3 && GameServicesEM.Instance != null)
            {
                GameServicesEM.Instance.UnlockBigfisher();
            }

            if (fishes.Count > 10 && GameServicesEM.Instance != null)
            {
                GameServicesEM.Instance.UnlockAllofthem();
            }

            var dictFishes = new Dictionary<string, int>();
            for (int i = 0; i < fishes.Count; i++)
            {

                if (!dictFishes.ContainsKey(fishes[i].Settings.id))
                {
                    dictFishes.Add(fishes[i].Settings.id, 0);
                }

                dictFishes[fishes[i].Settings.id]++;
            }

            // Max throws on an empty sequence, hence 0 for an empty catch.
            int maxCount = dictFishes.Count > 0 ? dictFishes.Values.Max() : 0;
            if (maxCount >= 5 && GameServicesEM.Instance != null)
            {
                GameServicesEM.Instance.UnlockUnifier();
            }
        }

        private IEnumerator ShowButtons()
        {
            // All slots are hidden first, then shown and animated one at a time with a 0.3 s gap.
            for (int i = 0; i < _countFishes; i++)
            {
                objectsList[i].transform.parent.gameObject.SetActive(false);
            }

            for (int i = 0; i < _countFishes; i++)
            {
                objectsList[i].transform.parent.gameObject.SetActive(true);
                objectsList[i].transform.parent.GetComponent<Animation>().Play();

                yield return new WaitForSeconds(kBonusSize);
            }

            yield return null;
        }

        /// <summary>
        /// Sets the price label of every slot of one species to its base cost plus the current
        /// combo rate, rounded up: base 7 at rate 0.3 gives 7 + 2.1 = 9.1, shown as 10.
        /// </summary>
        private void UpdateCosts(string id)
        {
            for (int i = 0; i < objectsList.Count; i++)
            {
                FishIncubateButton fishBtn = objectsList[i].transform.parent.GetComponent<FishIncubateButton>();

                if (fishBtn != null)
                {
                    if (id != fishBtn.FishId)
                    {
                        continue;
                    }

                    float baseCost = fishBtn.BaseCost;

                    if (!_comboBonus.ContainsKey(fishBtn.FishId))
                    {
                        _comboBonus.Add(fishBtn.FishId, 0f);
                    }

                    float plusCost = baseCost * _comboBonus[fishBtn.FishId];
                    fishBtn.CostLabel.text = Mathf.CeilToInt(baseCost + plusCost).ToString();
                    fishBtn.PlayPopCost();
                }
            }
        }

        public void SellAll()
        {
            // Marks every slot sold but leaves Money as it is; ResultPanel pays the total itself.
            foreach (var sellButton in _sellButtons)
            {
                sellButton.SetActiveSellButton(false);

                if (!_soldFishIds.Contains(sellButton.Id))
                {
                    _soldFishIds.Add(sellButton.Id);
                }
            }
        }

        public void PressSell(FishData fish, FishIncubateButton button)
        {
            button.SetActiveSellButton(false);

            if (!_soldFishIds.Contains(button.Id))
            {
                _soldFishIds.Add(button.Id);
            }

            // Also recorded on the panel, which keeps it until back is pressed.
            _resultScreen.SellList.Add(button.Id);

            float money = fish.Settings.cost;

            // Money drops by the base cost, before any multiplier.
            _money -= (int)money;

            // The week bonus takes precedence over the day bonus. Using either stamps its
            // timestamps with the current unbiased time, multiplies the price and updates the
            // bonus text.
            if (Main.Instance.Save.GameData.IsWeekBonus)
            {
                Main.Instance.Save.GameData.OneWeekBonus = UnbiasedTime.Instance.Now();
                Main.Instance.Save.GameData.OneDayBonus = UnbiasedTime.Instance.Now();

                money *= GameBonus.OneWeekBonusFishCost;

                HideDailyBonusMessage();
            }
            else if (Main.Instance.Save.GameData.IsDayBonus)
            {
                Main.Instance.Save.GameData.OneDayBonus = UnbiasedTime.Instance.Now();
                money *= GameBonus.OneDayBonusFishCost;

                HideDailyBonusMessage();
            }

            if (_fishWithBonus.Contains(fish.Settings.id))
            {
                if (!_comboBonus.ContainsKey(fish.Settings.id))
                {
                    _comboBonus.Add(fish.Settings.id, 0f);
                }

                // The extra uses the rate from before this sale. With a cost of 10, the first sale
                // pays 10, the second 13 and the third 16, as the rate goes 0, 0.3, 0.6.
                float plusMoney = money * _comboBonus[fish.Settings.id];
                _comboBonus[fish.Settings.id] += kBonusSize;

                money += Mathf.CeilToInt(plusMoney);
                UpdateCosts(fish.Settings.id);
            }

            Main.Instance.Data.GameGui.RefreshMoney();

            button.BonusRate = 1f;
            Main.Instance.Save.SaveAll();
            // The payout is truncated to int; ResultPanel's handler applies the ad multipliers
            // when saving.
            _onPressSell.Invoke((int)money, button);
        }

        private void HideDailyBonusMessage()
        {
            // Once a daily bonus is used, the text falls back to the ad bonus message if that
            // bonus is active, otherwise it is emptied.
            if(Main.Instance.Save.GameData.IsAdBonus == false)
            {
                _resultScreen.BonusMoney.text = string.Empty;
            }
            else
            {
                _resultScreen.BonusMoney.text = string.Format(Main.Instance.Localization.Get("money_bonus_message"), GameBonus.AdBonus);
            }
        }

        private void PressIncubate(string id)
        {
            _mainMenu.ShowIncubateWindow(id);
        }

        private Vector3 GetScale(FishSettings fishSettings, float weight)
        {
            // Maps weight linearly onto the species scale range, with the divisor floored so equal
            // min and max weights can't divide by zero. Example: weights 1 to 5, scales 0.5 to 1.5
            // and weight 3 give div 0.04, position 50 and scale 1.0. With a start scale of 26 the
            // result is 26, kept between 13 and 39.
            float div = Mathf.Clamp((fishSettings.maxWeight - fishSettings.minWeight) / 100f, 0.0001f, int.MaxValue);
            float scaleDiv = (fishSettings.maxScale - fishSettings.minScale) / 100f;


            float nowWeight = (weight - fishSettings.minWeight) / div;

            float addScale = scaleDiv * nowWeight;

            float targetScale = fishSettings.minScale + addScale;

            float s = Mathf.Clamp(targetScale * _startScale, _startScale / 2f, _startScale * 1.5f);
            return new Vector3(s, s, 1);
        }

        public void Clear()
        {
            // Called when leaving the results so the next catch starts with no sold slots.
            _soldFishIds.Clear();
        }
    }
}
