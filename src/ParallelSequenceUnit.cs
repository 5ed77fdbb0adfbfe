using System.Collections.Generic;

namespace UltimateFishmaster
{
    /// <summary>
    /// Runs its units side by side; it is done when all of them are.
    /// </summary>
    public class ParallelSequenceUnit : SequenceUnit
    {
        private List<SequenceUnit> _units = new List<SequenceUnit>();

        public ParallelSequenceUnit() : base(null, null, null)
        {
        }

        public void AddUnit(SequenceUnit unit)
        {
            _units.Add(unit);
        }

        public override void Start()
        {
            foreach (SequenceUnit unit in _units)
            {
                unit.Start();
            }
        }

        public override bool Update()
        {
            // A unit leaves the list on the frame it is done.
            _units.RemoveAll(unit => unit.Update());
            return _units.Count == 0;
        }
    }
}
