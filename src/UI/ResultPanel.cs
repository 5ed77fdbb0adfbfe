/*
 * Drives the end-of-fishing results screen. On enable it fills the scroll with the catch and shows
 * current and record totals, and on Show it animates the counters and prepares the sell buttons.
 * Single sales come back from the scroll through OnPressSell, while selling everything, directly
 * or after a rewarded video that multiplies the payout, goes through PressSellAll. Every payout
 * spawns flying coins, animates the coin label and, after a short delay, adds the money to the
 * save and refreshes the GUI. The back button stays hidden until everything is sold or a payout
 * has been saved, and pressing back clears the sold state and shows an interstitial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Data;
using Telbetor;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class ResultPanel : MenuPanelWithBackButton
    {
        [SerializeField]
        private AnimatedCounter _animatedCounterAmount;
        [SerializeField]
        private AnimatedCounter _animatedCounterWeight;
        [SerializeField]
        private Text _currentCountLabel;
        [SerializeField]
        private Text _recordCountLabel;
        [SerializeField]
        private Text _currentWeightLabel;
        [SerializeField]
        private Text _recordWeightLabel;
        [SerializeField]
        private ResultsScroll _scroll;
        [SerializeField]
        private Transform _lockedTrigger;
        [SerializeField]
        private Text _bonusMoney;
        [SerializeField]
        private Text _recordTitle;
        [SerializeField]
        private Animation _recordAnimator;
        [SerializeField]
        private Button _sellAllButton;
        [SerializeField]
        private Button _sellDoubleBonusButton;
        [SerializeField]
        private GameObject _coinPrefab;
        [SerializeField]
        private Transform _money;

        [SerializeField]
        private RecordWindow _recordWindow;

        [SerializeField]
        private Text _sellAllNumLabel;
        [SerializeField]
        private Text _sellAllDoubleNumLabel;

        /// <summary>
        /// Slot indices sold one by one during this visit. The scroll reads this list to keep those
        /// sell buttons off, and PressBack clears it.
        /// </summary>
        public List<int> SellList = new List<int>();

        private bool _isAddedCoins;
        /// <summary>
        /// Set once the counters have run, so later Shows write the totals straight to the labels
        /// instead of replaying the animation.
        /// </summary>
        private bool _isEndAnimCounter;
        /// <summary>
        /// True once a rewarded video granted the double reward. It is reset on each Show and
        /// checked again when the payout is saved.
        /// </summary>
        private bool _isSellDoubleRewardSuccess;

        public Text BonusMoney { get { return _bonusMoney; } }

        protected override void Awake()
        {
            base.Awake();
            // The list starts empty, and the back button stays hidden until something is sold.
            SellList.Clear();
            IsVisibleBackButton = false;
            _sellAllButton.onClick.AddListener(PressSellAll);
            _sellDoubleBonusButton.onClick.AddListener(OnPressDoubleBonus);
            _scroll.OnPressSell.AddListener(OnPressSell);
        }

        private void OnPressSell(int money, FishIncubateButton button)
        {
            // The sell-all and double-bonus buttons stay only while unsold fish remain, and the
            // back button appears once the remaining value reaches zero.
            _sellAllButton.gameObject.SetActive(!_scroll.IsAllSold);
            UpdateSellDoubleBonusButton(!_scroll.IsAllSold);

            IsVisibleBackButton = _scroll.IsAllSold;

            // One flying coin per unit of money, within a cap: 12 money gives 12 coins, 45 gives
            // 30, and 0 still gives 1.
            int count = Mathf.Clamp(money, 1, 30);
            for(int i = 0; i < count; i++)
            {
                AddNewAnimatedCoin(_coinPrefab, button.transform, _money);
            }

            // The label animates the raw amount at once, while the saved total is updated only by
            // DelaySave after 0.7 s, which also applies the ad multipliers.
            Menu.CoinLabel.AddCoins(money, 0.5f, 1f);

            StartCoroutine(DelaySave(0.7f, money));
            AudioManager.Instance.PlayCoin();

            UpdateSellAllNumLabels();
        }

        private void PressSellAll()
        {
            _sellAllButton.gameObject.SetActive(false);
            UpdateSellDoubleBonusButton(false);

            // The scroll's remaining value, multiplied by AdResultBonus when this runs after a
            // granted rewarded video. Coins start from random known fish and are capped at 50.
            int money = _scroll.Money * (_isSellDoubleRewardSuccess ? GameBonus.AdResultBonus : 1);
            var objects = _scroll.GetObjects(fish => !fish.IsUnknown);
            int count = Mathf.Clamp(money, 1, 50);
            for (int i = 0; i < count; i++)
            {
                int randomIndex = Random.Range(0, objects.Count);
                Transform trans = objects[randomIndex].transform;
                AddNewAnimatedCoin(_coinPrefab, trans, _money);
            }
            Menu.CoinLabel.AddCoins(money, 0.5f, 1f);
            // SellAll only marks the buttons sold and leaves Money unchanged, so
            // DelayShowBackButton below still reads the unsold total.
            _scroll.SellAll();
            StartCoroutine(DelayShowBackButton(0.7f));
            AudioManager.Instance.PlayCoin();
        }

        private void AddNewAnimatedCoin(GameObject prefab, Transform start, Transform end)
        {
            var coin     = Instantiate(prefab);
            // The coin is parented to the panel while AnimateCoinBonus tweens it from the fish to
            // the _money transform.
            coin.transform.SetParent(transform);

            var script   = coin.GetComponent<AnimateCoinBonus>();
            script.TweenCoin(start, end);
        }

        private void OnPressDoubleBonus()
        {
            // The first callback marks the reward as granted; the second runs when the video
            // closes and only then triggers the sell-all.
            AdsMediationManager.Instance.ShowRewardedVideo(DoubleRewardBonusGranted, DoubleRewardVideoClosed);
        }

        private IEnumerator DelayShowBackButton(float time)
        {
            // Waits for the save coroutine to finish before forcing the back button visible.
            yield return DelaySave(time, _scroll.Money);
            IsVisibleBackButton = true;
        }

        private IEnumerator DelaySave(float time, int money)
        {
            // The multipliers are applied before the wait. With IsAdBonus the amount is scaled by
            // AdBonus, and with a granted double reward it is also scaled by AdResultBonus.
            if (Main.Instance.Save.GameData.IsAdBonus)
            {
                money *= GameBonus.AdBonus;
            }

            if (_isSellDoubleRewardSuccess)
            {
                money *= GameBonus.AdResultBonus;
            }

            yield return new WaitForSeconds(time);
            // Negative amounts are clamped to zero, so the stored money never decreases here.
            Main.Instance.Save.GameData.Money += Mathf.Clamp(money, 0, int.MaxValue);
            Main.Instance.Save.SaveAll();
            Main.Instance.Data.GameGui.RefreshMoney();

            IsVisibleBackButton = true;
        }

        protected override void PressBack()
        {
            SellList.Clear();
            _scroll.Clear();
            // Leaving shows an interstitial and re-allows the interstitials that a granted reward
            // turned off. It then counts and saves this results visit before the base panel
            // handles back.
            AdsMediationManager.Instance.ShowIntestitial();
            AdsMediationManager.Instance.IsInterstitialAllowed = true;
            Main.Instance.Save.GameData.CountShowResultWindow++;
            Main.Instance.Save.SaveAll();
            base.PressBack();
        }

        void OnEnable()
        {
            // Slots are sized to the catch first and then filled. SetSkins also records the catch
            // and saves, so this happens on every enable.
            _scroll.Initialize(GameSave.ResultData.Count);
            _scroll.SetSkins(GameSave.ResultData, Menu, this);

            string kgText = Main.Instance.Localization.Get("Kg");

            _currentCountLabel.text = GameSave.YourLastCountResult.ToString();
            _currentWeightLabel.text = GameSave.YourLastResult.ToString("f2") + " " + kgText;

            float record = Main.Instance.Save.LoadWeightOfCatchedRecord();
            int count = Main.Instance.Save.LoadNumberOfCatchedRecord();

            // A new record plays a sound, reports both records to game services when they exist,
            // and opens the record window after 1.5 s.
            if (GameSave.IsNewRecord)
            {
                AudioManager.Instance.PlayDailyBonus();
            }

            _recordCountLabel.text  = count.ToString();
            _recordWeightLabel.text = record.ToString("f2") + " " + kgText;

            if (GameServicesEM.Instance != null && GameSave.IsNewRecord)
            {
                GameServicesEM.Instance.ReportWeight(record);
                GameServicesEM.Instance.ReportAmount(count);
            }

            if (GameSave.IsNewRecord)
            {
                _recordWindow.Initialize();
                StartCoroutine(ShowRecordWindow());
            }
            // Cleared here so the record feedback runs only on the first enable after the record
            // was set.
            GameSave.IsNewRecord = false;
        }

        private IEnumerator ShowRecordWindow()
        {
            yield return new WaitForSeconds(1.5f);
            _recordWindow.Show();
        }

        public override void Show()
        {
            _bonusMoney.text = string.Empty;
            base.Show();

            UnlockScreen();

            string kgText = Main.Instance.Localization.Get("Kg");

            if (_isEndAnimCounter)
            {
                _currentCountLabel.text = GameSave.YourLastCountResult.ToString();
                _currentWeightLabel.text = GameSave.YourLastResult.ToString("f2") + " " + kgText;
            }
            else
            {
                // The animation length grows with the catch and stays between 1 and 2 s: 7 fish
                // give 1.4 s and 20 fish give 2 s. Weight uses a tenth instead, so a weight of 15
                // gives 1.5 s.
                float time = Mathf.Clamp(GameSave.YourLastCountResult / 5f, 1, 2);
                float weightTime = Mathf.Clamp(GameSave.YourLastResult / 10f, 1, 2);

                _animatedCounterAmount.Run(GameSave.YourLastCountResult, 1f, 1f, time, string.Empty);
                _animatedCounterWeight.Run(GameSave.YourLastResult, 1f, weightTime, 1, " " + kgText);
                
                _isEndAnimCounter = true;
            }

            // Each opening starts without the double reward. Its button appears only if a rewarded
            // video is available and unsold fish remain.
            _isSellDoubleRewardSuccess = false;

            UpdateSellDoubleBonusButton(AdsMediationManager.Instance.IsRewardedVideoAvaliable() && !_scroll.IsAllSold);

            UpdateSellAllNumLabels();
            AnalyticsManager.Instance.ResultFishin
            (
                GameSave.YourLastCountResult, 
                GameSave.YourLastResult
            );
        }

        private void UpdateSellAllNumLabels()
        {
            // The first label shows the unsold total, times AdBonus when IsAdBonus is set. The
            // double label shows that figure times AdResultBonus.
            int money = _scroll.Money;
            money *= Main.Instance.Save.GameData.IsAdBonus ? GameBonus.AdBonus : 1;

            _sellAllNumLabel.text = money.ToString();

            money *= GameBonus.AdResultBonus;

            _sellAllDoubleNumLabel.text = money.ToString();
        }

        private void UpdateSellDoubleBonusButton(bool isEnabled)
        {
            _sellDoubleBonusButton.gameObject.SetActive(isEnabled);
        }

        private void DoubleRewardBonusGranted()
        {
            _isSellDoubleRewardSuccess = true;
            // Interstitials are turned off after a granted reward, and PressBack turns them back
            // on.
            AdsMediationManager.Instance.IsInterstitialAllowed = false;
            Debug.Log("tester: ResultPanel after DoubleRewardGranted, teh interstitalallowed =" + AdsMediationManager.Instance.IsInterstitialAllowed);
        }

        private void DoubleRewardVideoClosed()
        {
            // Closing a video without the reward does nothing. With the reward, the sell-all runs
            // with the multiplied payout.
            if (_isSellDoubleRewardSuccess == false)
            {
                return;
            }

            PressSellAll();
        }

        public void LockScreen()
        {
            _lockedTrigger.gameObject.SetActive(true);
        }

        public void UnlockScreen()
        {
            _lockedTrigger.gameObject.SetActive(false);
        }

        protected override void Update()
        {
            base.Update();
            // Any mouse press or tap while the lock overlay is active removes it.
            if(Input.GetMouseButtonDown(0))  
            {
                if(_lockedTrigger.gameObject.activeSelf)
                {
                    UnlockScreen();
                }
            }
        }
    }
}
