/*
 * Stores the game's audio clips in an editor-created asset and hands them out by kind of sound.
 * Kinds backed by an array return a randomly chosen clip on each read of the property. Fish sounds
 * are chosen by weight bracket.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    [CreateAssetMenu(fileName = "AudioData", menuName = "UF/AudioData")]
    public class AudioData : ScriptableObject
    {
        [SerializeField] private AudioClip _buttonClick = null;
        [SerializeField] private AudioClip[] _ambient = null;
        [SerializeField] private AudioClip[] _ambientMusic = null;
        [SerializeField] private AudioClip[] _catchFish = null;
        [SerializeField] private AudioClip[] _fish = null;
        [SerializeField] private AudioClip[] _reel = null;
        [SerializeField] private AudioClip[] _waterSplash = null;
        [SerializeField] private AudioClip _fishFromHatch = null;
        [SerializeField] private AudioClip _fishToHatch = null;
        [SerializeField] private AudioClip _coins = null;
        [SerializeField] private AudioClip _dailyBonus = null;
        [SerializeField] private AudioClip _fishEatsLure = null;
        [SerializeField] private AudioClip _fishEscape = null;
        [SerializeField] private AudioClip _catchLarva = null;
        
        public AudioClip ButtonClick => _buttonClick;
        /// <summary>
        /// The int overload of Random.Range excludes its upper bound, so every element can be
        /// picked, and each read of the property can return a different clip.
        /// </summary>
        public AudioClip Ambient => _ambient[Random.Range(0, _ambient.Length)];
        public AudioClip WaterSplash => _waterSplash[Random.Range(0, _waterSplash.Length)];
        public AudioClip AmbientMusic => _ambientMusic[Random.Range(0, _ambientMusic.Length)];
        public AudioClip Reel => _reel[Random.Range(0, _reel.Length)];
        public AudioClip CatchFish => _catchFish[Random.Range(0, _catchFish.Length)];
        public AudioClip FishFromHatch => _fishFromHatch;
        public AudioClip FishToHatch => _fishToHatch;
        
        /// <summary>
        /// Maps a weight to one of the first four fish clips. Below 3 gives index 0, 3 up to 6
        /// gives 1, 6 up to 10 gives 2, and 10 or more gives 3. For example, a weight of 7.5
        /// returns _fish[2]. A NaN weight fails every comparison and falls through to _fish[3].
        /// </summary>
        public AudioClip GetFishSound(float weight)
        {
            // With fewer than four clips no bracket lookup happens and null comes back, which
            // AudioManager.PlayOnce logs and skips.
            if (_fish.Length < 4)
            {
                return null;
            }

            if (weight < 3.0f)
            {
                return _fish[0];
            }
            else if (weight >= 3.0f && weight < 6.0f)
            {
                return _fish[1];
            }
            else if (weight >= 6.0f && weight < 10.0f)
            {
                return _fish[2];
            }
            else
            {
                return _fish[3];
            }
        }

        public AudioClip Coins => _coins;
        public AudioClip DailyBonus => _dailyBonus;
        public AudioClip FishEatsLure => _fishEatsLure;
        public AudioClip FishEscape => _fishEscape;
        public AudioClip CatchLarva => _catchLarva;
    }
}
