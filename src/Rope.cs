/*
 * Builds and drives a chain of physics nodes hanging from a connection point, with a hook at the
 * far end, kept in a stack whose top (the tail) is always the node nearest the connection point.
 * SetLurePrefab spawns the hook and fills in nodes up to the connection point; after that, each
 * Update pays rope out, reels it in or holds it. Increase, Decrease, FastDecrease and Stop only
 * set flags that Update reads. Release and retract share one timer field, and the node limits come
 * from RopeSettings divided by segment length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster {
    public sealed class Rope : MonoBehaviour {
        #region Fields

        [SerializeField]
        private GameObject _hookPrefab = null;

        [SerializeField]
        private Node _ropeNodePrefab = null;

        [SerializeField]
        private Rigidbody2D _connectionPoint = null;

        [SerializeField]
        private RopeSettings _ropeSettings = null;

        private RopeRenderer _renderer;

        /// <summary>
        /// Bottom of the stack is the node the hook hangs on; nodes are pushed and popped only at
        /// the connection-point end.
        /// </summary>
        private Stack<Node> _ropeNodes;

        private int _minNodes;
        private int _maxNodes;

        private float _dt;

        private bool _isNeedToRelease;

        private bool _isStoped;
        private bool _isFastDecrease;

        private float _tailDestroyRadius = 0.2f;
        private float _nodeAddThreshold = 0.7f;
        private float _increaseSpeed = 1f;
        private float _decreaseSpeed = 1f;

        #endregion

        #region Public Properties

        public RopeSettings Settings { get { return _ropeSettings; } }
        public RopeRenderer Renderer { get { return _renderer; } }

        public int Length { get { return _ropeNodes.Count; } }

        public float SpeedRatio { get; set; }

        /// <summary>
        /// Stack.ToArray yields top first, so index 0 is the tail.
        /// </summary>
        public Node[] Nodes { get { return _ropeNodes.ToArray(); } }

        public Vector3 ConnectionPointPosition { get { return _connectionPoint.transform.position; } }

        private Vector2 TailRelativePos { get { return (Vector2)_connectionPoint.transform.position - Tail.Rigidbody.position; } }

        private Node Tail {
            get {
                if (_ropeNodes != null && _ropeNodes.Count > 0)
                    return _ropeNodes.Peek();
                return null;
            }
        }

        public bool IsStoped { get { return _isStoped; } set { _isStoped = value; } }

        public float IncreaseSpeed {
            get { return _increaseSpeed; }
            set { _increaseSpeed = value; }
        }

        public float DecreaseSpeed {
            get { return _decreaseSpeed; }
            set { _decreaseSpeed = value; }
        }

        public int MaxLength {
            get { return _ropeSettings.MaxLength; }
            set {
                _ropeSettings.MaxLength = value;
                // For example, MaxLength 10 with SegmentLength 2 gives 5 nodes.
                _maxNodes = Mathf.RoundToInt(_ropeSettings.MaxLength / _ropeSettings.SegmentLength);
            }
        }

        #endregion

        #region MonoBehaviour Lifecycle

        private void Awake() {
            SpeedRatio = 3f;

            _renderer = GetComponent<RopeRenderer>();

            _minNodes = Mathf.RoundToInt(_ropeSettings.StartLength / _ropeSettings.SegmentLength);
            _maxNodes = Mathf.RoundToInt(_ropeSettings.MaxLength / _ropeSettings.SegmentLength);
            // The stack is created here, so Awake must run before SetLurePrefab builds the rope.
            _ropeNodes = new Stack<Node>(_maxNodes);
        }

        public void SetLurePrefab(GameObject lurePrefab) {
            _hookPrefab = lurePrefab;
            InitializeRope();
        }

        private void Start() { }

        private void InitializeRope() {
            float length = _minNodes * _ropeSettings.SegmentLength;
            // The hook starts _minNodes segments straight below the connection point.
            Vector2 hookPos = _connectionPoint.transform.position + Vector3.down * length;

            var hook = Instantiate(_hookPrefab, hookPos, Quaternion.identity, transform);

            AddNode(hookPos + Vector2.up * _ropeSettings.SegmentLength);
            hook.GetComponent<Joint2D>().connectedBody = Tail.Rigidbody;
            RegenerateRope();
        }

        /// <summary>
        /// A new node is linked from the current tail before being pushed, so it becomes the new
        /// tail. The very first node gets no such link; its joint distance ends up at a third of a
        /// segment.
        /// </summary>
        private void AddNode(Vector2 pos) {
            var node = Instantiate(_ropeNodePrefab, pos, Quaternion.identity, transform);

            if (_ropeNodes.Count > 0)
                Tail.ConnectTo(node.Rigidbody);
            else {
                node.Joint.autoConfigureDistance = false;
                node.Joint.distance = Settings.SegmentLength;
                if (_ropeNodes.Count == 0) {
                    node.Joint.distance = Settings.SegmentLength / 3f;
                }
            }

            _ropeNodes.Push(node);
        }

        private void RegenerateRope() {
            // A lone node always gets a second node one segment toward the connection point,
            // whatever the gap.
            if (_ropeNodes.Count == 1) {
                AddNode(Tail.Rigidbody.position + TailRelativePos.normalized * _ropeSettings.SegmentLength);
            }

            // Adds nodes while the gap still exceeds 0.7 of a segment (0.35 for a 0.5 segment) and
            // the node limit has not been reached.
            while (_ropeNodes.Count < _maxNodes && TailRelativePos.magnitude > _ropeSettings.SegmentLength * _nodeAddThreshold) {
                AddNode(Tail.Rigidbody.position + TailRelativePos.normalized * _ropeSettings.SegmentLength);
            }
        }

        private void Update() {
            // Pays out while asked to and below the limit, reels in while above the minimum and
            // not stopped, and otherwise holds the rope.
            if (_isNeedToRelease && _ropeNodes.Count < _maxNodes) {
                ReleaseRope();
            }
            else if (!_isNeedToRelease && _ropeNodes.Count > _minNodes && !_isStoped) {
                if (_isFastDecrease)
                    FastRetractRope();
                else
                    RetractRope();
            }
            else {
                StopRope();
            }

            // Runs in every state: if the tail falls more than two segments from the connection
            // point on a rope longer than two nodes, one node is added to close the gap.
            if (Vector2.Distance(Tail.transform.position, _connectionPoint.position) > _ropeSettings.SegmentLength * 2 && Length > 2) {
                AddNode(Tail.Rigidbody.position + TailRelativePos.normalized * _ropeSettings.SegmentLength);
            }
        }

        private void StopRope() {
            _isStoped = true;

            // Holding reattaches the tail to the connection point so the rope carries load again.
            if (!Tail.IsConnected)
                Tail.ConnectTo(_connectionPoint);
        }

        private void FastRetractRope() {
            if (Tail.IsConnected)
                Tail.Disconnect();

            // Snaps the tail straight onto the connection point instead of easing it there.
            Tail.Rigidbody.MovePosition(_connectionPoint.transform.position);

            if (TailRelativePos.magnitude <= _tailDestroyRadius)
                Destroy(_ropeNodes.Pop().gameObject);

            if (_ropeNodes.Count <= _minNodes)
                StopRope();
        }
        
        private void RetractRope() {
            // At the default SpeedRatio 3 and 60 frames a second, _dt rises by 0.05 per frame.
            _dt += Time.deltaTime * SpeedRatio;

            if (Tail.IsConnected)
                Tail.Disconnect();

            _dt = Mathf.Clamp(_dt, 0f, 1f);
            // The tail is pulled a growing fraction of the remaining way each frame; the fraction
            // resets once it reaches 1.
            Tail.Rigidbody.MovePosition(Vector2.Lerp(Tail.transform.position, _connectionPoint.transform.position, _dt));
            if (_dt >= 1f) {
                _dt = 0f;
            }

            // Once the tail is within 0.2 units of the connection point it is removed, and the
            // next node becomes the tail.
            if (TailRelativePos.magnitude <= _tailDestroyRadius)
                Destroy(_ropeNodes.Pop().gameObject);

            if (_ropeNodes.Count <= _minNodes)
                StopRope();
        }

        private void ReleaseRope() {
            _dt += Time.deltaTime;
            // New nodes are added every 0.15 / IncreaseSpeed seconds, for example every 0.075 s at
            // speed 2.
            if (_dt > 0.15f / _increaseSpeed) {
                _dt = 0f;
                RegenerateRope();
                if (_ropeNodes.Count >= _maxNodes)
                    StopRope();
            }
        }

        private void ChangeState(bool value) {
            _isNeedToRelease = value;
            // Clearing the stop flag lets Update act on the new direction on its next frame.
            _isStoped = false;
        }

        #endregion

        #region Public Methods

        public Vector2 GetTailVelocity() {
            return Tail.Rigidbody.velocity;
        }

        public void Increase() {
            _isFastDecrease = false;
            ChangeState(true);
        }

        public void Decrease() {
            _isFastDecrease = false;
            ChangeState(false);
        }

        public void Stop() {
            StopRope();
        }

        /// <summary>
        /// Sets only the flag, so a stopped rope stays stopped until Decrease or Increase clears
        /// the stop.
        /// </summary>
        public void FastDecrease() {
            _isFastDecrease = true;
        }

        #endregion
    }
}
