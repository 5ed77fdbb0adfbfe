// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, colliders, joints), plain: bodies move by velocity
// and gravity, joints hold a distance or pin, hinge motors turn within limits, overlapping colliders raise
// trigger messages. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public static class Physics2D
    {
        private const int Iterations = 20;

        private static Dictionary<long, Collider2D[]> _pairs = new Dictionary<long, Collider2D[]>();

        internal static int StepCount;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>One step: move bodies, hold joints (Iterations passes), write poses, then trigger messages.</summary>
        public static void Simulate(float step)
        {
            // Steps only when called and returns nothing, unlike Unity, which by default also
            // steps the world itself after FixedUpdate and whose Simulate returns a bool.
            StepCount++;
            var bodies = new List<Rigidbody2D>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.BeginStep(step);
                    bodies.Add(body);
                }
            }
            var joints = new List<Joint2D>();
            foreach (var joint in Object.FindObjectsOfType<Joint2D>())
            {
                if (joint.isActiveAndEnabled && joint.BeginStep(step))
                {
                    joints.Add(joint);
                }
            }
            for (int i = 0; i < Iterations; i++)
            {
                foreach (var joint in joints)
                {
                    joint.Solve();
                }
            }
            // Twice, so a body under another moved body ends at its own pose.
            for (int i = 0; i < 2; i++)
            {
                foreach (var body in bodies)
                {
                    body.EndStep(step, i == 0);
                }
            }
            UpdateTriggers();
        }

        private static void UpdateTriggers()
        {
            var colliders = new List<Collider2D>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled)
                {
                    colliders.Add(collider);
                }
            }
            var bodies = new Rigidbody2D[colliders.Count];
            var boxes = new Rect[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                boxes[i] = colliders[i].WorldBox();
            }
            var current = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    Rect ra = boxes[i];
                    Rect rb = boxes[j];
                    // Overlap is tested on unrotated world boxes, where a circle is its bounding
                    // square and a capsule its size box, unlike Unity, which tests the real
                    // rotated shapes, so triggers here can fire for corners that do not touch.
                    if (ra.xMin > rb.xMax || rb.xMin > ra.xMax || ra.yMin > rb.yMax || rb.yMin > ra.yMax)
                    {
                        continue;
                    }
                    long key = PairKey(a, b);
                    Collider2D[] pair;
                    if (!_pairs.TryGetValue(key, out pair))
                    {
                        pair = new[] { a, b };
                        Send("OnTriggerEnter2D", a, b);
                        Send("OnTriggerEnter2D", b, a);
                    }
                    current[key] = pair;
                }
            }
            foreach (var pair in _pairs)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    Send("OnTriggerExit2D", pair.Value[0], pair.Value[1]);
                    Send("OnTriggerExit2D", pair.Value[1], pair.Value[0]);
                }
            }
            _pairs = current;
        }

        private static long PairKey(Collider2D a, Collider2D b)
        {
            long x = a.Id;
            long y = b.Id;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        // To the collider's object and to its body's object if that is another one; never to a destroyed receiver.
        private static void Send(string message, Collider2D receiver, Collider2D other)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject target = receiver.gameObject;
            target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != target)
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static float DeltaAngle(float from, float to)
        {
            float d = Mathf.Repeat(to - from, 360f);
            return d > 180f ? d - 360f : d;
        }
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private Vector2 _force;
        private float _rotation;
        private bool _sleeping;
        private bool _hasMovePosition;
        private bool _hasMoveRotation;
        private Vector2 _movePosition;
        private float _moveRotation;
        private Vector2 _startPosition;
        private float _startRotation;

        // Pose during a step.
        internal Vector2 Position;
        internal float Rotation;
        internal bool InStep;

        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 velocity
        {
            get { return _velocity; }
            set
            {
                _velocity = value;
                _sleeping = false;
            }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Degrees, not wrapped to 0..360 (follows the transform from the last value read).</summary>
        public float rotation
        {
            get
            {
                _rotation += Physics2D.DeltaAngle(_rotation, transform.eulerAngles.z);
                return _rotation;
            }
            set
            {
                _rotation = value;
                Vector3 euler = transform.eulerAngles;
                transform.eulerAngles = new Vector3(euler.x, euler.y, value);
            }
        }

        public void MovePosition(Vector2 position)
        {
            _movePosition = position;
            _hasMovePosition = true;
            _sleeping = false;
        }

        public void MoveRotation(float angle)
        {
            _moveRotation = angle;
            _hasMoveRotation = true;
            _sleeping = false;
        }

        public void AddForce(Vector2 force)
        {
            _force += force;
            _sleeping = false;
        }

        public void Sleep()
        {
            _sleeping = true;
        }

        public void WakeUp()
        {
            _sleeping = false;
        }

        internal float InverseMass
        {
            get
            {
                bool frozen = (constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition;
                return bodyType != RigidbodyType2D.Dynamic || frozen || _sleeping || mass <= 0f ? 0f : 1f / mass;
            }
        }

        internal bool CanRotate
        {
            get { return bodyType == RigidbodyType2D.Dynamic && !freezeRotation && !_sleeping; }
        }

        /// <summary>Predicts the pose: gravity and forces change a dynamic body's velocity, the velocity moves it.</summary>
        internal void BeginStep(float dt)
        {
            InStep = true;
            _startPosition = position;
            Position = _startPosition;
            Rotation = rotation;
            _startRotation = Rotation;
            if (bodyType == RigidbodyType2D.Static || _sleeping)
            {
                _force = Vector2.zero;
                return;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += (Physics2D.gravity * gravityScale + _force / Mathf.Max(mass, 0.0001f)) * dt;
                _velocity *= 1f / (1f + dt * drag);
                _velocity = Frozen(_velocity, Vector2.zero);
            }
            _force = Vector2.zero;
            Position = _hasMovePosition ? _movePosition : Position + _velocity * dt;
            if (_hasMoveRotation && !freezeRotation)
            {
                Rotation = _moveRotation;
            }
            _hasMovePosition = false;
            _hasMoveRotation = false;
        }

        /// <summary>Writes the pose; a dynamic body's velocity becomes what it really moved (joints included).</summary>
        internal void EndStep(float dt, bool first)
        {
            InStep = false;
            if (bodyType == RigidbodyType2D.Static || _sleeping)
            {
                return;
            }
            if (first)
            {
                Position = Frozen(Position, _startPosition);
                if (bodyType == RigidbodyType2D.Dynamic)
                {
                    _velocity = Frozen((Position - _startPosition) / dt, Vector2.zero);
                }
            }
            position = Position;
            if (Rotation != _startRotation)
            {
                rotation = Rotation;
            }
        }

        private Vector2 Frozen(Vector2 value, Vector2 frozen)
        {
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                value.x = frozen.x;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                value.y = frozen.y;
            }
            return value;
        }

        /// <summary>World point of a local point of this body during a step.</summary>
        internal Vector2 WorldPoint(Vector2 local)
        {
            Vector3 scale = transform.lossyScale;
            return Position + Rotate(new Vector2(local.x * scale.x, local.y * scale.y), Rotation);
        }

        internal Vector2 LocalPoint(Vector2 world)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 p = Rotate(world - Position, -Rotation);
            return new Vector2(scale.x != 0f ? p.x / scale.x : 0f, scale.y != 0f ? p.y / scale.y : 0f);
        }

        internal static Vector2 Rotate(Vector2 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(r);
            float s = Mathf.Sin(r);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }
    }

    #region Colliders

    public class Collider2D : Behaviour
    {
        private static int _lastId;

        internal readonly int Id = ++_lastId;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        // Box and capsule colliders' size (a circle uses radius).
        public Vector2 size { get; set; } = Vector2.one;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual Vector2 HalfSize(Vector3 scale)
        {
            return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) / 2f;
        }

        /// <summary>World box around the collider, rotation ignored.</summary>
        internal Rect WorldBox()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            Vector2 half = HalfSize(scale);
            return new Rect(center.x - half.x, center.y - half.y, half.x * 2f, half.y * 2f);
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 HalfSize(Vector3 scale)
        {
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Vector2(r, r);
        }
    }

    /// <summary>3D collider; here only a reference the particle trigger keeps.</summary>
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    #endregion

    #region Joints

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class Joint2D : Behaviour
    {
        private Rigidbody2D _connectedBody;
        private int _lastStep = -1;

        internal Rigidbody2D Body;
        internal Rigidbody2D Other;

        public Rigidbody2D connectedBody
        {
            get { return _connectedBody; }
            set
            {
                _connectedBody = value;
                _lastStep = -1;
            }
        }

        /// <summary>Picks the bodies (false: nothing to hold, e.g. the connected body was destroyed or is not
        /// simulated); a joint not held in the last step (new, re-enabled, reconnected) configures itself.</summary>
        internal bool BeginStep(float dt)
        {
            Body = GetComponent<Rigidbody2D>();
            Other = _connectedBody;
            if (Body == null || !Body.InStep || ((object)Other != null && (Other == null || !Other.InStep)))
            {
                return false;
            }
            if (_lastStep != Physics2D.StepCount - 1)
            {
                Configure();
            }
            _lastStep = Physics2D.StepCount;
            Step(dt);
            return true;
        }

        protected virtual void Configure()
        {
        }

        protected virtual void Step(float dt)
        {
        }

        internal virtual void Solve()
        {
        }

        /// <summary>Moves the two bodies by their inverse masses so that point a reaches point b.</summary>
        protected void Pull(Vector2 a, Vector2 b)
        {
            float wa = Body.InverseMass;
            float wb = Other != null ? Other.InverseMass : 0f;
            if (wa + wb <= 0f)
            {
                return;
            }
            Vector2 error = b - a;
            Body.Position += error * (wa / (wa + wb));
            if (Other != null)
            {
                Other.Position -= error * (wb / (wa + wb));
            }
        }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;

        protected override void Configure()
        {
            if (autoConfigureConnectedAnchor)
            {
                Vector2 world = Body.WorldPoint(anchor);
                connectedAnchor = Other != null ? Other.LocalPoint(world) : world;
            }
        }

        protected Vector2 AnchorPoint
        {
            get { return Body.WorldPoint(anchor); }
        }

        protected Vector2 ConnectedPoint
        {
            get { return Other != null ? Other.WorldPoint(connectedAnchor) : connectedAnchor; }
        }
    }

    /// <summary>Keeps the anchors at most (maxDistanceOnly) or exactly distance apart. The distance is never
    /// auto-configured (every caller turns that off).</summary>
    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public bool autoConfigureDistance { get; set; }
        public bool maxDistanceOnly { get; set; }

        internal override void Solve()
        {
            Vector2 a = AnchorPoint;
            Vector2 b = ConnectedPoint;
            Vector2 line = a - b;
            float length = line.magnitude;
            if (length < 0.00001f || (maxDistanceOnly && length <= distance))
            {
                return;
            }
            Pull(a, b + line * (distance / length));
        }
    }

    /// <summary>Pins the anchor to the connected anchor. The joint angle = connected rotation - body rotation - reference
    /// (0 when configured); the motor turns it by motorSpeed deg/s (positive: the body clockwise relative to the
    /// connected one; the connected body turns when the body cannot), within limits when useLimits.</summary>
    public class HingeJoint2D : AnchoredJoint2D
    {
        private float _reference;
        private float _angle;

        public bool useMotor { get; set; }
        public bool useLimits { get; set; }
        public JointMotor2D motor { get; set; }
        public JointAngleLimits2D limits { get; set; }

        private float OtherRotation
        {
            get { return Other != null ? Other.Rotation : 0f; }
        }

        protected override void Configure()
        {
            base.Configure();
            _reference = OtherRotation - Body.Rotation;
            _angle = 0f;
        }

        protected override void Step(float dt)
        {
            float raw = OtherRotation - Body.Rotation - _reference;
            _angle += Physics2D.DeltaAngle(_angle, raw);
            float angle = _angle;
            if (useMotor)
            {
                // The motor reaches motorSpeed at once whatever maxMotorTorque is, unlike Unity,
                // where that torque limits how hard the motor can turn against load.
                angle += motor.motorSpeed * dt;
            }
            if (useLimits)
            {
                angle = Mathf.Clamp(angle, limits.min, limits.max);
            }
            if (Body.CanRotate)
            {
                Body.Rotation -= angle - _angle;
            }
            else if (Other != null && Other.CanRotate)
            {
                Other.Rotation += angle - _angle;
            }
            else
            {
                return;
            }
            _angle = angle;
        }

        internal override void Solve()
        {
            Pull(AnchorPoint, ConnectedPoint);
        }
    }

    #endregion
}
