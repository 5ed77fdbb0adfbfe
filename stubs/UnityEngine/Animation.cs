// Stand-in for Unity's Animator and Animation: nothing moves; the animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }
    }

    public class Animation : Behaviour
    {
        public bool Play()
        {
            // Gives true and plays nothing, where Unity gives false when there is no default clip
            // to play.
            return true;
        }

        public void Stop()
        {
        }
    }
}
