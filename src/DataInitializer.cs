/*
 * Runs the start-up load of balance data, either from a local sheet list or through GameBalance's
 * own load. The remote path has a timeout that falls back to the local sheet. Both paths end in
 * EndLoading, which raises OnEndInitializeEventHandler and sets IsEndLoading. The owner calls
 * Load, then Update each frame.
 */
using System;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster 
{
    [Serializable]
    public class DataInitializer 
    {
        [SerializeField] private SheetsDataList _sheetsDataList;
        [SerializeField] private bool _remoteLoading;
        [SerializeField] private float _maxLoadingTimeOut;

        private EventHandler _onEndInitializeEventHandler = new EventHandler();

        public EventHandler OnEndInitializeEventHandler => _onEndInitializeEventHandler;

        private GameBalance _gameBalance;
        private bool _isEndLoading;
        private float _time;

        public bool IsEndLoading => _isEndLoading;

        public void Load(GameBalance gameBalance)
        {
            _gameBalance = gameBalance;
            _time = 0.0f;

            if (!_remoteLoading)
            {
                InitializeWithLocalSheet();
            }
            else
            {
                _gameBalance.OnEndLoadDataEventHandler.AddListener(OnEndLoading);
                _gameBalance.Load();
            }
        }

        /// <summary>
        /// Only the remote path needs this, since the local path sets IsEndLoading inside Load. A
        /// timeout of 5 s at a 0.02 s delta falls back after about 250 frames. A timeout of 0 falls
        /// back on the first Update.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!_isEndLoading)
            {
                _time += deltaTime;

                if (_time >= _maxLoadingTimeOut)
                {
                    _gameBalance.OnEndLoadDataEventHandler.RemoveListener(OnEndLoading);
                    InitializeWithLocalSheet();
                }
            }
        }

        /// <summary>
        /// The listener unhooks itself first, so a later load event cannot end loading a second
        /// time.
        /// </summary>
        private void OnEndLoading()
        {
            _gameBalance.OnEndLoadDataEventHandler.RemoveListener(OnEndLoading);
            EndLoading();
        }

        private void InitializeWithLocalSheet()
        {
            _gameBalance.InitializeWithoutLoading(_sheetsDataList);
            EndLoading();
        }

        /// <summary>
        /// The event fires before the flag is set, so listeners reading IsEndLoading during the
        /// event still see false.
        /// </summary>
        private void EndLoading()
        {
            _onEndInitializeEventHandler.Invoke();
            _isEndLoading = true;
        }
    }
}
