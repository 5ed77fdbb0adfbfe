/*
 * Plays background music, ambient loops and one-shot effects from an AudioData asset through a
 * lazily created singleton. Each looping track gets its own GameObject and AudioSource, which is
 * registered in _music so that volume, pause and unpause changes reach all of them. One-shot
 * effects share a single SFX source that is created on first use. Every Play method returns
 * without sound when no AudioData is assigned, which is the state of a manager created by the
 * Instance getter, since that only adds the component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by every Awake, so the most recently awakened manager becomes the one
        /// Instance returns.
        /// </summary>
        private static AudioManager _instance = null;

        [SerializeField]
        private AudioData _audioData;
        private AudioSource _sfx;
        private AudioSource _mainMusic;
        private AudioSource _ambientSound;
        private float _nextReelAllowed;

        private List<AudioSource> _music = new List<AudioSource>();

        /// <summary>
        /// Mute and UnMute only ever set this to 0 or 1; the Volume setter pushes the value to
        /// every tracked source.
        /// </summary>
        private int _volumeValue = 1;
        private int _volumeBeforeMute;
        private bool _isSoundMuted;

        /// <summary>
        /// Creates a manager on first access when none exists. AddComponent on the new active
        /// object runs Awake at once, which assigns _instance and keeps the parentless object
        /// across scene loads.
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    _instance = go.AddComponent<AudioManager>();
                }
                return _instance;
            }
        }

        public int Volume
        {
            get { return _volumeValue; }
            set
            {
                _volumeValue = value;
                UpdateVolumeValue();
            }
        }

        private void Awake()
        {
            _instance = this;

            // Unity applies DontDestroyOnLoad only to root objects, so a manager nested under
            // another object lives only as long as its scene.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Unity's null comparison skips sources whose objects were destroyed, as well as an SFX
        /// source not yet created. Looping sources are not kept across scene loads, so the list can
        /// hold destroyed entries.
        /// </summary>
        private void UpdateVolumeValue()
        {
            for (int i = 0; i < _music.Count; i++)
            {
                if (_music[i] != null)
                {
                    _music[i].volume = _volumeValue;
                }
            }

            if (_sfx != null)
            {
                _sfx.volume = _volumeValue;
            }
        }

        /// <summary>
        /// Only the looping sources in _music are paused; one-shots already playing on the SFX
        /// source continue.
        /// </summary>
        public void Pause()
        {
            _isSoundMuted = true;
            for (int i = 0; i < _music.Count; i++)
            {
                if (_music[i] != null)
                {
                    _music[i].Pause();
                }
            }
        }

        public void UnPause()
        {
            _isSoundMuted = false;
            for (int i = 0; i < _music.Count; i++)
            {
                if (_music[i] != null)
                {
                    _music[i].UnPause();
                }
            }
        }

        public void Mute()
        {
            _volumeBeforeMute = _volumeValue;
            Volume = 0;
        }

        /// <summary>
        /// Restores from the saved sound setting (1 if sound is on, otherwise 0) rather than from
        /// the value Mute recorded.
        /// </summary>
        public void UnMute()
        {
            Volume = Main.Instance.Save.SettingsData.Sound ? 1 : 0;
        }

        /// <summary>
        /// The ambient source is created once and reused, so the random clip choice happens only on
        /// the first call; later calls just unpause it. If no source exists because the clip was
        /// null or the object was destroyed, the next call tries again.
        /// </summary>
        public void PlayGameAmbient()
        {
            if (_ambientSound == null)
            {
                if (_audioData == null)
                {
                    return;
                }

                _ambientSound = PlayAmbient(_audioData.Ambient);
            }
            
            if (_ambientSound != null)
            {
                _ambientSound.UnPause();
            }
        }

        public void PauseGameAmbient()
        {
            if (_ambientSound == null)
            {
                return;
            }
            
            _ambientSound.Pause();
        }

        public void PlayBackgroundMusic()
        {
            if (_audioData == null)
            {
                return;
            }

            // As with ambient, the random music clip is drawn only when no source exists yet.
            if (_mainMusic == null)
            {
                _mainMusic = PlayAmbient(_audioData.AmbientMusic);
            }

            if (_mainMusic != null)
            {
                _mainMusic.UnPause();
            }
        }

        public void PauseBackgroundMusic()
        {
            if (_mainMusic == null)
            {
                return;
            }

            _mainMusic.Pause();
        }

        /// <summary>
        /// Creates a dedicated looping source named after the clip, starts it at the current volume
        /// and registers it so Volume, Pause and UnPause reach it. A null clip is logged and
        /// nothing is created.
        /// </summary>
        private AudioSource PlayAmbient(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.Log("AudioClip is null!");
                return null;
            }
            
            GameObject go = new GameObject(clip.name);
            AudioSource music = go.AddComponent<AudioSource>();

            music.clip = clip;
            music.loop = true;
            music.volume = _volumeValue;
            music.Play();

            _music.Add(music);

            return music;
        }

        public void PlayButtonClick()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.ButtonClick);
        }
        
        public void PlayCoin()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.Coins);
        }

        public void PlayDailyBonus()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.DailyBonus);
        }

        public void PlayFishEatsLure()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.FishEatsLure);
        }

        public void PlayFishEscape()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.FishEscape);
        }

        public void PlayCatchLarva()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.CatchLarva);
        }
        
        public void PlayCatchFish()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.CatchFish);
        }
        
        public void PlayWaterSplash()
        {
            if (_audioData == null)
            {
                return;
            }

            PlayOnce(_audioData.WaterSplash);
        }
        
        /// <summary>
        /// Throttles reel sounds: a new clip starts only after the previous one's length has passed
        /// in real time. For example, a 1.2 s clip started at 10.0 blocks calls until 11.2.
        /// realtimeSinceStartup ignores timeScale, so slowed or paused game time does not stretch
        /// the gate.
        /// </summary>
        public void PlayReel()
        {
            if (_audioData == null)
            {
                return;
            }

            if (_nextReelAllowed > Time.realtimeSinceStartup)
            {
                return;
            }

            AudioClip reel = _audioData.Reel;
            // A null clip sets no wait, and PlayOnce then logs and skips it.
            _nextReelAllowed = Time.realtimeSinceStartup + (reel != null ? reel.length : 0f);
            PlayOnce(reel);
        }
        
        public void PlayFishToHatch()
        {
            if (_audioData == null)
                return;

            PlayOnce(_audioData.FishToHatch);
        }

        public void PlayFishFromHatch()
        {
            if (_audioData == null)
                return;

            PlayOnce(_audioData.FishFromHatch);
        }

        /// <summary>
        /// GetFishSound returns null when fewer than four fish clips exist, and PlayOnce logs that.
        /// </summary>
        public void PlayFishResult(float weight)
        {
            if (_audioData == null)
                return;

            PlayOnce(_audioData.GetFishSound(weight));
        }

        /// <summary>
        /// All effects go through one shared source, created on first use and kept across scene
        /// loads. PlayOneShot lets overlapping effects layer on that source instead of cutting each
        /// other off.
        /// </summary>
        private void PlayOnce(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.Log("AudioClip is null!");
                return;
            }

            if (_sfx == null)
            {
                GameObject go = new GameObject("SFX");
                DontDestroyOnLoad(go);

                _sfx = go.AddComponent<AudioSource>();
                _sfx.loop = false;
                // Only the starting volume is set here; later changes arrive through
                // UpdateVolumeValue.
                _sfx.volume = _volumeValue;
            }

            _sfx.PlayOneShot(clip);
        }
    }
}
