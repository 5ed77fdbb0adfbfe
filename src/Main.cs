/*
 * Single scene object that owns game-wide state: the save, game state, localization, timers,
 * tutorial and loader. Each frame it drives GameData, with Update in Update and Draw in
 * LateUpdate. Awake keeps the first instance and destroys later copies. Start loads the save,
 * applies dev settings if enabled, creates the timers and tutorial, then initializes GameData.
 * When the session timer ends, results are stored, and the Game scene is faded and reloaded. Focus
 * and quit handlers record a close time so a long absence can be flagged.
 */
using System;
using System.Collections;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UltimateFishmaster
{
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake and returned by Instance; later copies destroy themselves.
        /// </summary>
        private static Main _instance;

        #region Unity Attach Properties

        [SerializeField]
        private GameData _gameData;
        private DayTimer _dayTimer;

        #endregion

        #region Private Variables

        private GameSave _gameSave = new GameSave();
        private GameState _state = new GameState();
        private Localization _localization = new Localization();
        private Tutorial _tutorial;
        private GameTimer _gameTimer;
        private bool _isInitialized;
        private GameLoader _gameLoader = new GameLoader();

        #endregion

        #region Public Properties

        public static Main Instance { get { return _instance; } }
        public GameData Data { get { return _gameData; } }
        /// <summary>
        /// The setter maps true to Game and false to Dialog, creating the state object first if it
        /// is null.
        /// </summary>
        public bool IsGame { get { return State != null && State.Current == GameState.State.Game; } set { if (State == null) _state = new GameState(); State.Current = value ? GameState.State.Game : GameState.State.Dialog; } }
        public GameLocation ActiveLocation { get { return Data.Location; } }
        public FishingRod ActiveFishingRod { get { return Data.Rod; } }
        /// <summary>
        /// Returns null when there is no active rod.
        /// </summary>
        public LureBehaviourBase ActiveLure { get { var r = ActiveFishingRod; return r == null ? null : r.ActiveLure; } }
        public GameSave Save { get { return _gameSave; } }
        public GameState State { get { return _state; } }
        public Localization Localization { get { return _localization; } }
        public DayTimer DayTimer { get { return _dayTimer; } }
        public Tutorial Tutorial { get { return _tutorial; } }
        public bool ShowDebug { get; set; }
        public TimeSpan TimeOffset { get; set; }
        public GameTimer Timer { get { return _gameTimer; } }
        public GameLoader GameLoader { get { return _gameLoader; } }

        public bool EndGame { get; set; }
        #endregion

        #region Mono methods

        private void Awake()
        {
            // A duplicate returns before initializing localization, so only the surviving instance
            // sets it up.
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
            // Runs in Awake so that Start can copy the resolved language into the loaded settings.
            _localization.Initialize();
        }

        private void Start()
        {
            if (_isInitialized)
                return;

            Application.targetFrameRate = 60;

            Save.LoadAll();

            // Written after LoadAll, so the current language replaces whatever language the save
            // held.
            Save.SettingsData.Lang = _localization.Language;

            GameSettings globalSettings = GameBalance.Instance.GlobalData;
            // Dev values are written before Tutorial and GameData initialize, so they are already
            // in the save by then.
            if (globalSettings.isDevOn)
                InitializeDevSettings();

            _gameTimer = new GameTimer(globalSettings.sessionTime);
            _gameTimer.Initialize();
            _gameTimer.OnEndTimeEventHandler.AddListener(OnEndTimer);

            _dayTimer = new DayTimer(globalSettings.lengthOfDay, globalSettings.lengthOfNight);
            _dayTimer.Initialize();

            _tutorial = new Tutorial();
            _tutorial.Initialize();

            _gameData.Initialize();
            _gameData.GameGui.OnUpdateStateEventHandler.AddListener(OnUpdateState);

            _isInitialized = true;
        }

        private void InitializeDevSettings()
        {
            DevSettings devSettings = GameBalance.Instance.DevSettings;
            if (devSettings != null)
            {
                // The save is cleared first, so the dev values below land in the fresh save.
                if (devSettings.isClearSave)
                {
                    Save.DeleteGameSave();
                }
                Save.GameData.Money = devSettings.money;
                var fishCount = GameBalance.Instance.GetFishTable().Count;
                if (devSettings.isUnlockAllFishes)
                {
                    // Ids use four digits, so i = 7 gives "id_0007". The loop runs from 0 through
                    // fishCount inclusive.
                    for (int i = 0; i <= fishCount; i++)
                    {
                        Save.AddHatchedFish("id_" + i.ToString("D4"));
                    }
                }
                Save.SettingsData.IsShowGizmo = devSettings.isShowGizmo;
                Save.GameData.ActiveRod = devSettings.activeRodId;
                Save.GameData.ActiveLure = devSettings.activeLureId;

                if (devSettings.isSkipTutorial)
                {
                    Save.GameData.TutorialStatus = (int)Tutorial.Status.EndFightFish;
                }
                if (devSettings.isOnDebugLog)
                {
                    Debug.Log("End initialize dev settings: \n" +
                        string.Format("money - {0}", devSettings.money) + "\n" +
                        string.Format("is unlock all fishes - {0}", devSettings.isUnlockAllFishes) + "\n" +
                        string.Format("is show gizmo - {0}", devSettings.isShowGizmo) + "\n" +
                        string.Format("active rod - {0}", devSettings.activeRodId));
                }
            }
            // Saves even when DevSettings is null.
            Save.SaveAll();
        }

        private void Update()
        {
            _gameData.Update();
        }

        private void LateUpdate()
        {
            _gameData.Draw();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            Time.timeScale = hasFocus ? 1 : 0;

            if (!hasFocus)
            {
                // A default value means no close time is recorded yet, so only the first loss of
                // focus after a clear writes the time.
                if (Instance.Save.GameData.CloseApp == default(DateTime))
                {
                    Instance.Save.GameData.CloseApp = UnbiasedTime.Instance.Now();
                }
            }
            else // continue
            {
                // 4*60 is 240 minutes, so 5 hours away (300 minutes) sets the flag. When no close
                // time is stored, CloseApp is DateTime.MinValue and the gap is far above 240, so
                // the flag is set as well.
                if ((UnbiasedTime.Instance.Now() - Instance.Save.GameData.CloseApp).TotalMinutes > 4*60)
                {
                    Instance.Save.GameData.NeedAnimateGears = true;
                    Instance.Save.SaveAll();
                }
                // Cleared while in focus, so the next loss of focus or quit writes its time.
                Instance.Save.GameData.CloseApp = default(DateTime);
            }
        }

        private void OnApplicationQuit()
        {
            // Keeps a time already written on focus loss and records the quit time only if none is
            // stored.
            if (Instance.Save.GameData.CloseApp == default(DateTime))
            {
                Instance.Save.GameData.CloseApp = UnbiasedTime.Instance.Now();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Time.timeScale = pauseStatus ? 0 : 1;
        }

        private void OnDestroy()
        {

            Save.SaveAll();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Outside the Game state, this freezes every non-static Rigidbody2D not tagged "Player"
        /// and disables every Animator. Returning to Game releases the constraints and re-enables
        /// them.
        /// </summary>
        public void OnUpdateState(GameState.State state)
        {
            if (State != null)
                State.Current = state;

            Rigidbody2D[] bodies = FindObjectsOfType<Rigidbody2D>();
            foreach (var body in bodies)
            {
                if (body.tag != "Player" && body.bodyType != RigidbodyType2D.Static)
                    body.constraints  = state == GameState.State.Game ? RigidbodyConstraints2D.None : RigidbodyConstraints2D.FreezeAll;
            }

            Animator[] animators = FindObjectsOfType<Animator>();
            foreach (var animator in animators)
            {
                animator.enabled = state == GameState.State.Game;
            }
        }
        #endregion

        #region Private Methods
        private void OnEndTimer()
        {
            // Order on session end: store the day timer, count the session, copy catch weight and
            // count into the static last-result fields, and disable the player's controller. Then
            // drop any hooked fish and wait before reloading.
            DayTimer.SaveVaue();

            Character mainCharacter = Instance.Data.MainCharacter;
            Instance.Save.GameData.CountSessions++;

            GameSave.YourLastResult = mainCharacter.Data.WeightOfCatched;
            GameSave.YourLastCountResult = mainCharacter.Data.NumberOfCatched;
            // The session's end reloads the Game scene.
            string nextScene = SceneNames.Game.GetDescription();
            Instance.Data.MainCharacter.Controller.IsDisable = true;

            if (Instance.ActiveFishingRod.ActiveLure.Fish != null)
            {
                Instance.ActiveFishingRod.ActiveLure.DiscardFish();
            }
            StartCoroutine(WatingFade(nextScene));
        }

        private IEnumerator WatingFade(string nextScene)
        {
            float dt = 0;
            // dt builds up only while the timer reads 0.1 or less, and resets otherwise. The fade
            // therefore starts after a full second of game time at that level. Time.deltaTime is 0
            // while timeScale is 0, so the wait stops during lost focus or pause.
            while (dt < 1)
            {
                dt += Time.deltaTime;
                if (_gameTimer.GetTime() > 0.1f)
                {
                    dt = 0;
                }
                yield return new WaitForEndOfFrame();
            }


            // The callback loads the scene and then marks the day timer as ended.
            CameraFade.StartAlphaFade(new Color(0.4862745f, 0.8588235f, 0.8352941f), false, 1, 0f, () =>
            {
                Debug.Log("LoadScene StartAlphaFade");
                SceneManager.LoadScene(nextScene);
                _dayTimer.IsEndGame = true;
            });
        }

        #endregion
    }
}
