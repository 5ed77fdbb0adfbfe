using System;

namespace UltimateFishmaster
{
    /// <summary>
    /// One step of a SimpleSequencer: onStart once, then every frame onUpdate until isDone is
    /// true, then onDone.
    /// </summary>
    public class SequenceUnit
    {
        private Action _onStart;
        private Func<bool> _isDone;
        private Action _onDone;
        private Action _onUpdate;

        public SequenceUnit(Action onStart, Func<bool> isDone, Action onDone, Action onUpdate = null)
        {
            _onStart = onStart;
            _isDone = isDone;
            _onDone = onDone;
            _onUpdate = onUpdate;
        }

        public virtual void Start()
        {
            if (_onStart != null)
            {
                _onStart();
            }
        }

        /// <summary>
        /// Returns true once the unit is done; onDone has run by then.
        /// </summary>
        public virtual bool Update()
        {
            if (!_isDone())
            {
                if (_onUpdate != null)
                {
                    _onUpdate();
                }
                return false;
            }

            if (_onDone != null)
            {
                _onDone();
            }
            return true;
        }
    }
}
