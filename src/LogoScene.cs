/*
 * Keeps the logo screen up until the game data has loaded, then starts loading the Game scene
 * asynchronously. Start marks the data ready at once if the preloader has already finished;
 * otherwise it waits for the preloader's event. Loading begins when ReadyToPlay is called or when
 * Update sees that the real-time deadline armed by RestartAutoTimer has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UltimateFishmaster
{
    public class LogoScene : MonoBehaviour
    {
        #region Constants

        private const float TimeToNextScene = 7f;

        #endregion

        #region Unity AttachProperties

        [SerializeField]
        private ScreenFadeComponent _screenFadeComponent;
        #endregion

        #region Private Variables

        private bool _isLoading;
        private bool _isDataInitialized;
        /// <summary>
        /// float.MaxValue keeps Update from firing until RestartAutoTimer arms a deadline, and
        /// StopAutoTimer puts it back.
        /// </summary>
        private float _timeToNextScene = float.MaxValue;

        #endregion

        #region Mono Methods

        private void Start()
        {
            if (GamePreloader.Instance.DataInitializer.IsEndLoading)
                OnEndDataInitialize();
            else
                GamePreloader.Instance.OnEndLoadingGameBalance.AddListener(OnEndDataInitialize);
        }

        private void Update()
        {
            if (_timeToNextScene < Time.realtimeSinceStartup)
            {
                ReadyToPlay();
            }
        }

        #endregion

        #region Public Methods

        public void RestartAutoTimer()
        {
            // Uses real time since startup, so a zero timeScale does not stop the countdown. For
            // example, a call at 3 s moves the scene on at 10 s.
            _timeToNextScene = Time.realtimeSinceStartup + TimeToNextScene;
        }

        public void StopAutoTimer()
        {
            _timeToNextScene = float.MaxValue;
        }

        public void ReadyToPlay()
        {
            // Update keeps calling this on every frame after the deadline passes, so this flag
            // makes sure the coroutine starts only once.
            if (_isLoading)
                return;

            _isLoading = true;
            StartCoroutine(NextScene());
        }
        #endregion

        #region Private Methods

        private void OnEndDataInitialize()
        {
            _isDataInitialized = true;
        }

        private IEnumerator NextScene()
        {
            // Polls each frame until OnEndDataInitialize sets the flag, so ReadyToPlay can be
            // called before loading ends.
            while (!_isDataInitialized)
            {
                yield return new WaitForEndOfFrame();
            }

            SceneManager.LoadSceneAsync(SceneNames.Game.GetDescription());
        }

        #endregion
    }
}
