/*
 * Models a rod as a motorised main hinge joint plus a chain of hinge-jointed flexible parts, and
 * draws the flexible chain as a smoothed line. Initialize has to run before the other calls: it
 * loads the lure prefab into the rope, applies balance values, sets the main joint limits and
 * motors, stores the line colour and rescales the parts. As a plain serializable class, its Update
 * runs only when an owner calls it. Each call matches stiffness to whether the active lure is
 * empty and tints the line. UpdateWeight bends the chain by widening its lower angle limit as the
 * load grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    [System.Serializable]
    public class FishingRod
    {
        /// <summary>
        /// Hard-state motor values for the flexible joints, which FastChangeHardnessState
        /// multiplies by its ratio. The flexible pair is weak enough that the parts hang under
        /// load.
        /// </summary>
        private const float HardMaxMotorTorque = 200f;
        private const float HardMotorSpeed = 50f;
        private const float FlexibleMaxMotorTorque = 1f;
        private const float FlexibleMotorSpeed = 4f;
        /// <summary>
        /// Upper clamp for weight in UpdateWeight, and also the reference length that
        /// InitializeLength divides by.
        /// </summary>
        private const float MaxWeight = 10f;

        [SerializeField]
        private RodSettings _rodSettings = null;
        /// <summary>
        /// Точка положения наконечника удочки
        /// </summary>
        [SerializeField]
        private Transform _tip = null;
        /// <summary>
        /// Леска (цепочка с физикой)
        /// </summary>
        [SerializeField]
        private Rope _rope = null;
        [SerializeField]
        private Rigidbody2D _rigidbody2D = null;
        /// <summary>
        /// Управляемый сустав с мотором (для перемещения )
        /// </summary>
        [SerializeField]
        private HingeJoint2D _joint = null;
        [SerializeField]
        private GameObject _reel = null;
        [SerializeField]
        private LineRenderer _lineRenderer = null;
        [SerializeField]
        private Transform[] _flexibleParts = null;
        /// <summary>
        /// Joints of the flexible parts, filled on first use by InitializeFlexibleJoints; index i
        /// matches _flexibleParts[i].
        /// </summary>
        private HingeJoint2D[] _jointsArray = null;
        /// <summary>
        /// Copy of the main joint's motor. JointMotor2D is a struct, so SetMotorSpeed edits this
        /// copy and writes it back to the joint.
        /// </summary>
        private JointMotor2D _motor;
        /// <summary>
        /// Line colour taken once in Initialize. Update always tints from this value, so tints do
        /// not build up frame after frame.
        /// </summary>
        private Color _defaultColor;
        private LureBehaviourBase _activeLure;
        private FishingRodSettings _balanceSettings;
        private string _id;

        const int DefaultLength = 10;
        /// <summary>
        /// Starts true, so Initialize makes the chain stiff until the lure reports it holds
        /// something.
        /// </summary>
        private bool _isHardState = true;
        #region Properties
        /// <summary>
        /// Defaults used when GameBalance has no entry for the rod id; otherwise Initialize
        /// overwrites them.
        /// </summary>
        private float _reelingTime = 1f;
        private float _reelingSpeed = 5f;
        private float _rigidity = 10f;

        /// <summary>
        /// Found by a scene search on first access and then cached. While no lure exists, the
        /// search repeats on each access.
        /// </summary>
        public LureBehaviourBase ActiveLure {
            get {
                if (_activeLure == null) {
                    _activeLure = UnityEngine.Object.FindObjectOfType<LureBehaviourBase>();
                }
                return _activeLure;
            }
        }

        public RodSettings RodSettings {
            get {
                return _rodSettings;
            }
        }

        ///<summary>Якорь стальной части удочки</summary>
        public Rigidbody2D Body {
            get {
                return _rigidbody2D;
            }
            set {
                _rigidbody2D = value;
            }
        }

        public GameObject Reel {
            get {
                return _reel;
            }
        }

        ///<summary>Переднй край стальной части удочки (для установки лески)</summary>
        public Transform Tip {
            get {
                return _tip;
            }
        }

        /// <summary>
        /// Леска (цепочка с физикой)
        /// </summary>
        public Rope Rope {
            get {
                return _rope;
            }
        }

        public bool IsHardState {
            get {
                return _isHardState;
            }
        }

        public HingeJoint2D Hand {
            get {
                return _joint;
            }
            set {
                _joint = value;
            }
        }

        public bool IsReady { get; set; }

        public float ReelingTime {
            get {
                return _reelingTime;
            }
        }

        public float ReelingSpeed {
            get {
                return _reelingSpeed;
            }
        }

        public float Rigidity {
            get {
                return _rigidity;
            }
        }

        public Transform[] FlexibleParts {
            get {
                return _flexibleParts;
            }
        }
        #endregion


        /// <summary>
        /// Order matters here. The rope and balance values come first, and the main joint motor is
        /// copied before SetMotorSpeed can use it. The line colour is read before Update starts
        /// tinting it.
        /// </summary>
        public void Initialize (string id,string lureId)
        {
            _id = id;
            GameObject lureObject = Main.Instance.Data.Loader.GetLureObjectById (lureId);
            if (lureObject!=null) {
                _rope.SetLurePrefab (lureObject);
            }
            // A null result keeps the field defaults and makes the chain length fall back to
            // DefaultLength.
            _balanceSettings = GameBalance.Instance.GetRod (_id);
            if (_balanceSettings != null) {
                _rope.MaxLength = _balanceSettings.ropeLength;				
                _reelingTime = _balanceSettings.reelingTime;
                _reelingSpeed = _balanceSettings.reelingSpeed;
                _rigidity = _balanceSettings.rigidty;
            }
            InitializeMainJoint ();
            ChangeHardnessState (_isHardState);
            _defaultColor = _lineRenderer.startColor;
            Draw ();
            // With zero weight the lower limit works out to -1 degree, giving every flexible joint
            // after the first a range of -1 to 0.
            UpdateWeight (0f);
            InitializeLength (_balanceSettings != null ? _balanceSettings.length : DefaultLength);
        }

        /// <summary>
        /// Moves every part after the first toward part 0 by the factor length / MaxWeight: length
        /// 10 leaves offsets unchanged, and length 5 halves them. It reads the current local
        /// positions, so each call compounds on the last.
        /// </summary>
        private void InitializeLength (int length)
        {
            float lengthTo1 = MaxWeight/ length;
            for (int i = 1; i < _flexibleParts.Length; i++) {
                Vector3 offset = _flexibleParts [i].localPosition - _flexibleParts [0].localPosition;
                offset /= lengthTo1;
                _flexibleParts [i].localPosition = _flexibleParts [0].localPosition + offset;
            }
        }

        /// <summary>
        /// Перемещается за рукой/привязан к ней
        /// </summary>
        /// <param name="hand">Hand.</param>
        public void ConnectToHand (Rigidbody2D hand)
        {
            // Needs a HingeJoint2D on the first flexible part; the chain then follows the given
            // body.
            _flexibleParts[0].GetComponent<HingeJoint2D>().connectedBody= hand;
        }

        public void Update ()
        {
            // Does nothing while Main reports that the game is not running.
            if (Main.Instance != null && !Main.Instance.IsGame) {
                return;
            }
            UpdateState ();

            Color color = _defaultColor;
            Color effectColor = Main.Instance.Data.Effects.CurrentColor;
            // Component-wise product of the stored colour and the effect colour; for example, (1,
            // 0.5, 0.5) times (0.5, 1, 1) gives (0.5, 0.5, 0.5). The three-argument constructor
            // sets alpha to 1.
            Color newColor = new Color (color.r * effectColor.r, color.g * effectColor.g, color.b * effectColor.b);
            _lineRenderer.startColor = newColor;
            _lineRenderer.endColor = newColor;
        }

        /// <summary>
        /// Maps the carried weight to the lowest angle each flexible joint may bend to. With
        /// rigidity 10, weight 3 gives -(10*3)/1.5 = -20, times 10/10 = -20 degrees, and weight 10
        /// gives about -66.7. With rigidity 5 and weight 10, the -133 result is clamped to -100.
        /// Weight 0 or below ends at -1.
        /// </summary>
        public void UpdateWeight (float weight)
        {
            float limitWeight = Mathf.Clamp (weight, 0f, MaxWeight);
            float compTorque = -(MaxWeight * limitWeight)/ 1.5f;
            float lowerAngle = Mathf.Clamp (compTorque * MaxWeight / Rigidity, -100f, -1f);
            // Part 1 stands for the whole chain, so at least two flexible parts are needed. Limits
            // are rewritten only when the angle changed, and part 0 keeps its own limits.
            if (lowerAngle != _flexibleParts [1].GetComponent<HingeJoint2D>().limits.min) {
                for (int i = 1; i < _flexibleParts.Length; i++) {
					_flexibleParts[i].GetComponent<HingeJoint2D>().limits = new JointAngleLimits2D()
                    {
						min = lowerAngle,
						max = 0f
					};					
                }
            }
        }

        /// <summary>
        /// An empty lure keeps the rod hard and a lure holding something makes it flexible. Motors
        /// are reassigned only on a change.
        /// </summary>
        private void UpdateState ()
        {
            if (ActiveLure.IsEmpty != _isHardState) {
                _isHardState = ActiveLure.IsEmpty;
                ChangeHardnessState (_isHardState);
            }
        }

        /// <summary>
        /// Main joint limits come from RodSettings, with MaxAngle as the upper limit and MinAngle
        /// as the lower one.
        /// </summary>
        private void InitializeMainJoint ()
        {
            _motor = _joint.motor;
            _joint.limits = new JointAngleLimits2D {
				max = _rodSettings.MaxAngle,
				min = _rodSettings.MinAngle
			};
        }

        /// <summary>
        /// Only the upper limit is replaced; the lower one is reset to MinAngle from the settings.
        /// </summary>
        public void UpdateMaxAngle (float angle)
        {
            if (angle != _joint.limits.max) {
                _joint.limits = new JointAngleLimits2D {
                    max = angle,
                    min = _rodSettings.MinAngle
                };
            }
        }

        /// <summary>
        /// Stiffens the chain with motor values scaled by speedRatio; for example, 0.5 gives speed
        /// 25 and torque 100. Because the flag is set to true, the next Update switches back to
        /// flexible motors if the lure is not empty.
        /// </summary>
        public void FastChangeHardnessState(float speedRatio)
        {
            if (_jointsArray == null) {
                InitializeFlexibleJoints ();
            }
            foreach (var joint in _jointsArray) {
                joint.motor = new JointMotor2D {
                    motorSpeed = HardMotorSpeed * speedRatio,
                    maxMotorTorque = HardMaxMotorTorque * speedRatio
                };
            }
            _isHardState = true;
        }

        public void ChangeHardnessState (bool isHard)
        {
            if (_jointsArray == null) {
                InitializeFlexibleJoints ();
            }
            foreach (var joint in _jointsArray) {
                joint.motor = new JointMotor2D {
                    motorSpeed = isHard ? HardMotorSpeed : FlexibleMotorSpeed,
                    maxMotorTorque = isHard ? HardMaxMotorTorque : FlexibleMaxMotorTorque
                };
            }
            _isHardState = isHard;
        }

        /// <summary>
        /// Entries stay null for parts without a HingeJoint2D.
        /// </summary>
        private void InitializeFlexibleJoints ()
        {
            _jointsArray = new HingeJoint2D[_flexibleParts.Length];
            for (int i = 0; i < _flexibleParts.Length; i++) {
                _jointsArray [i] = _flexibleParts [i].GetComponent<HingeJoint2D> ();
            }
        }

        public void SetMotorSpeed (float speed)
        {
            _motor.motorSpeed = speed;
            _joint.motor = _motor;
        }

        public float GetMotorSpeed ()
        {
            return _motor.motorSpeed;
        }

        /// <summary>
        /// Angle of the body-to-tip direction, measured clockwise from +x. Atan2 gives (-180, 180],
        /// negatives are shifted into [0, 360), and the result is then subtracted from 360. Tip
        /// straight up turns 90 into 270, tip straight down turns -90 into 270 and then 90, and tip
        /// to the right gives 360, not 0.
        /// </summary>
        public float Angle ()
        {
            Vector2 difference = (_tip.position - _rigidbody2D.transform.position).normalized;
            float result = Mathf.Atan2 (difference.y, difference.x) * Mathf.Rad2Deg;
            if (result < 0) {
                result = 360f + result;
            }
            result = 360f - result;
            return result;
        }

        /// <summary>
        /// Rope length is its Length times the segment length, and the rope counts as stretched
        /// when less than 0.4 units of it is slack. For example, 20 * 0.25 = 5 with the lure 4.7
        /// away leaves 0.3, so the result is true. A distance beyond the length also gives true.
        /// </summary>
        public bool IsStretchedRope ()
        {
			float ropeLength = _rope.Length * _rope.Settings.SegmentLength;
            float difBetweenRopeAndLure = Vector2.Distance(Tip.position, ActiveLure.Position);
            return ropeLength - difBetweenRopeAndLure < 0.4f;
        }

        /// <summary>
        /// With smoothness 4, a chain of n parts becomes 4n line points; for example, 5 parts give
        /// 20 points.
        /// </summary>
        public void Draw ()
        {
            Vector2[] arrayPositionPoints = GetFlexiblePositions ();
            List<Vector2> smoothedPoints = Smooth (arrayPositionPoints, 4f).ToList ();
            _lineRenderer.positionCount = smoothedPoints.Count;
            for (int ctr = 0; ctr < smoothedPoints.Count; ctr++) {
                _lineRenderer.SetPosition (ctr, smoothedPoints [ctr]);
            }
        }

        private Vector2[] GetFlexiblePositions ()
        {
            Vector2[] result = new Vector2[_flexibleParts.Length];
            for (int i = 0; i < _flexibleParts.Length; i++) {
                result [i] = _flexibleParts [i].position;
            }
            return result;
        }

        /// <summary>
        /// Samples the Bezier curve that uses every input point as a control point, by repeated
        /// linear interpolation (de Casteljau). The curve starts and ends at the first and last
        /// points but passes only near the ones between. Smoothness 0 returns the input unchanged,
        /// and values between 0 and 1 count as 1.
        /// </summary>
        private Vector2[] Smooth (Vector2[] arrayPoints, float smoothness)
        {
            if (smoothness == 0.0f) {
                return arrayPoints;
            }
            int ctrPoints = 0;
            int finalPoints = 0;

            if (smoothness < 1) {
                smoothness = 1;
            }

            ctrPoints = arrayPoints.Length;
            // The sample count is finalPoints + 1, which equals the number of points times the
            // rounded smoothness; t runs evenly from 0 to 1 across the samples.
            finalPoints = (ctrPoints * Mathf.RoundToInt (smoothness)) - 1;
            List<Vector2> allPoints = new List<Vector2> (finalPoints);
            List<Vector2> pointsList;
            float t = 0;

            for (int call = 0; call < finalPoints + 1; call++) {

                t = Mathf.InverseLerp (0, finalPoints, call);

                // A fresh copy is made per sample, since the reduction below overwrites the list
                // in place.
                pointsList = new List<Vector2> (arrayPoints);

                // Each pass blends neighbours at t and leaves one point fewer in use. After the
                // last pass, pointsList[0] is the curve point at t.
                for (int ctr = ctrPoints - 1; ctr > 0; ctr--) {
                    for (int j = 0; j < ctr; j++) {
                        pointsList [j] = (1 - t) * pointsList [j] + t * pointsList [j + 1];
                    }
                }

                allPoints.Add (pointsList [0]);
            }

            return allPoints.ToArray ();
        }
    }
}
