/*
 * Drives game startup from Awake. Awake registers this preloader as the instance, wires up the
 * secret debug buttons, loads the save and queues three stages on a sequencer. The first stage
 * loads game balance while waiting for the service singletons to exist. The second runs the
 * promotion and GDPR controller. The third starts game services and ad mediation side by side.
 * Each unit is built from a start action, a completion check, a completion action and, for data, a
 * per-tick action.
 */
using System;
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;

namespace UltimateFishmaster
{
    public class GamePreloader : MonoBehaviour
    {
        #region Logic
        public EventHandler OnEndLoadingGameBalance { get; } = new EventHandler();

        public static GamePreloader Instance { get; private set; }

        /// <summary>
        /// _secretCode holds each button id at most once, so the counts match only after every
        /// button has been pressed, in any order. With no buttons, debug mode is on from the start.
        /// </summary>
        public bool DebugEnabled { get { return _secretCode.Count == _secretButtons.Length; } }

        #endregion

        #region Parts to load

        [Header("Parts to load")]
        [SerializeField]
        private DataInitializer _dataInitializer;

        [SerializeField]
        private LogoScene _logoScene;

        [SerializeField]
        private TelbetorPromotionController _telbetorController;

        [SerializeField]
        private SimpleSequencer _sequencer;
        #endregion

        #region Secret code for DEBUG MODE

        [Header("Other stuff")]
        [SerializeField]
        private ExtendedButton[] _secretButtons;
        private List<int> _secretCode = new List<int>();

        public DataInitializer DataInitializer { get { return _dataInitializer; } }
        #endregion
        private void Awake()
        {
            Instance = this;
            for (int i = 0; i < _secretButtons.Length; i++)
            {
                // Each button's id is its index in the array, and PressSecretButton records that
                // id.
                _secretButtons[i].Id = i;
                _secretButtons[i].OnPress.AddListener(PressSecretButton);
            }

            // The save is loaded here so the later units can read the NoAds flag and the GDPR
            // answer through their lambdas.
            GameSave savedData = new GameSave();
            savedData.LoadAll();

            SequenceUnit dataUnit = new SequenceUnit(() =>
            {
                Debug.Log("<color=purple>Data unit  start</color>");
                _dataInitializer.Load(GameBalance.Instance);
            }, () =>
            {
                return _dataInitializer.IsEndLoading;
            }, () =>
            {
                Debug.Log("<color=purple>Data unit completed</color>");
                OnEndLoadingGameBalance.Invoke();
            }
            , () =>
            {
                // While the unit waits, the data initializer is ticked with the frame time.
                _dataInitializer.Update(Time.deltaTime);
            });


            SequenceUnit instancesUnit = new SequenceUnit(() =>
            {
                Debug.Log("<color=purple>Instances unit start</color>");

            }, () =>
            {
                // This unit starts nothing itself. It completes only once all six singletons
                // exist.
                return TenjinManager.Instance != null 
                && AdsMediationManager.Instance != null
                && AnalyticsManager.Instance != null
                && GameServicesEM.Instance != null 
                && AudioManager.Instance != null 
                && Purchaser.Instance != null;
            }, () =>
            {
                Debug.Log("<color=purple>Instances unit completed</color>");
                // Purchasing is set up only after Purchaser.Instance has been seen to exist.
                Purchaser.Instance.InitializePurchasing();
            }
            );

            ParallelSequenceUnit dataAndInstacesUnit = new ParallelSequenceUnit();
            dataAndInstacesUnit.AddUnit(dataUnit);
            dataAndInstacesUnit.AddUnit(instancesUnit);

            SequenceUnit telbetorUnit = new SequenceUnit(() =>
            {
                Debug.Log("<color=purple>Telbetor unit start</color>");
                _telbetorController.InitializeController(savedData.GameData.NoAds, savedData.GameData.GdprAnswer);
            }, () =>
            {
                // Both the GDPR step and the promotion must be done before the logo scene is told
                // it can play.
                return _telbetorController.IsGdprInitiailized && _telbetorController.IsPromoDone;
            }, () =>
            {
                Debug.Log("<color=purple>Telbetor unit completed</color>");
                _logoScene.ReadyToPlay();
            });



            SequenceUnit adsMediationUnit = new SequenceUnit(() =>
            {
                Debug.Log("<color=purple>adsMeditaionUnit start</color>");
                AdsMediationManager.Instance.Initialize(savedData.GameData.NoAds);
            }, () =>
            {
                return AdsMediationManager.Instance.IsInitialized;
            }, () =>
            {
                Debug.Log("<color=purple>adsMeditaionUnit complete</color>");
            });
            

            SequenceUnit gameServicesUnit = new SequenceUnit(() =>
            {
                Debug.Log("<color=purple>gameServices unit start</color>");
                GameServicesEM.Instance.InitializeManaged();
            }, () =>
            {
                // A failed login also counts as done, so a failed sign-in doesn't hold up startup.
                // ReadyToPlay is called again when this unit completes.
                return GameServicesEM.Instance.IsInit || GameServicesEM.Instance.IsLoginFailed;
            }, () =>
            {
                Debug.Log("<color=purple>gameServices unit completed</color>");
                _logoScene.ReadyToPlay();
            });

            ParallelSequenceUnit gameServicesAndMediationUnit = new ParallelSequenceUnit();
            gameServicesAndMediationUnit.AddUnit(gameServicesUnit);
            gameServicesAndMediationUnit.AddUnit(adsMediationUnit);


            // The last stage uses the AdsMediationManager and GameServicesEM instances, and the
            // first stage is the one that waits for them to exist, so the queue order matters.
            _sequencer.AddUnit(dataAndInstacesUnit, false);
            _sequencer.AddUnit(telbetorUnit, false);
            _sequencer.AddUnit(gameServicesAndMediationUnit, false);
            _sequencer.StartSequence();
        }

        private void PressSecretButton(int id)
        {
            // Repeated presses of the same button are ignored.
            if (!_secretCode.Contains(id))
            {
                _secretCode.Add(id);
            }
        }
    }
}
