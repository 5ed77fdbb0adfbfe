using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Runs its units one after another, one step per frame: a unit starts on the frame after the
    /// previous one is done.
    /// </summary>
    public class SimpleSequencer : MonoBehaviour
    {
        private Queue<SequenceUnit> _units = new Queue<SequenceUnit>();
        private SequenceUnit _current;
        private bool _isStarted;

        /// <summary>
        /// With startSequence the sequence starts at once; otherwise it waits for StartSequence.
        /// </summary>
        public void AddUnit(SequenceUnit unit, bool startSequence)
        {
            _units.Enqueue(unit);
            if (startSequence)
            {
                StartSequence();
            }
        }

        public void StartSequence()
        {
            _isStarted = true;
        }

        private void Update()
        {
            if (_current == null)
            {
                if (!_isStarted || _units.Count == 0)
                {
                    return;
                }
                _current = _units.Dequeue();
                _current.Start();
            }

            if (_current.Update())
            {
                _current = null;
            }
        }
    }
}
