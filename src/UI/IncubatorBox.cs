/*
 * Shows one incubator slot, chosen by Number as an index into the saved incubator list, as an egg
 * counting down to hatching. OnGetTime computes the remaining seconds as the fish's incubation
 * time minus the time elapsed since the saved start time, and arms the countdown. Update then
 * ticks once per second and refreshes the label. When the countdown reaches zero, Update records
 * the hatched fish, may open the end-of-incubation window, and removes the incubator from the
 * save. The speed-up button requests a rewarded video, stores a start time moved back by half the
 * remaining seconds, and has the reward callback write that time into the save. Every frame Update
 * also bobs the egg and squeezes its shadow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    public class IncubatorBox : MonoBehaviour
    {
        [SerializeField]
        private Image _caviar = default;

        [SerializeField]
        private Image _shadow = default;

        [SerializeField]
        private Text _timeLabel = default;

        [SerializeField]
        private Button _speedUp = default;
        
        [SerializeField]
        private GameObject _content = default;

        /// <summary>
        /// Rate fed to Mathf.PingPong in Animation; a larger value makes the bob faster.
        /// </summary>
        [SerializeField]
        private float _animationSpeed = 0.4f;
        
        /// <summary>
        /// Remaining incubation seconds; this goes negative when the egg is already overdue at the
        /// moment it is read.
        /// </summary>
        private float _time;

        /// <summary>
        /// Accumulates frame time, and one second is taken off _time each time this reaches 1.
        /// </summary>
        private float _dt;

        private string _id;

        private Vector3 _defaultPosition;

        private Vector3 _defaultScale;
        
        /// <summary>
        /// True from a successful OnGetTime until the egg hatches or the box is disabled; Update
        /// counts down only while it is set.
        /// </summary>
        private bool _isReady;

        /// <summary>
        /// Position in the saved incubator list, not the fish id.
        /// </summary>
        private int _number;

        private RectTransform _caviarRect;

        private GameSave _gameSave;

        private bool _isCanSpeedUp;

        private bool _isAvaliableAds;
        
        private bool _isAvaliable = true;

        /// <summary>
        /// DateTime.MinValue means no speed-up time is waiting for a reward.
        /// </summary>
        private DateTime _savedHalfTime = DateTime.MinValue;
        
        public int Number
        {
            set => _number = value;
            get => _number;
        }

        public bool IsAvaliable
        {
            set
            {
                _isAvaliable = value;
                UpdateSpeedUpStatus();
            }
            get => _isAvaliable;
        }
        
        private GameSave Save
        {
            get
            {
                if (_gameSave == null)
                {
                    _gameSave = Main.Instance.Save;
                }

                return _gameSave;
            }
        }

        /// <summary>
        /// Speed-up is offered only with more than ten seconds left and ads flagged as available.
        /// </summary>
        public bool IsCanSpeedUp => _time > 10 && _isAvaliableAds;
        
        public bool IsAvaliableAds
        {
            set { _isAvaliableAds = value; }
            get { return _isAvaliableAds; }
        }

        private void Start()
        {
            _speedUp.gameObject.SetActive(false);
            _defaultScale = _shadow.transform.localScale;
            _caviarRect = _caviar.GetComponent<RectTransform>();
            _defaultPosition = _caviarRect.localPosition;
            UpdateSpeedUpStatus();

            _speedUp.onClick.AddListener(SpeedUp);

            // Unity rich-text label: a localized word in blue, followed by a red "x2".
            string speedUpAdd = $"<color=#0087EF>{Main.Instance.Localization.Get("speed_up")}</color> <color=#F53240>x2</color>";
            _speedUp.GetComponentInChildren<Text>(true).text = speedUpAdd;
        }

        private void SpeedUp()
        {
            // CalculateHalfTime runs right after the request, not inside the reward callback, so
            // the halving uses _time as it is at the moment of the tap.
            AdsMediationManager.Instance.ShowRewardedVideo(EnableSeedUpBonus, null);
            CalculateHalfTime();
        }

        private void CalculateHalfTime()
        {
            _savedHalfTime = DateTime.MinValue;
            float halfTime = _time / 2;
            var incubators = Save.GetIncubators();
            
            // Matches by fish id and takes the first entry with that id.
            GameSave.IncubatorData incubator = incubators.Find(i => i.id == _id);

            if (incubator != null)
            {
                // With _time = 600, halfTime is 300 and the start time moves 300 s earlier, so the
                // next OnGetTime finds about 300 s left.
                _savedHalfTime = incubator.time - TimeSpan.FromSeconds(halfTime);
            }
        }

        private void EnableSeedUpBonus()
        {
            // If no incubator matched, nothing is written, but the save is still persisted below.
            if (_savedHalfTime.Equals(DateTime.MinValue) == false)
            {
                Save.SetIncubatorTime(_id, _savedHalfTime);
                // Re-reads the remaining time from the changed save, so the label jumps to the
                // halved value.
                OnGetTime(UnbiasedTime.Instance.Now());
            }

            Main.Instance.Save.SaveAll();
        }

        private void OnDisable()
        {
            // Stops the countdown while disabled; counting resumes only when OnGetTime runs again,
            // for example from Initialize.
            _isReady = false;
        }

        public void Initialize()
        {
            _isReady = false;
            SetEmpty();
            // An unavailable box stays empty and is not armed.
            if (_isAvaliable == true)
                OnGetTime(UnbiasedTime.Instance.Now());
            UpdateSpeedUpStatus();
        }

        public void UpdateSpeedUpStatus()
        {
            _speedUp.gameObject.SetActive(IsCanSpeedUp && _isAvaliable);
            _content.SetActive(_isAvaliable);
        }

        private void OnGetTime(DateTime nowTime)
        {
            var incubators = Save.GetIncubators();
            // With no entry at this index the box stays empty and not ready.
            if (incubators.Count > _number)
            {
                TimeSpan timeDif = nowTime - incubators[_number].time;
                FishSettings fish = GameBalance.Instance.GetFish(incubators[_number].id);
                SetFish(fish);
                _id = fish.id;
                // With an incubation time of 3600 and 1000.7 s elapsed, the cast truncates the
                // elapsed time to 1000, giving _time = 2600.
                _time = fish.GetIncubationTime() - (int)timeDif.TotalSeconds;
                Debug.Log(_time);
                _isReady = true;
                // Starting the accumulator at 1 makes the first Update tick at once.
                _dt = 1;
            }
        }

        public void SetActiveInfo(bool isActive)
        {
            _timeLabel.enabled = isActive;
            _speedUp.gameObject.SetActive(isActive && IsCanSpeedUp);
        }

        private void SetFish(FishSettings fishSettings)
        {
            _caviar.enabled = true;
            _shadow.enabled = true;
            _caviar.color = fishSettings.bodyColor.ToColorRGB();
        }

        private void SetEmpty()
        {
            _caviar.enabled = false;
            _shadow.enabled = false;
            _timeLabel.text = string.Empty;
        }

        private void Update()
        {
            // Recomputed every frame, so it replaces whatever was set through IsAvaliable as soon
            // as Update runs.
            _isAvaliable = _time > 10;
            Animation();
            if (_isReady)
            {
                _dt += Time.deltaTime;
                if (_dt >= 1)
                {
                    // Resetting to 0 instead of subtracting 1 drops any extra fraction of a second
                    // collected during a long frame.
                    _dt = 0;
                    _time = _time - 1;
                    var time = TimeSpan.FromSeconds(_time);
                    var remainingTime = UIService.GetTimeText(time);
                    _timeLabel.text = remainingTime;
                    if (_time <= 0)
                    {
                        Save.AddHatchedFish(_id);
                        _isReady = false;
                        SetEmpty();
                        
                        var nowTime = UnbiasedTime.Instance.Now();
                        var incubators = Save.GetIncubators();
                        // Scans every saved incubator, this one included, because it is removed
                        // only after the loop; each entry that matches can open the end window
                        // again, stacking one over another.
                        for (var i = 0; i < incubators.Count; i++)
                        {
                            var timeDif = nowTime - incubators[i].time;
                            FishSettings fish = GameBalance.Instance.GetFish(incubators[i].id);
                            int remainder = fish.GetIncubationTime() - (int) timeDif.TotalSeconds;
                            // The end window opens only outside gameplay and not over the Result
                            // panel. This box's own egg is due even when its countdown, which ticks
                            // at once on start, is a second ahead of the clock.
                            if ((remainder <= 0 || incubators[i].id == _id) && Main.Instance.IsGame == false && Main.Instance.Data.GameGui.Menu.CurrentPanelType != PanelType.Result)
                            {
                                var gui = Main.Instance.Data.GameGui;
                                gui.ShowPauseScreen();
                                gui.Menu.ShowEndIncubateWindow(fish.id);
                            }
                        }
                        // Removed after the scan so this egg's own entry could still be matched by
                        // id above.
                        Save.RemoveIncubator(_id);
                    }
                }
            }
        }

        private void Animation()
        {
            // PingPong moves between 0 and 0.2, and scaling by 100 gives 0–20; diff - diff / 2
            // halves that, so the egg rises 0–10 units above its default y while keeping its
            // current x.
            float diff = Mathf.PingPong(Time.time * _animationSpeed, 0.2f) * 100;
            _caviarRect.localPosition = new Vector3(_caviarRect.localPosition.x, _defaultPosition.y + (diff - diff / 2),
                _defaultPosition.z);

            // The shadow's x scale shrinks by 0–0.1, in step with the egg's rise.
            float scaleDiff = Mathf.PingPong(Time.time * _animationSpeed, 0.2f);
            _shadow.transform.localScale = new Vector3(_defaultScale.x - (scaleDiff - scaleDiff / 2), _defaultScale.y,
                _defaultScale.z);
        }
    }
}
