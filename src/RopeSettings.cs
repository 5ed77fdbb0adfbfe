using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Lengths in world units; the rope holds length / SegmentLength nodes.
    /// </summary>
    [System.Serializable]
    public sealed class RopeSettings
    {
        [SerializeField]
        private float _segmentLength;
        [SerializeField]
        private float _startLength;
        [SerializeField]
        private int _maxLength;

        public float SegmentLength { get { return _segmentLength; } }
        public float StartLength { get { return _startLength; } }
        public int MaxLength { get { return _maxLength; } set { _maxLength = value; } }
    }
}
