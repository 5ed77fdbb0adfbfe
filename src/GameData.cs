/*
 * Bundles the scene objects of a game session and runs their setup, per-frame update, drawing and
 * teardown. Initialize starts the incubators timer and sets up the resources, GUI, audio volume
 * and location. InitializeFishManager starts fish generation, and when it finishes, LateInitialize
 * sets up the screen effects with Main's day timer. Update always ticks the incubators timer and
 * GUI, but updates the character, fish, effects, day timer and tutorial only while Main reports a
 * game in progress.
 */
using System;
using UltimateFishmaster.UI;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.UI;
namespace UltimateFishmaster
{
    [Serializable]
    public class GameData
    {
        [SerializeField]
        private Gui _gui;
        [SerializeField]
        private Character _character;
        [SerializeField]
        private FishManager _fishManager;

        [SerializeField]
        private GameLocation _location;

        [SerializeField]
        private ScreenEffects _screenEffects;

        [SerializeField]
        private ResourcesLoader _resourceLoader;

        public Gui GameGui { get { return _gui; } }
        public Character MainCharacter { get { return _character; } }
        public FishingRod Rod { get { return _character.FishingRod; } }
        public GameLocation Location { get { return _location; } }
        public ScreenEffects Effects { get { return _screenEffects; } }
        public FishGenerator FishGenerator { get { return _fishManager.Generator; } }
        public ResourcesLoader Loader { get { return _resourceLoader; } }

        private IncubatorsTimer _incubatorsTimer;

        public void Initialize()
        {
            _incubatorsTimer = new IncubatorsTimer();
            GameGui.ShowIncubatorsButton();
            _incubatorsTimer.Start();
            _resourceLoader.Initialize();
            _gui.Initialize();
            InitializeAudio();
            Location.Loading();
        }

        public void InitializeFishManager()
        {
            _fishManager.Generator.Initialize();
            // The listener is added after generation starts, but it still fires because the end
            // event comes at least two frames later.
            _fishManager.Generator.OnEndGenerateEventHandler.AddListener(LateInitialize);
        }

        /// <summary>
        /// The lake is created under Main's object, and the caller receives the new instance.
        /// </summary>
        public GameObject LoadLake(string id)
        {
            GameObject lakePrefab = Main.Instance.Data.Loader.GetLocationById(id);
            return GameObject.Instantiate(lakePrefab, Main.Instance.gameObject.transform);
        }

        private void InitializeAudio()
        {
            if (AudioManager.Instance != null && !AdsMediationManager.Instance.IsInterstitionalShow)
            {
                // A true sound setting gives volume 1 and false gives 0. The volume is left alone
                // while an interstitial ad is showing.
                AudioManager.Instance.Volume = Main.Instance.Save.SettingsData.Sound == true ? 1 : 0; 
            }
        }
        private void LateInitialize()
        {
            _screenEffects.Initialize(Main.Instance.DayTimer);
            _screenEffects.Update();
        }

        public void Update()
        {
            _incubatorsTimer.Update();
            _gui.UpdateLogic();
            if (Main.Instance.IsGame)
            {
                _character.UpdateLogic();
                _fishManager.Generator.Update();
                _screenEffects.Update();
                Main.Instance.DayTimer.Update();
                Main.Instance.Tutorial.CheckState();
            }
        }

        /// <summary>
        /// Draws nothing until the character has a fishing rod.
        /// </summary>
        public void Draw()
        {
            if (_character.FishingRod != null)
            {
                _character.FishingRod.Draw();
            }
        }

        public void Destroy()
        {
            _gui.Destroy();
        }
    }
}
