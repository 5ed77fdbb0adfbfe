/*
 * Runs the session flow around play: menus, starting and resuming, scoring catches, the bonus-time
 * text, the location title and tutorial steps. Initialize wires the buttons, loads the saved
 * location, rod and lure, then shows the daily reward, the previous results or the pause panel,
 * and pauses. OnPause and OnUnpause switch between menu and play, and UnpauseGame clears the
 * result list the first time play begins. Play state is broadcast through
 * _onUpdateStateEventHandler. UpdateLogic, called from outside each frame, ticks the timer and
 * writes its label; Destroy removes the button and catch listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public sealed class Gui : MonoBehaviour
    {
        #region Constants

        public const int CountSessionsForSelectingLake = 3;

        #endregion

        #region Properties
        
        public EventHandler<GameState.State> OnUpdateStateEventHandler { get { return _onUpdateStateEventHandler; } }

        public bool IsShowHelp { get; private set; }

        public bool IsPause { get { return _isPause; } }

        public GameUI GameGui { get { return _gameUi; } }

        public MainMenu Menu { get { return _mainMenu; } }

        public TutorialUi TutorialUI { get { return _tutorialUi; } }

        /// <summary>
        /// These shortcuts read Main.Instance on each access instead of caching the services.
        /// </summary>
        private Tutorial Tutorial { get { return Main.Instance.Tutorial; } }

        private DayTimer DayTimer { get { return Main.Instance.DayTimer; } }

        private GameTimer Timer { get { return Main.Instance.Timer; } }

        #endregion

        #region Methods

        public void Initialize()
        {
            // Strings are loaded first because InitializeStartPanel writes _startButtonMessage
            // onto the start button.
            InitializeStrings();
            InitializeStartPanel();
            InitializeGameUI();
            InitializeGameData();
            _tutorialUi.Initialize();
            // Puts everything in the paused state (timer stopped, Pause broadcast, menus reset)
            // before ShowFirstPanel picks what to show.
            OnPause();
            // _isPause becomes true only at the end of InitializeFishManager, and OnUnpause uses
            // it to choose between a plain resume and a fresh session start.
            _isPause = false;
            _isBonusTimeUsed = false;
            AdsMediationManager.Instance.ShowBanner();
            AudioManager.Instance.PlayBackgroundMusic();
            AudioManager.Instance.PlayGameAmbient();
            ShowFirstPanel();
        }

        private void InitializeStrings()
        {
            Localization loacalization = Main.Instance.Localization;
            _caughtMessage = loacalization.Get("CaughtMessage");
            _startButtonMessage = loacalization.Get("StartButton");
            _resumeButtonMessage = loacalization.Get("ResumeButton");
            _reloadButtonMessage = loacalization.Get("ReloadButton");
            _recordMessage = loacalization.Get("RecordMessage");
            _resultMessage = loacalization.Get("ResultMessage");
        }

        private void InitializeStartPanel()
        {
            _mainMenu.PausePanel.StartButton.onClick.AddListener(OnUnpause);
            // The label starts as the start text; OnPause later replaces it with the resume text.
            _mainMenu.PausePanel.StartButton.GetComponentInChildren<Text>().text = _startButtonMessage.ToUpper();
            _mainMenu.PausePanel.SetMenuButtonsEnabled(true);
            _mainMenu.CoinLabel.SetCoinsCount(Main.Instance.Save.GameData.Money);
            _mainMenu.CoinLabel.Refresh();
        }

        private void InitializeGameUI()
        {
            _gameUi.Initialize();
            _gameUi.MenuButton.onClick.AddListener(OnPause);
            _gameUi.GameVersionLabel.text = "v." + _gameVersion.Value;
            _gameUi.WarningTimeLabel.Timer = Timer;
        }

        private void InitializeGameData()
        {
            Main.Instance.Data.MainCharacter.OnCatchedFishEventHandler.AddListener(OnCatchedFish);
            Main.Instance.Data.MainCharacter.Initialize();
            Main.Instance.GameLoader.LoadLocation(Main.Instance.Save.GameData.ActiveLocation);
            Main.Instance.GameLoader.LoadFishingRod(Main.Instance.Save.GameData.ActiveRod);
            Main.Instance.GameLoader.LoadLure(Main.Instance.Save.GameData.ActiveLure);
            
            // DateTime.MinValue is the default date, so the start date is registered only when
            // none has been stored yet.
            if (Main.Instance.Save.GameData.OneDayBonus.Equals(DateTime.MinValue))
            {
                Main.Instance.Save.GameData.RegisterStartGameDate();
            }
            
            Main.Instance.Save.GameData.CheckTimes();
            // Saving comes after the date registration and CheckTimes so their changes are written
            // out.
            Main.Instance.Save.SaveAll();
        }

        /// <summary>
        /// Waits until the end of the frame, so the fish manager is set up after the rod and
        /// location loads made in the same frame. Setting _isPause then makes later start presses
        /// count as resumes.
        /// </summary>
        private IEnumerator InitializeFishManager()
        {
            yield return new WaitForEndOfFrame();
            Main.Instance.Data.InitializeFishManager();
            _isPause = true;
        }

        /// <summary>
        /// Priority is daily reward, then stored results, then the plain pause panel. QuickPause
        /// runs in every case.
        /// </summary>
        private void ShowFirstPanel()
        {
            _tutorialUi.Left.gameObject.SetActive(false);

            if (ShouldShowDailyReward())
            {
                _mainMenu.ShowDailyReward();

                // Stores today's 10:00 anchor, so IsDailyRewardShownToday stays true until the
                // anchor moves to the next day.
                Main.Instance.Save.GameData.DailyRewardShownTime = NewGameDayTime();
            }
            else if (GameSave.ResultData.Count > 0)
            {
                _mainMenu.ShowResults();
            }
            else
            {
                Menu.ShowPause();
            }

            QuickPause();
        }

        private bool ShouldShowDailyReward()
        {
            // Relies on the enum order: any status before EndFightFish blocks the reward.
            if (Main.Instance.Tutorial.CurrentStatus < Tutorial.Status.EndFightFish)
            {
                return false;
            }

            return !IsDailyRewardShownToday();
        }

        /// <summary>
        /// The gap to today's anchor is checked in both directions. A stored anchor from yesterday
        /// is exactly 24 hours away, which is not below 24, so the reward shows again. An anchor
        /// stored today gives 0, so it is treated as shown.
        /// </summary>
        private bool IsDailyRewardShownToday()
        {
            TimeSpan time = Main.Instance.Save.GameData.DailyRewardShownTime - NewGameDayTime();

            return Math.Abs(time.TotalHours) < 24;
        }

        private DateTime NewGameDayTime()
        {
            // The anchor depends only on the local date, not on the time of the call.
            return DateTime.Today + TimeSpan.FromHours(10);
        }

        public void ShowIncubatorsButton()
        {
        }

        public void ShowPauseScreen()
        {
            OnPause();
        }

        private void OnCatchedFish(FishData data, int number)
        {
            // Example: GetTime() at 35 gives 60 - 35 = 25, which passes the 30 test when this is
            // catch number 4 or later.
            if (60 - Timer.GetTime() <= 30 && number >= 4 && GameServicesEM.Instance != null)
            {
                GameServicesEM.Instance.UnlockFishHoarder();
            }

            // The counter grows only while the rod with this id is active. The unlock is requested
            // on every such catch once the count reaches 25.
            if(Main.Instance.Save.GameData.ActiveRod == "id_0001")
            {
                Main.Instance.Save.GameData.CountFishOnFirstRod++;
                if(Main.Instance.Save.GameData.CountFishOnFirstRod >= 25 && GameServicesEM.Instance != null)
                {
                    GameServicesEM.Instance.UnlockKiddy();
                }
            }
            //Хирург
            if(60 - Timer.GetTime() <= 10 && number == 1)
            {
                _checkSurgeon = true;
            }

            if(_checkSurgeon)
            {
                if(60 - Timer.GetTime() <= 20)
                {
                    if (number == 2 && GameServicesEM.Instance != null)
                    {
                        GameServicesEM.Instance.UnlockSurgeon();
                    }
                }
                else
                {
                    _checkSurgeon = false;
                }
            }

            _gameUi.ScoreBar.Set(number, data.Settings);
            _gameUi.Message.ShowCaughtWarning(data.Weight);

            float bonus = data.Settings.bonusTime;
            // Adds the fish's bonusTime to the timer and animates the "+N" text shown after the
            // timer digits.
            StartCoroutine(AddBonusTime(bonus));
            // Skipping data that is already listed keeps the same fish from counting twice in the
            // total weight.
            if (!GameSave.ResultData.Contains(data))
            {
                GameSave.ResultData.Add(data);
            }

            // Sums the weight of every recorded fish; 1.2 and 0.75 give "1.95" with format f2,
            // followed by the localized unit.
            float result = GameSave.ResultData.Sum(item => item.Weight);
            float itemWidth = _gameUi.WeightLabel.GetComponent<RectTransform>().rect.width;
            float posY = _gameUi.WeightLabel.GetComponent<RectTransform>().localPosition.y;
            float posZ = _gameUi.WeightLabel.GetComponent<RectTransform>().localPosition.z;
            // Moves the label half its own width right of the last score bar item, keeping its
            // current y and z.
            _gameUi.WeightLabel.GetComponent<RectTransform>().localPosition = new Vector3(_gameUi.ScoreBar.GetLastItemLocalPosition().x + itemWidth / 2, posY, posZ);

            _gameUi.WeightLabel.GetComponent<Animation>().Play();
            _gameUi.WeightLabel.text = result.ToString("f2") + Main.Instance.Localization.Get("Kg");
        }

        /// <summary>
        /// The timer is paused while the text grows, holds and shrinks, so the added time isn't
        /// spent during the animation. Clearing _bonusValue at the end leaves only the time on the
        /// label.
        /// </summary>
        private IEnumerator AddBonusTime(float value)
        {
            Timer.AddTime(value);
            Timer.Pause();
            yield return StartCoroutine(ShowBonus(value));
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(HideBonus(value));
            Timer.Unpause();
            _bonusValue = string.Empty;
        }

        private IEnumerator ShowBonus(float value)
        {
            float dt = 0;
            float size = 20;

            while (dt < 1)
            {
                // A factor of 10 makes the grow take about 0.1 s. Mathf.Lerp clamps t, so an
                // overshoot past 1 still gives size 48.
                dt += Time.deltaTime * 10;
                size = Mathf.Lerp(20, 48, dt);
                FadeInBonus(value, dt, _bonusTimeColor, (int)size);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator HideBonus(float value)
        {
            float dt = 0;
            float size = 48;

            while (dt < 1)
            {
                // A factor of 4 makes the shrink take about 0.25 s.
                dt += Time.deltaTime * 4;
                size = Mathf.Lerp(48, 20, dt);
                FadeOutBonus(value, dt, _bonusTimeColor, (int)size);
                yield return new WaitForEndOfFrame();
            }
        }

        private void FadeOutBonus(float bonus, float time, Color color, int size)
        {
            // Inverting t makes alpha fall from 255 to 0 while the caller shrinks the size.
            time = 1 - time;
            FadeInBonus(bonus, time, color, size);
        }

        private void FadeInBonus(float bonus, float time, Color color, int size)
        {
            float alpha = Mathf.Lerp(0, 255, time);
            string hexColor = color.ToHexRGB();
            // Appends alpha as two hex digits to the RGB hex. At t 0.5 the alpha is 127.5, cut to
            // 127, which prints as "7F"; with bonus 5 the visible text is "+5".
            _bonusValue = string.Format("<size={3}><color=#{0}{1:X2}>+{2}</color></size>", hexColor, (int)alpha, bonus, size);
        }

        private void OnUnpause()
        {
            _gameUi.ShowGameVersion(false);
            _gameCamera = FindObjectOfType<GameCamera>();
            _gameCamera.SetLastFocus();
            // A reload reloads the game scene. Otherwise _isPause tells a resume apart from a
            // first start, which restarts the day timer and reinitializes the character and rod.
            // The first start also schedules the fish manager and the location title.
            if (_isNeedReload)
            {
                SceneManager.LoadScene(SceneNames.Game.GetDescription());
            }
            else
            {
                if (_isPause)
                {
                    UnpauseGame();
                }
                else
                {
                    Main.Instance.DayTimer.Restart();
                    UnpauseGame();
                    Main.Instance.Data.MainCharacter.Initialize();
                    Main.Instance.GameLoader.LoadFishingRod(Main.Instance.Save.GameData.ActiveRod);
                    StartCoroutine(InitializeFishManager());
                    StartCoroutine(ShowLocationName(Main.Instance.Save.GameData.ActiveLocation));
                }

                if (AnalyticsManager.Instance != null)
                {
                    // _isPause is still false here after a first start, because
                    // InitializeFishManager sets it only at the end of the frame, so the first
                    // start is reported as the start button.
                    if (_isPause)
                    {
                        AnalyticsManager.Instance.PressButton("resume button");
                    }
                    else
                    {
                        AnalyticsManager.Instance.PressButton("start button");
                    }
                }
            }
        }

        private void ShowMap()
        {
            // Adds PressLake to the map's lake event each time the map is shown.
            _mainMenu.ShowMap().OnPressLake.AddListener(PressLake);
        }

        /// <summary>
        /// Same steps as a first start in OnUnpause, but it loads the chosen lake and does not
        /// restart the day timer.
        /// </summary>
        private void PressLake(string id)
        {
            UnpauseGame();
            Main.Instance.Data.MainCharacter.Initialize();
            Main.Instance.GameLoader.LoadFishingRod(Main.Instance.Save.GameData.ActiveRod);
            Main.Instance.GameLoader.LoadLocation(id);
            StartCoroutine(InitializeFishManager());
            StartCoroutine(ShowLocationName(id));
        }

        private IEnumerator ShowLocationName(string id)
        {
            yield return new WaitForSeconds(0.5f);

            Main.Instance.ActiveFishingRod.Rope.Stop();
            // The title starts fully transparent in the bonus color, so it does not flash at full
            // opacity.
            _locationNameLabel.color = new Color(_bonusTimeColor.r, _bonusTimeColor.g, _bonusTimeColor.b, 0.0f);
            _locationNameLabel.text = Main.Instance.Localization.Get(GameBalance.Instance.GetLocation(id).name);

            // Before the welcome tutorial ends, the title is cleared without being shown. After
            // that it fades in over about 1 s, holds for 2 s and fades out over about 1 s.
            if (Tutorial.CurrentStatus >= Tutorial.Status.EndWelcome)
            {
                float alpha = 0;
                while (alpha < 1)
                {
                    alpha += Time.deltaTime;
                    _locationNameLabel.color = Color.Lerp(new Color(_bonusTimeColor.r, _bonusTimeColor.g, _bonusTimeColor.b, 0.0f), _bonusTimeColor, alpha);
                    yield return new WaitForEndOfFrame();
                }

                yield return new WaitForSeconds(2);

                while (alpha > 0)
                {
                    alpha -= Time.deltaTime;
                    _locationNameLabel.color = Color.Lerp(new Color(_bonusTimeColor.r, _bonusTimeColor.g, _bonusTimeColor.b, 0.0f), _bonusTimeColor, alpha);
                    yield return new WaitForEndOfFrame();
                }
            }

            _locationNameLabel.text = string.Empty;

            yield return null;
        }

        /// <summary>
        /// Unlike OnPause and UnpauseGame, these two only stop or start the timer and broadcast the
        /// state; menus, audio and the tutorial are left as they are.
        /// </summary>
        public void QuickPause()
        {
            Timer.Pause();
            _onUpdateStateEventHandler.Invoke(GameState.State.Pause);
        }

        public void QuickUnpause()
        {
            Timer.Unpause();
            _onUpdateStateEventHandler.Invoke(GameState.State.Game);
        }

        /// <summary>
        /// Hit-tests a bottom-right corner sized from a 1080x1920 reference using integer math. On
        /// a 720-wide screen, 200 * 720 / 1080 truncates to 133, so minX is 587. The height grows
        /// by a fixed 180 pixels while the banner is shown.
        /// </summary>
        public bool IsOverPauseButton()
        {
            Vector3 mousePos = Input.mousePosition;
            float minX = Screen.width - 200 * Screen.width / 1080;
            float maxX = Screen.width;
            float minY = 0;
            float maxY = 200 * Screen.height / 1920;
            if (AdsMediationManager.Instance.IsBannerShow)
            {
                maxY += 180;
            }
            if ((mousePos.x <= maxX) && (mousePos.x >= minX) && (mousePos.y <= maxY) && (mousePos.y >= minY))
            {
                return true;
            }
            return false;
        }

        private void UnpauseGame()
        {
            Debug.Log("unpause");

            Timer.Unpause();
            _mainMenu.HideEverything();
            // Runs on Main's coroutine runner, so the delayed step does not depend on this
            // component's own coroutines.
            Main.Instance.StartCoroutine(DelayedUnpause());

            // Results are cleared only the first time play begins, so the previous session's list
            // stays available for ShowFirstPanel until then.
            if (!_isClear)
            {
                _isClear = true;
                GameSave.YourLastResult = 0;
                GameSave.YourLastCountResult = 0;
                GameSave.ResultData = new List<FishData>();
            }

            _tutorialUi.Enable();

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PauseBackgroundMusic();
                AudioManager.Instance.PlayGameAmbient();
            }
        }

        private IEnumerator DelayedUnpause()
        {
            // WaitForSeconds uses scaled time, so this delay runs before the tutorial sets
            // timeScale to 0.
            yield return new WaitForSeconds(0.4f);
            _onUpdateStateEventHandler.Invoke(GameState.State.Game);
            //show tutor
            if (Tutorial.CurrentStatus == Tutorial.Status.Start)
            {
                _tutorialUi.ShowPanel(Tutorial.Type.Welcome);
                Time.timeScale = 0;
                // With timeScale at 0, WaitForEndOfFrame still resumes each frame, so the game
                // stays frozen until the left mouse button is held.
                while (true)
                {
                    yield return new WaitForEndOfFrame();
                    if (Input.GetMouseButton(0))
                    {
                        Tutorial.CurrentStatus = Tutorial.Status.EndWelcome;
                        ShowNextTutorial();

                        Time.timeScale = 1;
                        break;
                    }
                }
            }
            else if (Tutorial.CurrentStatus == Tutorial.Status.EndWelcome)
            {
                ShowNextTutorial();
                Time.timeScale = 1;
            }
        }

        private void OnPause()
        {
            _mainMenu.HideEverything();
            // Looks up the camera on every pause, because the scene can be reloaded.
            _gameCamera = FindObjectOfType<GameCamera>();
            _gameCamera.SetFocusPlayer();
            DayTimer.SaveVaue();
            Timer.Pause();
            _onUpdateStateEventHandler.Invoke(GameState.State.Pause);
            _tutorialUi.Disable();

            _mainMenu.PausePanel.StartButton.GetComponentInChildren<Text>(true).text = _resumeButtonMessage.ToUpper();

            // The menu buttons are turned off while GetTime() is below the balance's sessionTime;
            // only InitializeStartPanel turns them back on.
            if (Timer.GetTime() < GameBalance.Instance.GlobalData.sessionTime)
            {
                _mainMenu.PausePanel.SetMenuButtonsEnabled(false);
            }

            AudioManager.Instance.PauseGameAmbient();
            AnalyticsManager.Instance.PressButton("pause button");
            _gameUi.ShowGameVersion(true);
            _mainMenu.ShowPause();
            // Restores normal time scale, ending any freeze the tutorial has set.
            Time.timeScale = 1;
        }

        public void ShowNextTutorial()
        {
            // Shows the panel for the step after the current status. EndFightFish shows the None
            // panel after a 2.5 s delay, and EndUnpressed hides every panel.
            switch (Tutorial.CurrentStatus)
            {
                case Tutorial.Status.EndWelcome:
                    _tutorialUi.ShowPanel(Tutorial.Type.Pressed);
                    break;
                case Tutorial.Status.EndPressed:
                    _tutorialUi.ShowPanel(Tutorial.Type.Unpressed);
                    break;
                case Tutorial.Status.EndUnpressed:
                    _tutorialUi.HideAll();
                    Tutorial.CurrentStatus = Tutorial.Status.EndUnpressed;
                    break;
                case Tutorial.Status.StartLuring:
                    _tutorialUi.ShowPanel(Tutorial.Type.LuringFish);

                    break;
                case Tutorial.Status.EndLuringFish:
                    _tutorialUi.ShowPanel(Tutorial.Type.FightFish);
                    break;
                case Tutorial.Status.EndFightFish:
                    StartDelayAction(() => {
                        _tutorialUi.ShowPanel(Tutorial.Type.None);
                    }, 2.5f);
                    break;
            }
        }

        #region DelayAction
        /// <summary>
        /// A null action is ignored. The delay runs on Main, so it continues even if this component
        /// stops its own coroutines.
        /// </summary>
        private void StartDelayAction(Action action, float delayTime)
        {
            if (action == null)
            {
                return;
            }

            Main.Instance.StartCoroutine(DelayAction(action, delayTime));
        }

        private IEnumerator DelayAction(Action action, float time)
        {
            if (action == null)
            {
                yield break;
            }

            yield return new WaitForSeconds(time);
            action.Invoke();
        }
        #endregion

        public void Destroy()
        {
            // Saves the day timer before the three listeners added during initialization are
            // removed.
            DayTimer.SaveVaue();
            _mainMenu.PausePanel.StartButton.onClick.RemoveListener(OnUnpause);
            _gameUi.MenuButton.onClick.RemoveListener(OnPause);
            Main.Instance.Data.MainCharacter.OnCatchedFishEventHandler.RemoveListener(OnCatchedFish);
        }

        public void UpdateLogic()
        {
            Timer.Update(Time.deltaTime);
            // _bonusValue is null or empty when no bonus is animating, so the concatenation shows
            // just the time.
            _gameUi.TimerLabel.text = Timer.GetStringValue() + _bonusValue;
            _gameUi.Update();

            // The bonus-time offer appears at most once per Initialize, when 1.5 or less is left
            // on the timer and at least one session has been counted. The lure must also hold a
            // fish that is heavier than BonusFishMinWeight or has not been caught before.
            if(Timer.GetTime() <= 1.5f && !_isBonusTimeUsed && Main.Instance.Save.GameData.CountSessions > 0 && !Main.Instance.ActiveLure.IsEmpty)
            {
                bool isNewFish = !Main.Instance.Save.GameData.IsCatchedFish(Main.Instance.ActiveLure.Fish.Data.Settings.id);
                if (Main.Instance.ActiveLure.Fish.Data.Weight > GameBonus.BonusFishMinWeight || isNewFish)
                {
                    _isBonusTimeUsed = true;
                    Menu.ShowBonusTimePanel();
                }
            }
        }

        private void OnGUI()
        {
            // Escape pauses only while Main reports that play is active.
            if (Input.GetKeyDown(KeyCode.Escape) && Main.Instance.IsGame)
            {
                OnPause();
            }
        }

        public void RefreshMoney()
        {
            _mainMenu.CoinLabel.Refresh(Main.Instance.Save.GameData.Money);
        }
        #endregion

        #region Fields

        /// <summary>
        /// Created with the object; the state listeners are added by other code.
        /// </summary>
        private EventHandler<GameState.State> _onUpdateStateEventHandler = new EventHandler<GameState.State>();
        [SerializeField]
        private MainMenu _mainMenu;
        [SerializeField]
        private GameUI _gameUi;
        [SerializeField]
        private TutorialUi _tutorialUi;
        [SerializeField]
        private Color _bonusTimeColor;
        [SerializeField]
        private Text _locationNameLabel;
        [SerializeField]
        private GameVersion _gameVersion;
        [SerializeField]
        private CoinLabel _coinLabel;
        [SerializeField]
        private RectTransform _buttonRect;

        private GameCamera _gameCamera;
        private string _caughtMessage;
        private string _startButtonMessage;
        private string _resumeButtonMessage;
        private string _reloadButtonMessage;
        private string _recordMessage;
        private string _resultMessage;
        /// <summary>
        /// Rich-text suffix that the timer label shows after the time during the bonus animation.
        /// </summary>
        private string _bonusValue;
        private bool _isNeedReload;
        /// <summary>
        /// Stays false until the first UnpauseGame clears the results.
        /// </summary>
        private bool _isClear;
        private bool _isPause;
        /// <summary>
        /// Armed by an early first catch and checked on the second catch.
        /// </summary>
        private bool _checkSurgeon;
        /// <summary>
        /// Reset in Initialize, so each scene load can offer bonus time once.
        /// </summary>
        private bool _isBonusTimeUsed;

        #endregion
    }
}
