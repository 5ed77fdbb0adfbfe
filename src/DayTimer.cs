/*
 * Tracks a day and night cycle from the session clock. Initialize loads the saved value and resets
 * it when the save is cleared. Update copies the session reading into _time, and CurrentTime folds
 * _time into one cycle to set IsDay.
 */
namespace UltimateFishmaster
{
    using UnityEngine;

    public sealed class DayTimer
    {
        private GameSave _gameSave;

        private float _time;

        private int _lengthOfDay;

        private int _lengthOfNight;

        private bool _isInitialized;

        private float _prevTime;

        private bool _isDay = true;

        public DayTimer(int lengthOfDay, int lengthOfNight)
        {
            _lengthOfDay = lengthOfDay;
            _lengthOfNight = lengthOfNight;
            IsEndGame = false;
        }

        public int AllDayLength
        {
            get { return _lengthOfDay + _lengthOfNight; }
        }

        public int LengthOfDay
        {
            get { return _lengthOfDay; }
        }

        public int LengthOfNight
        {
            get { return _lengthOfNight; }
        }

        /// <summary>
        /// Position within one cycle: with day 60, night 30 and _time 100, this is 100 % 90 = 10.
        /// </summary>
        public float CurrentTime
        {
            get { return _time % (_lengthOfDay + LengthOfNight); }
        }

        public bool IsDay
        {
            get { return _isDay; }
        }

        public bool IsEndGame { get; set; }

        /// <summary>
        /// Fetched from Main.Instance on first use and cached after that.
        /// </summary>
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

        public void Restart()
        {
            _time = 0;
            IsEndGame = false;
            _prevTime = Data.GameBalance.Instance.GlobalData.sessionTime - Main.Instance.Timer.GetTime();
        }

        public void Initialize()
        {
            _isInitialized = true;
            _time = Save.GetGlobalTimerValue();
            // AddListener adds a new listener on every call, so each Initialize call registers one
            // more reset.
            Save.OnClearEventHandler.AddListener(() => _time = 0);
            _prevTime = Data.GameBalance.Instance.GlobalData.sessionTime - Main.Instance.Timer.GetTime();
        }

        public void Update()
        {
            if (Main.Instance != null)
            {
                if (!Main.Instance.IsGame)
                {
                    return;
                }
            }

            // _time only moves forward. It is set to sessionTime minus the timer reading only when
            // that value passes the last stored mark.
            if (_prevTime < Data.GameBalance.Instance.GlobalData.sessionTime - Main.Instance.Timer.GetTime())
            {
                _time = Data.GameBalance.Instance.GlobalData.sessionTime - Main.Instance.Timer.GetTime();
                _prevTime = _time;
            }

            // Up to and including _lengthOfDay counts as day, so with day 60, 60 is day and 61 is
            // night. Frames skipped by the early return keep the last value, which starts as true.
            _isDay = CurrentTime <= _lengthOfDay;
        }

        public void SaveVaue()
        {
            // Nothing is written before Initialize, so a fresh timer never overwrites the stored
            // value.
            if (_isInitialized)
            {
                Save.SaveGlobalTimerValue(_time);
            }
        }
    }
}
