/*
 * Keeps a stack of open menu panels, picked from a serialized list by PanelType, with a shared
 * background behind them. Every show method except ShowEndIncubateWindow first hides and clears
 * all open panels, then shows the requested panel and pushes it, so normally only one panel is
 * open. ShowEndIncubateWindow pushes on top of whatever is already open. CurrentPanelType reports
 * the top of the stack. Each hide pass also refreshes the coin label from the saved money.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField]
        private Transform _background = default;

        [SerializeField]
        private List<MenuPanel> _panels = default;

        [SerializeField]
        private CoinLabel _coinLabel = default;

        /// <summary>
        /// Open panels in the order they were shown, with the last one on top.
        /// </summary>
        private List<MenuPanel> _currentPanels = new List<MenuPanel>();

        private PausePanel _pausePanel;

        public PausePanel PausePanel
        {
            get
            {
                if (_pausePanel == null)
                {
                    // Cached after the first lookup; if no pause panel is found, the field stays
                    // null and the lookup runs again on the next access.
                    _pausePanel = GetPanelByType<PausePanel>(PanelType.Pause);
                }

                return _pausePanel;
            }
        }

        public PanelType CurrentPanelType
        {
            get
            {
                if (_currentPanels.Count == 0)
                {
                    // None when nothing is open, for example right after HideEverything.
                    return PanelType.None;
                }
                
                return _currentPanels[_currentPanels.Count - 1].Type;
            }
        }

        public CoinLabel CoinLabel => _coinLabel;

        /// <summary>
        /// Shows the bonus time panel.
        /// </summary>
        public void ShowBonusTimePanel()
        {
            ShowByType(PanelType.BonusTimePanel);
        }
        
        /// <summary>
        /// Shows the fishes.
        /// </summary>
        public void ShowFishes()
        {
            ShowByType(PanelType.FishDex);
        }

        /// <summary>
        /// Shows the hatchers.
        /// </summary>
        public void ShowHatchers()
        {
            ShowByType(PanelType.Hatchers);
        }

        /// <summary>
        /// Shows the results.
        /// </summary>
        public void ShowResults()
        {
            ShowByType(PanelType.Result);
        }

        /// <summary>
        /// Shows the daily reward.
        /// </summary>
        public void ShowDailyReward()
        {
            ShowByType(PanelType.DailyReward);
        }

        /// <summary>
        /// Shows the shop.
        /// </summary>
        public void ShowShop()
        {
            ShowByType(PanelType.Shop);
        }

        /// <summary>
        /// Shows the map.
        /// </summary>
        public MapPanel ShowMap()
        {
            return ShowByType(PanelType.Map) as MapPanel;
        }

        /// <summary>
        /// Shows the watch video panel.
        /// </summary>
        public void ShowWatchVideoPanel()
        {
            ShowByType(PanelType.WatchVideo);
        }

        public void ShowQuitWindow()
        {
            ShowByType(PanelType.Quit);
        }

        /// <summary>
        /// Shows the settings.
        /// </summary>
        public void ShowSettings()
        {
            ShowByType(PanelType.Settings);
            // ShowByType has just turned the background on, and this turns it back off, so
            // settings are shown without it.
            _background.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the pause panel.
        /// </summary>
        public void ShowPause()
        {
            ShowByType(PanelType.Pause);
            _background.gameObject.SetActive(false);
            
            // The pause state is reported only when leaving gameplay, while IsGame and the timer
            // pause are applied on every call.
            if (Main.Instance.IsGame == true)
            {
                Main.Instance.OnUpdateState(GameState.State.Pause);
            }
            
            Main.Instance.IsGame = false;
            Main.Instance.Timer.Pause();
        }

        /// <summary>
        /// Shows the incubate window.
        /// </summary>
        public void ShowIncubateWindow(string fishId)
        {
            // The lookup happens before the hide pass, so if the panel is missing, everything is
            // still hidden and nothing new is shown.
            IncubatePanel panel = GetPanelByType<IncubatePanel>(PanelType.Incubate);
            HideAllPanels();
            if (panel != null)
            {
                _background.gameObject.SetActive(true);
                panel.Show();
                panel.SetFish(fishId);
                _currentPanels.Add(panel);
            }
        }

        public void ShowEndIncubateWindow(string fishId)
        {
            // No hide pass here, so the end window goes over the open panels, and repeated calls
            // stack several windows.
            EndIncubateScreen screen = GetPanelByType<EndIncubateScreen>(PanelType.EndIncubate);

            if (screen == null)
            {
                return;
            }

            screen.Initialize(fishId);
            _background.gameObject.SetActive(true);
            screen.Show();
            _currentPanels.Add(screen);
        }

        /// <summary>
        /// Shows the menu having certain type.
        /// </summary>
        /// <returns>The by type.</returns>
        /// <param name="type">Type.</param>
        public MenuPanel ShowByType(PanelType type)
        {
            HideAllPanels();
            MenuPanel panel = _panels.Find(p => p.Type == type);
            if (panel != null)
            {
                panel.Show();
                // The bonus-time panel leaves the background in whatever state it was in, because
                // HideAllPanels does not touch the background.
                if (type != PanelType.BonusTimePanel)
                {
                    _background.gameObject.SetActive(true);
                }
                
                _currentPanels.Add(panel);
            }

            // Returns null when no panel has this type; ShowMap's cast also gives null if the
            // match is not a MapPanel.
            return panel;
        }

        /// <summary>
        /// Gets the panel by type.
        /// </summary>
        /// <returns>The panel by type.</returns>
        /// <param name="type">Type.</param>
        private T GetPanelByType<T>(PanelType type) where T : MenuPanel
        {
            MenuPanel panel = _panels.Find(p => p.Type == type);
            // The as cast yields null when the panel exists but is not of type T.
            return panel as T;
        }

        /// <summary>
        /// Hides the background and all panels.
        /// </summary>
        public void HideEverything()
        {
            _background.gameObject.SetActive(false);
            HideAllPanels();
        }

        /// <summary>
        /// Hides all panels.
        /// </summary>
        private void HideAllPanels()
        {
            // Hides panels from the top down, then empties the stack; the coin label is refreshed
            // even when nothing was open.
            for(int i = _currentPanels.Count - 1; i >= 0; i--)
            {
                _currentPanels[i].Hide();
            }
            _currentPanels.Clear();
            _coinLabel.SetCoinsCount(Main.Instance.Save.GameData.Money);
            _coinLabel.Refresh();
        }

        public void PopTopView()
        {
            if (_currentPanels.Count == 0)
            {
                return;
            }
            
            // Only takes the panel off the stack and leaves it visible, so the caller must hide
            // it.
            _currentPanels.RemoveAt(_currentPanels.Count - 1);
        }
    }
}
