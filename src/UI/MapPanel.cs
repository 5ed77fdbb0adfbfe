/*
 * Builds the location buttons on Awake from the location table, one button slot per location in
 * table order, and hides unused slots. Each button shows as in use (the saved active location),
 * owned, or for sale with its shop price, and the first for-sale location in table order gets a
 * highlight. Tapping an owned location selects it; tapping an unowned one opens the buy window if
 * money covers the cost, otherwise a not-enough-money warning. Confirming a buy marks it owned,
 * deducts the cost and moves the highlight to the next for-sale slot. Back loads the selected
 * location, saves it as active, and a frame later refreshes effects and shows the pause menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class MapPanel : MenuPanelWithBackButton
    {
        [SerializeField] private LocationButton[] _locations;
        [SerializeField] private BuyWindow _buyWindow;
        [SerializeField] private List<ItemImage> _locationSprites;
        [SerializeField] private WarningWindow _notEnouthMoneyPanel;

        /// <summary>
        /// Button of the currently selected location; it stays null when the saved active location
        /// is not an owned one, and then back does nothing.
        /// </summary>
        private ExtendedButton _useLocationButton;
        private ExtendedButton _lastBuyLocation;
        /// <summary>
        /// The single for-sale button carrying the highlight, or null when every location is owned.
        /// </summary>
        private ShopButtonBase _highlighted;

        private EventHandler<string> _onPressLake = new EventHandler<string>();

        public EventHandler<string> OnPressLake
        {
            get
            {
                return _onPressLake;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _buyWindow.Initialize();
            Initialization();

            // The Ok button only hides the warning container.
            _notEnouthMoneyPanel.Ok.onClick.AddListener(() => { _notEnouthMoneyPanel.Container.gameObject.SetActive(false); });
        }

        private void Initialization()
        {
            LocationTable table = GameBalance.Instance.GetLocationsTable();
            // count serves as both slot index and button Id, so PressLocation can index _locations
            // directly; the table needs no more entries than there are slots.
            int count = 0;

            List<string> available = Main.Instance.Save.GameData.GetAvaliableLocations();
            foreach (var location in table.List)
            {
                _locations[count].gameObject.SetActive(true);
                _locations[count].HideHighlight();
                ExtendedButton btn = _locations[count].GetComponent<ExtendedButton>();
                btn.StringId = location.id;
                btn.Id = count;
                // The sprite is matched by location id; when none matches, the button keeps the
                // sprite it already has.
                ItemImage itemImage = _locationSprites.Find(item => item.Id == location.id);
                
                if (itemImage != null)
                {
                    _locations[count].SetSprite(itemImage.Sprite);
                }

                // OnPress hands PressLocation an int, which it uses as the slot index.
                btn.OnPress.AddListener(PressLocation);

                if (available.Contains(location.id))
                {
                    if (Main.Instance.Save.GameData.ActiveLocation == location.id)
                    {
                        _useLocationButton = btn;
                        _locations[count].SetUseStatus();
                    }
                    else
                    {
                        _locations[count].SetOwnStatus();
                    }
                }
                else
                {
                    _locations[count].SetSaleStatus(GameBalance.Instance.Shop.GetByType(ShopSettings.Type.location, location.id).cost);
                    // Only the first unowned location in table order is highlighted.
                    if (_highlighted == null)
                    {
                        _highlighted = _locations[count];
                        _highlighted.ShowHighlight();
                    }
                }

                string locationName = Main.Instance.Localization.Get(location.name);
                _locations[count].SetName(locationName);

                count++;
            }
            // Slots past the number of locations are switched off.
            HideInactiveLocations(count);
        }

        public override void Show()
        {
            base.Show();
            _buyWindow.Hide();
            if (_highlighted != null)
            {
                _highlighted.ShowHighlight();
            }
        }

        private void HideInactiveLocations(int countActiveLocations)
        {
            for (int i = countActiveLocations; i < _locations.Length; i++)
            {
                _locations[i].gameObject.SetActive(false);
            }
        }

        private void PressLocation(int id)
        {
            var button = _locations[id].GetComponent<ExtendedButton>();
            List<string> available = Main.Instance.Save.GameData.GetAvaliableLocations();
            if (available.Contains(button.StringId))
            {
                // Swap: the previous selection goes back to owned and the tapped one shows as in
                // use; the choice is only in memory until PressBack saves it as ActiveLocation.
                _useLocationButton.GetComponent<LocationButton>().SetOwnStatus();
                _locations[id].GetComponent<LocationButton>().SetUseStatus();
                _useLocationButton = button;
            }
            else
            {
                LocationSettings location = GameBalance.Instance.GetLocation(button.StringId);
                if (location != null)
                {
                    int cost = GameBalance.Instance.Shop.GetByType(ShopSettings.Type.location, location.id).cost;
                    // Money is only checked here and deducted in OnPressYes; for example, money
                    // 500 and cost 300 opens the buy window, while money 200 shows the warning.
                    if (Main.Instance.Save.GameData.Money >= cost)
                    {
                        string msg = Main.Instance.Localization.Get("pay_message");
                        string nameStr = UIService.GetBlueString(Main.Instance.Localization.Get(location.name));
                        string price = UIService.GetYellowString(cost + "");
                        // The pay_message format receives the coloured price as {0} and the
                        // coloured name as {1}.
                        string text = string.Format(msg, price, nameStr);
                        _buyWindow.Show(text, id);
                        // A listener is added each time the window opens; OnPressYes removes
                        // itself first thing.
                        _buyWindow.OnPressYes.AddListener(OnPressYes);
                    }
                    else
                    {
                        _notEnouthMoneyPanel.Container.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void OnPressYes(int id)
        {
            _buyWindow.OnPressYes.RemoveListener(OnPressYes);
            _locations[id].GetComponent<LocationButton>().SetOwnStatus();
            string locationStringId = _locations[id].GetComponent<ExtendedButton>().StringId;
            Main.Instance.Save.GameData.AddAvaliableLocation(locationStringId);
            LocationSettings location = GameBalance.Instance.GetLocation(locationStringId);
            if (location != null)
            {
                // The cost is read again from the shop table rather than carried over from
                // PressLocation.
                int cost = GameBalance.Instance.Shop.GetByType(ShopSettings.Type.location, location.id).cost;
                Main.Instance.Save.GameData.Money -= cost;
                // The coin label animates the same amount being taken off.
                Main.Instance.Data.GameGui.Menu.CoinLabel.SubtractCoins(cost, 0.2f, 1f);
                // The highlight moves only if the bought location was the highlighted one; it goes
                // to the first slot in array order that still has sale status.
                if (_highlighted != null && _highlighted == _locations[id])
                {
                    _highlighted.HideHighlight();
                    for (int i = 0; i < _locations.Length; i++)
                    {
                        if (_locations[i].IsSaleStatus)
                        {
                            _highlighted = _locations[i];
                            _highlighted.ShowHighlight();
                            break;
                        }
                    }
                }
            }
        }

        protected override void PressBack()
        {
            if (_useLocationButton != null)
            {
                // The location is loaded before it is saved as active.
                Main.Instance.GameLoader.LoadLocation(_useLocationButton.StringId);
                Main.Instance.Save.GameData.ActiveLocation = _useLocationButton.StringId;
                StartCoroutine(DelayedRefresh());
            }
        }

        private IEnumerator DelayedRefresh()
        {
            // Effects refresh and the pause menu appear at the end of the frame, after the load
            // call has been made.
            yield return new WaitForEndOfFrame();
            Main.Instance.Data.Effects.Refresh();
            Menu.ShowPause();
        }
    }
}
