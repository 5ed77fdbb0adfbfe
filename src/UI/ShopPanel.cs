/*
 * Runs the in-game shop for lures, rods and heads. On the first Show it fills pre-placed button
 * slots from the balance shop list, marks each item as in use, owned or for sale from the save
 * data, and highlights the first unowned lure and rod. Pressing an owned item makes it active.
 * Pressing an unowned one checks money and opens the buy window, whose confirm callback records
 * ownership, deducts the cost and re-presses the item so it becomes active. Leaving through back
 * writes the last-used items to the save and reloads the rod, lure and head in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class ShopPanel : MenuPanelWithBackButton
    {
        [SerializeField]
        private Button _buyMoneyButton;
        /// <summary>
        /// _lures, _rods and _heads pair a shop personalId with a sprite and are searched linearly
        /// by Id. An id with no entry leaves a button's sprite unchanged and makes GetImageById
        /// return null.
        /// </summary>
        [SerializeField]
        private List<ItemImage> _lures;
        [SerializeField]
        private List<ItemImage> _rods;
        [SerializeField]
        private List<ItemImage> _heads;
        /// <summary>
        /// Slots are filled in the order items of each type appear in the shop list. Each array
        /// therefore needs at least as many elements as there are shop items of that type,
        /// otherwise the indexing in Initialization throws.
        /// </summary>
        [SerializeField]
        private ShopButtonBase[] _lureButtons;
        [SerializeField]
        private ShopButtonBase[] _rodButtons;
        [SerializeField]
        private ShopButtonBase[] _headButtons;
        [SerializeField]
        private BuyWindow _buyWindow;
        [SerializeField]
        private WarningWindow _notEnouthMoneyPanel;

        /// <summary>
        /// Hold the button currently marked as in use for each category. A press on another owned
        /// item demotes it to owned and replaces it, and PressBack reads the StringIds of all three
        /// back into the save.
        /// </summary>
        private ShopButtonBase _lastUseRod;
        private ShopButtonBase _lastUseLure;
        private ShopButtonBase _lastUseHead;
        /// <summary>
        /// Point at the for-sale button whose highlight is shown. Initialization picks the first
        /// for-sale lure and rod in list order, and UpdateHighlight moves them after a purchase.
        /// </summary>
        private ShopButtonBase _highlightedLure;
        private ShopButtonBase _highlightedRod;
        private ShopButtonBase _highlightedHead;

        /// <summary>
        /// Makes Initialization run once, on the first Show, so press listeners are not added
        /// twice. Later Shows keep whatever button states the presses have set since.
        /// </summary>
        private bool isInitialized;

        protected override void Awake()
        {
            base.Awake();
            _buyWindow.Initialize();
            // The warning window's OK button only hides its container. It is wired once here in
            // Awake, while the shop buttons are wired lazily in Initialization.
            _notEnouthMoneyPanel.Ok.onClick.AddListener(() =>
            {
                _notEnouthMoneyPanel.Container.gameObject.SetActive(false);
            });
        }

        public override void Show()
        {
            // Initialization must come first, because on the first Show it is what creates the
            // highlighted references checked below.
            Initialization();
            _buyWindow.Hide();
            // Only the rod and lure highlights are re-shown here. Heads are never given a
            // highlight.
            if (_highlightedRod != null)
            {
                _highlightedRod.ShowHighlight();
            }
            if (_highlightedLure != null)
            {
                _highlightedLure.ShowHighlight();
            }
            base.Show();
        }

        private void Initialization()
        {
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;

            _buyMoneyButton.onClick.AddListener(BuyMoney);

            var shop = GameBalance.Instance.Shop;
            // Every slot is first disabled and un-highlighted, so slots beyond the number of shop
            // items of their type stay hidden.
            List<ShopButtonBase> buttonsList = new List<ShopButtonBase>();
            buttonsList.AddRange(_lureButtons);
            buttonsList.AddRange(_rodButtons);
            buttonsList.AddRange(_headButtons);
            foreach (var b in buttonsList)
            {
                b.gameObject.SetActive(false);
                b.HideHighlight();
            }

            // Separate counters per type. The nth lure in shop.List goes to _lureButtons[n], and
            // that n is also stored as the ExtendedButton Id that the press handlers receive as
            // their index. For example, a list of rod, lure, rod puts the rods in rod slots 0 and
            // 1 and the lure in lure slot 0.
            var indL = 0;
            var indR = 0;
            var indH = 0;
            foreach (var shopItem in shop.List)
            {
                // The type is matched against the enum member's name string, so shopItem.type must
                // spell it exactly, including case. Items of any other type are skipped and use no
                // slot.
                if (shopItem.type == ShopSettings.Type.lure.ToString())
                {
                    _lureButtons[indL].gameObject.SetActive(true);

                    var extendedButton = _lureButtons[indL].GetComponent<ExtendedButton>();
                    extendedButton.StringId = shopItem.personalId;
                    extendedButton.Id = indL;
                    extendedButton.OnPress.AddListener(PressLure);

                    var name = Main.Instance.Localization.Get(shopItem.descriptionKey);
                    _lureButtons[indL].SetName(name);

                    var lureData = GameBalance.Instance.GetLure(shopItem.personalId);
                    // Sink speed is set only when balance data exists for the id and the slot
                    // really is a LureShopButton. Otherwise the button keeps its previous value.
                    if (lureData != null && _lureButtons[indL] as LureShopButton != null)
                    {
                        (_lureButtons[indL] as LureShopButton).SetSinkSpeed(lureData.sinkSpeedForShop);
                    }

                    var sprite = _lures.Find(item => item.Id == shopItem.personalId);
                    if (sprite != null)
                    {
                        _lureButtons[indL].SetSprite(sprite.Sprite);
                    }

                    // Status precedence: the active lure shows as in use and becomes _lastUseLure.
                    // Otherwise an owned lure shows as owned, and any other lure is offered at its
                    // cost. The first lure offered for sale takes the highlight.
                    if (Main.Instance.Save.GameData.ActiveLure == shopItem.personalId)
                    {               
                        _lureButtons[indL].SetUseStatus();
                        _lastUseLure = _lureButtons[indL];
                    }
                    else
                    {
                        var activeLures = Main.Instance.Save.GameData.GetAvaliableLures();
                        if (activeLures.Contains(shopItem.personalId))
                        {
                            _lureButtons[indL].SetOwnStatus();
                        }
                        else
                        {
                            _lureButtons[indL].SetSaleStatus(shopItem.cost);
                            if (_highlightedLure == null)
                            {
                                _highlightedLure = _lureButtons[indL];
                                _highlightedLure.ShowHighlight();
                            }
                        }
                    }
                    indL++;
                }
                else if (shopItem.type == ShopSettings.Type.rod.ToString())
                {
                    _rodButtons[indR].gameObject.SetActive(true);                

                    var extendedButton = _rodButtons[indR].GetComponent<ExtendedButton>();
                    extendedButton.StringId = shopItem.personalId;
                    extendedButton.Id = indR;
                    extendedButton.OnPress.AddListener(PressRod);

                    var name = Main.Instance.Localization.Get(shopItem.descriptionKey);
                    _rodButtons[indR].SetName(name);

                    var rodData = GameBalance.Instance.GetRod(shopItem.personalId);
                    // Rope length follows the same rule as sink speed: it is set only when rod
                    // balance data exists and the slot is a RodShopButton.
                    if(rodData != null && _rodButtons[indR] as RodShopButton != null)
                    {
                        (_rodButtons[indR] as RodShopButton).SetRopeLength(rodData.ropeLength);
                    }

                    var sprite = _rods.Find(item => item.Id == shopItem.personalId);
                    if (sprite != null)
                    {
                        _rodButtons[indR].SetSprite(sprite.Sprite);
                    }

                    // Rods use the same in-use, owned, for-sale precedence as lures, and the first
                    // for-sale rod takes the highlight.
                    if (Main.Instance.Save.GameData.ActiveRod == shopItem.personalId)
                    {                        
                        _rodButtons[indR].SetUseStatus();
                        _lastUseRod = _rodButtons[indR];
                    }
                    else
                    {
                        var activeRods = Main.Instance.Save.GameData.GetAvaliableRods();
                        if (activeRods.Contains(shopItem.personalId))
                        {
                            _rodButtons[indR].SetOwnStatus();
                        }
                        else
                        {
                            _rodButtons[indR].SetSaleStatus(shopItem.cost);
                            if(_highlightedRod == null)
                            {
                                _highlightedRod = _rodButtons[indR];
                                _highlightedRod.ShowHighlight();
                            }
                        }
                    }
                    indR++;
                }
                else if (shopItem.type == ShopSettings.Type.head.ToString())
                {
                    _headButtons[indH].gameObject.SetActive(true);

                    var extendedButton = _headButtons[indH].GetComponent<ExtendedButton>();
                    extendedButton.StringId = shopItem.personalId;
                    extendedButton.Id = indH;
                    extendedButton.OnPress.AddListener(PressHead);

                    var name = Main.Instance.Localization.Get(shopItem.descriptionKey);
                    _headButtons[indH].SetName(name);

                    var sprite = _heads.Find(item => item.Id == shopItem.personalId);
                    if (sprite != null)
                    {
                        _headButtons[indH].SetSprite(sprite.Sprite);
                    }

                    // Heads use the same status precedence, but a for-sale head is never
                    // highlighted.
                    if (Main.Instance.Save.GameData.ActiveHead == shopItem.personalId)
                    {
                        _headButtons[indH].SetUseStatus();
                        _lastUseHead = _headButtons[indH];
                    }
                    else
                    {
                        var activeHeads = Main.Instance.Save.GameData.GetAvaliableHeads();
                        if (activeHeads.Contains(shopItem.personalId))
                        {
                            _headButtons[indH].SetOwnStatus();
                        }
                        else
                        {
                            _headButtons[indH].SetSaleStatus(shopItem.cost);                           
                        }
                    }
                    indH++;
                }
            }


            // After the slots are filled, the first head slot whose StringId is "id_0016" is
            // visible only if that id is among the owned heads. This overrides the loop above,
            // which would have enabled it as a for-sale item.
            var ownedHeads = Main.Instance.Save.GameData.GetAvaliableHeads();
            ShopButtonBase shopItemInstance = null;
            for (int i = 0; i < _headButtons.Length; i++)
            {
                var sid = _headButtons[i].GetComponent<ExtendedButton>().StringId;
                if (sid.Equals("id_0016"))
                {
                    shopItemInstance = _headButtons[i];
                    break;
                }
            }
            if (shopItemInstance != null)
            {
                if (!ownedHeads.Contains("id_0016"))
                {
                    shopItemInstance.gameObject.SetActive(false);
                }
                else
                {
                    shopItemInstance.gameObject.SetActive(true);
                }
            }
        }

        private void BuyMoney()
        {
        }

        /// <summary>
        /// Called by a rod slot's ExtendedButton with its slot index. Pressing the rod already in
        /// use does nothing. An owned rod takes the in-use mark from _lastUseRod and becomes
        /// ActiveRod in the save. An unowned rod opens the buy prompt if the player has enough
        /// money, and the warning window if not.
        /// </summary>
        private void PressRod(int index)
        {
            var stringId = _rodButtons[index].GetComponent<ExtendedButton>().StringId;
            if (Main.Instance.Save.GameData.ActiveRod == stringId)
            {
                return;
            }

            var activeRods = Main.Instance.Save.GameData.GetAvaliableRods();
            // если уже купили
            if (activeRods.Contains(stringId))
            {
                if (Main.Instance.Save.GameData.ActiveRod != stringId)
                {
                    _rodButtons[index].SetUseStatus();
                    _lastUseRod.SetOwnStatus();
                    _lastUseRod = _rodButtons[index];
                    Main.Instance.Save.GameData.ActiveRod = stringId;
                }
            }
            else
            {
                var shopItem = GameBalance.Instance.Shop.GetByType(ShopSettings.Type.rod, stringId);
                if (shopItem != null)
                {
                    // Money equal to the cost is enough. With 100 coins, a rod costing 100 opens
                    // the prompt, while one costing 101 shows the warning.
                    if (Main.Instance.Save.GameData.Money >= shopItem.cost)
                    {
                        var lang = Main.Instance.Localization.Get("pay_message");
                        var name = string.Format("<color=#0087EF>{0}</color>", Main.Instance.Localization.Get(shopItem.descriptionKey));
                        var value = string.Format("<color=#FDBB00>{0}</color>", shopItem.cost);
                        // The localized pay_message template receives the colored cost as {0} and
                        // the colored name as {1}, so every translation must use those
                        // placeholders with those meanings.
                        var message = string.Format(lang, value, name);
                        // The slot index passes through the buy window and comes back as the id
                        // argument of OnPressYesRod. That handler detaches itself when it fires.
                        _buyWindow.Show(message, index);
                        _buyWindow.OnPressYes.AddListener(OnPressYesRod);
                    }
                    else
                    {
                        _notEnouthMoneyPanel.Container.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as PressRod, but for lures, using ActiveLure, _lastUseLure, the lure slots and
        /// OnPressYesLure.
        /// </summary>
        private void PressLure(int index)
        {
            var stringId = _lureButtons[index].GetComponent<ExtendedButton>().StringId;
            if (Main.Instance.Save.GameData.ActiveLure == stringId)
            {
                return;
            }

            var activeLures = Main.Instance.Save.GameData.GetAvaliableLures();
            // если уже купили
            if (activeLures.Contains(stringId))
            {
                if (Main.Instance.Save.GameData.ActiveLure != stringId)
                {
                    _lureButtons[index].SetUseStatus();
                    _lastUseLure.SetOwnStatus();
                    _lastUseLure = _lureButtons[index];
                    Main.Instance.Save.GameData.ActiveLure = stringId;
                }
            }
            else
            {
                var shopItem = GameBalance.Instance.Shop.GetByType(ShopSettings.Type.lure, stringId);
                if (shopItem != null)
                {
                    if (Main.Instance.Save.GameData.Money >= shopItem.cost)
                    {
                        var lang = Main.Instance.Localization.Get("pay_message");
                        var name = string.Format("<color=#0087EF>{0}</color>", Main.Instance.Localization.Get(shopItem.descriptionKey));
                        var value = string.Format("<color=#FDBB00>{0}</color>", shopItem.cost);
                        var message = string.Format(lang, value, name);
                        _buyWindow.Show(message, index);
                        _buyWindow.OnPressYes.AddListener(OnPressYesLure);
                    }
                    else
                    {
                        _notEnouthMoneyPanel.Container.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as PressRod, but for heads, using ActiveHead, _lastUseHead, the head slots and
        /// OnPressYesHead.
        /// </summary>
        private void PressHead(int index)
        {
            var stringId = _headButtons[index].GetComponent<ExtendedButton>().StringId;
            if (Main.Instance.Save.GameData.ActiveHead == stringId)
            {
                return;
            }

            var activeHeads = Main.Instance.Save.GameData.GetAvaliableHeads();
            // если уже купили
            if (activeHeads.Contains(stringId))
            {
                if (Main.Instance.Save.GameData.ActiveHead != stringId)
                {
                    _headButtons[index].SetUseStatus();
                    _lastUseHead.SetOwnStatus();
                    _lastUseHead = _headButtons[index];
                    Main.Instance.Save.GameData.ActiveHead = stringId;
                }
            }
            else
            {
                var shopItem = GameBalance.Instance.Shop.GetByType(ShopSettings.Type.head, stringId);
                if (shopItem != null)
                {
                    if (Main.Instance.Save.GameData.Money >= shopItem.cost)
                    {
                        var lang = Main.Instance.Localization.Get("pay_message");
                        var name = string.Format("<color=#0087EF>{0}</color>", Main.Instance.Localization.Get(shopItem.descriptionKey));
                        var value = string.Format("<color=#FDBB00>{0}</color>", shopItem.cost);
                        var message = string.Format(lang, value, name);
                        _buyWindow.Show(message, index);
                        _buyWindow.OnPressYes.AddListener(OnPressYesHead);
                    }
                    else
                    {
                        _notEnouthMoneyPanel.Container.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void OnPressYesRod(int id)
        {
            // The listener removes itself before finishing the purchase, so a later prompt for
            // another category does not also complete a rod purchase.
            _buyWindow.OnPressYes.RemoveListener(OnPressYesRod);
            OnPressYes(id, _rodButtons, ShopSettings.Type.rod, PressRod, Main.Instance.Save.GameData.AddAvaliableRod);
        }

        private void OnPressYesLure(int id)
        {
            _buyWindow.OnPressYes.RemoveListener(OnPressYesLure);
            OnPressYes(id, _lureButtons, ShopSettings.Type.lure, PressLure, Main.Instance.Save.GameData.AddAvaliableLure);
        }

        private void OnPressYesHead(int id)
        {
            _buyWindow.OnPressYes.RemoveListener(OnPressYesHead);
            OnPressYes(id, _headButtons, ShopSettings.Type.head, PressHead, Main.Instance.Save.GameData.AddAvaliableHead);
        }

        /// <summary>
        /// Shared purchase completion for all three categories. It marks the slot owned and records
        /// the id through the category's add-owned delegate. If the shop entry is found, it
        /// subtracts the cost from the saved money, animates the coin label and calls the
        /// category's press handler with the same index. Because the id is now owned, that press
        /// takes the owned branch and makes the item active. Highlights are then moved off the
        /// bought item.
        /// </summary>
        private void OnPressYes(int id, ShopButtonBase[] buttonsArray, ShopSettings.Type itemType, System.Action<int> PressSmth, System.Action<string> AddAvailableItem)
        {
            var item = buttonsArray[id];
            item.SetOwnStatus();
            var stringId = item.GetComponent<ExtendedButton>().StringId;
            // Ownership is recorded before the shop entry is looked up. If GetByType returns null,
            // the item stays owned, no money is taken and the item is not made active.
            AddAvailableItem.Invoke(stringId);

            var shopItem = GameBalance.Instance.Shop.GetByType(itemType, stringId);
            if (shopItem != null)
            {
                int cost = shopItem.cost;
               
                Main.Instance.Save.GameData.Money -= cost;
                Main.Instance.Data.GameGui.Menu.CoinLabel.SubtractCoins(cost, 0.2f, 1f);
                PressSmth(id);
                UpdateHighlights();
            }
        }

        private void UpdateHighlights()
        {
            UpdateHighlight(ref _highlightedRod, _rodButtons);
            UpdateHighlight(ref _highlightedLure, _lureButtons);
        }

        /// <summary>
        /// Does nothing while the highlight is null or still on a for-sale button. Otherwise it
        /// hides the highlight and moves it to the first for-sale button in array order. If no
        /// button is for sale, the highlight stays hidden and the reference keeps its old button.
        /// </summary>
        private void UpdateHighlight(ref ShopButtonBase currentHighlight, ShopButtonBase[] buttons)
        {
            if (currentHighlight == null || currentHighlight.IsSaleStatus)
            {
                return;
            }
            currentHighlight.HideHighlight();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (!buttons[i].IsSaleStatus)
                {
                    continue;
                }
                currentHighlight = buttons[i];
                currentHighlight.ShowHighlight();
                break;
            }
        }

        protected override void PressBack()
        {
            // The choices are saved and the scene gear rebuilt only when an in-use button exists
            // for all three categories. In that case any fish on the active lure is destroyed, the
            // rod and lure are reloaded from the saved ids, and the character's head is refreshed.
            // The gear flags and the CloseApp time are written on every back press.
            if (_lastUseLure != null
                && _lastUseRod != null
                && _lastUseHead != null)
            {
                Main.Instance.Save.GameData.ActiveRod = _lastUseRod.GetComponent<ExtendedButton>().StringId;
                Main.Instance.Save.GameData.ActiveLure = _lastUseLure.GetComponent<ExtendedButton>().StringId;
                Main.Instance.Save.GameData.ActiveHead = _lastUseHead.GetComponent<ExtendedButton>().StringId;

                // Unity's overloaded truth test on the fish component skips the destroy when there
                // is no fish or it has already been destroyed.
                if (Main.Instance.ActiveFishingRod.ActiveLure.Fish)
                {
                    Destroy(Main.Instance.ActiveFishingRod.ActiveLure.Fish.gameObject);
                }
                Main.Instance.GameLoader.LoadFishingRod(Main.Instance.Save.GameData.ActiveRod);
                Main.Instance.GameLoader.LoadLure(Main.Instance.Save.GameData.ActiveLure);
                Main.Instance.Data.MainCharacter.Data.Head.Refresh();
                // The effects refresh and the return to the pause menu wait until the end of the
                // frame, after the reloads above.
                StartCoroutine(DelayedRefresh());
            }

            Main.Instance.Save.GameData.IsOpenGears = true;
            Main.Instance.Save.GameData.NeedAnimateGears = false;
            // CloseApp is stamped with UnbiasedTime's Now, not with a device clock call.
            Main.Instance.Save.GameData.CloseApp = UnbiasedTime.Instance.Now();
        }

        private IEnumerator DelayedRefresh()
        {
            yield return new WaitForEndOfFrame();
            Main.Instance.Data.Effects.Refresh();
            Menu.ShowPause();
        }

        /// <summary>
        /// Picks the sprite list that matches the category and finds the id in it. Returns null for
        /// an unknown id or for any type other than lure, rod or head.
        /// </summary>
        public Sprite GetImageById(ShopSettings.Type type, string id)
        {
            if (type == ShopSettings.Type.lure)
            {
                var sprite = _lures.Find(item => item.Id == id);
                if (sprite != null)
                {
                    return sprite.Sprite;
                }
            }
            else if (type == ShopSettings.Type.rod)
            {
                var sprite = _rods.Find(item => item.Id == id);
                if (sprite != null)
                {
                    return sprite.Sprite;
                }
            }
            else if(type == ShopSettings.Type.head)
            {
                var sprite = _heads.Find(item => item.Id == id);
                if (sprite != null)
                {
                    return sprite.Sprite;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Inspector-edited pair that ties a shop personalId to its sprite. At runtime it is read-only
    /// through the two properties.
    /// </summary>
    [System.Serializable]
    public class ItemImage
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private Sprite _sprite;
        public string Id { get { return _id; } }
        public Sprite Sprite { get { return _sprite; } }
    }
}
