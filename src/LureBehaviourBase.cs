/*
 * Base behaviour for the lure on the line: Awake adds a water detector and loads size, mass and
 * buoyancy from GameBalance by _id. IsEmpty records whether a fish is held, and setting it through
 * the property runs UpdateState. UpdateState resets the hold timer, sets gravity and reports the
 * load to the active rod's UpdateWeight. SetFish attaches a fish and applies, then clears, the
 * bait bonuses. Update counts the hold time and calls DiscardFish once it passes _timeToDiscard,
 * and subclasses extend the lure through the virtual hooks.
 */
using System.Collections;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    public abstract class LureBehaviourBase : MonoBehaviour
    {
        [SerializeField]
        private string _id = "id_0001";
        private Rigidbody2D _rigidbody2D;
        [SerializeField]
        private float _timeToDiscard = 60f;
        private Transform _jointTransform;
        private FishBehaviourBase _jointFish;
        /// <summary>
        /// Hold time in seconds, reset when the lure becomes empty and in OnDiscardFish.
        /// </summary>
        private float _time;
        /// <summary>
        /// Replaced in Initialize by the balance entry for _id.
        /// </summary>
        private LureSettings _settings = new LureSettings ();
        private float _defaultMass;
        private WaterDetector _waterDetector;
        private bool _isLarveBonus;
        private bool _isToxicLarveBonus;
        private FishingRod _activeFishingRod;
        private readonly string HookLayerName = "hook";
        private Vector3 _prevPos;
        private float _t;
        private bool _isEmpty = true;

        public Vector2 Position {
            get {
                return transform.position;
            }
        }

        public Rigidbody2D Rigidbody {
            get {
                return _rigidbody2D;
            }
        }

        /// <summary>
        /// Falls back to the lure's own position when no fish joint is set.
        /// </summary>
        public Vector2 JointPosition {
            get {
                if (_jointTransform == null) {
                    return transform.position;
                }
                return _jointTransform.position;
            }
        }

        public FishBehaviourBase Fish {
            get {
                return _jointFish;
            }
            private set {
                _jointFish = value;
            }
        }

        /// <summary>
        /// The setter runs UpdateState, while SetBusy changes the flag without it.
        /// </summary>
        public bool IsEmpty {
            get {
                return _isEmpty;
            }
            set {
                _isEmpty = value;
                UpdateState ();
            }
        }

        public virtual bool InWater {
            get {
                return _waterDetector.InWater;
            }
        }

        public virtual bool IsReady {
            get;
            protected set;
        }

        public float SinkDownSpeed {
            get {
                return _settings.sinkDownSpeed;
            }
        }

        /// <summary>
        /// Turns the clamped buoyancy into a gravity scale: 0.3 gives 0.7, 1.5 clamps to 1 and
        /// gives 0, and -0.2 clamps to 0 and gives 1. OnUpdateState uses it while the lure is
        /// empty.
        /// </summary>
        protected float Buoyancy {
            get {
                return (1f - Mathf.Clamp (_settings.buoyancy, 0f, 1f));
            }
        }

        protected WaterDetector WaterDetectorComponent {
            get {
                return _waterDetector;
            }
        }

        protected float DefaultMass {
            get {
                return _defaultMass;
            }
        }

        public bool IsLarveBonus {
            get {
                return _isLarveBonus;
            }
        }

        public bool IsBonus {
            get {
                return _isLarveBonus || _isToxicLarveBonus;
            }
        }

        /// <summary>
        /// Taken from Main on first use and cached.
        /// </summary>
        FishingRod ActiveFishingRod {
            get {
                if (_activeFishingRod == null) {
                    _activeFishingRod = Main.Instance.ActiveFishingRod;
                }
                return _activeFishingRod;
            }
        }
        #region Bonus

        public virtual void SetLarveBonus ()
        {
            _isLarveBonus = true;
        }

        public virtual void SetToxicLarveBonus ()
        {
            _isToxicLarveBonus = true;
        }

        public virtual void DisableBonuses ()
        {
            _isLarveBonus = false;
            _isToxicLarveBonus = false;
        }
        #endregion
        /// <summary>
        /// Unlike the IsEmpty setter, this leaves gravity, the timer and the rod weight untouched.
        /// </summary>
        public void SetBusy ()
        {
            _isEmpty = false;
        }

        void Awake ()
        {
            // Added before Initialize, so InWater has a detector from the start.
            _waterDetector = gameObject.AddComponent<WaterDetector> ();
            Initialize ();
        }

        void Update ()
        {

            if (Main.Instance != null && !Main.Instance.IsGame) {
                return;
            }
            if (!IsEmpty) {
                // The timer runs only while something is held. Once past the limit, DiscardFish is
                // tried every frame until it succeeds or the lure empties.
                _time += Time.deltaTime;
                if (_time > _timeToDiscard) {
                    DiscardFish ();
                }
            }
            if (_rigidbody2D != null) {
                // Holding the left mouse button makes the lure light (mass 0.1), and releasing it
                // restores the mass set in Initialize.
                _rigidbody2D.mass = Input.GetMouseButton (0) ? 0.1f : _defaultMass;
            }
        }

        /// <summary>
        /// Mass and collider size are applied only when both a Rigidbody2D and a balance entry
        /// exist; otherwise _defaultMass stays 0. The capsule is radius wide and radius + 0.1 high,
        /// so radius 0.3 gives 0.3 by 0.4.
        /// </summary>
        protected virtual void Initialize ()
        {
            _settings = GameBalance.Instance.GetLure (_id);
            gameObject.layer = LayerMask.NameToLayer (HookLayerName);
            gameObject.name = "Lure";
            _rigidbody2D = GetComponent<Rigidbody2D> ();
            if (_rigidbody2D != null && _settings != null) {
                _rigidbody2D.mass = _settings.weight;				
                GetComponent<CapsuleCollider2D>().size = new Vector2 (_settings.radius, _settings.radius+0.1f);
                _defaultMass = _rigidbody2D.mass;
            }
        }

        /// <summary>
        /// A null fish detaches: the lure stops and loses gravity. A fish sets the rod load to its
        /// weight and uses its child named joint as the attach point. This does not change IsEmpty,
        /// and bonuses are cleared at the end, so a bonus affects only the next call.
        /// </summary>
        public void SetFish (FishBehaviourBase fishBehaviour)
        {
            // The toxic bonus marks a SimpleFishBehaviour with a dead eye, and any non-null fish
            // also gets SetToxicBonus below.
            if (fishBehaviour as SimpleFishBehaviour != null && _isToxicLarveBonus) {
                (fishBehaviour as SimpleFishBehaviour).SetDieEye ();
            }
            _jointFish = fishBehaviour;
            AudioManager.Instance.PlayFishEatsLure ();
            if (fishBehaviour != null) {
                ActiveFishingRod.UpdateWeight (fishBehaviour.Data.Weight);				
                _jointTransform = _jointFish.transform.Find ("joint");
            }else{
                _jointTransform = null;
                Rigidbody.gravityScale = 0f;
                Rigidbody.velocity = Vector2.zero;
            }
            if (_isToxicLarveBonus && fishBehaviour != null) {	
                fishBehaviour.SetToxicBonus ();
            }
            DisableBonuses ();
        }

        IEnumerator DelaySetReady (float time)
        {
            yield return new WaitForSeconds (time);
            IsReady = true;
        }
        #region Discard

        /// <summary>
        /// Acts only on a living fish whose y is below the location's WaterTop; otherwise nothing
        /// changes.
        /// </summary>
        public void DiscardFish ()
        {
            if (Fish != null && !Fish.IsDie) {
                if (Fish.transform.position.y < Main.Instance.ActiveLocation.WaterTop) {
                    OnDiscardFish ();
                }
            }
        }

        protected virtual void OnDiscardFish ()
        {
            // The IsEmpty setter calls UpdateState, which resets the timer and gravity and, with
            // the fish gone, gives the rod the empty weight.
            _time = 0f;
            Fish.SetFree ();
            Fish = null;
            IsEmpty = true;
            _jointTransform = null;
            // Blocks IsReady for two seconds until the coroutine sets it back.
            IsReady = false;
            ActiveFishingRod.Rope.Renderer.SetDefaultColor ();
            StartCoroutine (DelaySetReady (2f));
            AudioManager.Instance.PlayFishEscape ();
        }
        #endregion

        /// <summary>
        /// Resets the timer when the lure is empty, then passes the state to the overridable hook.
        /// </summary>
        public void UpdateState ()
        {
            if (_isEmpty) {
                _time = 0f;
            }
            OnUpdateState (_isEmpty);
        }

        /// <summary>
        /// An empty lure uses Buoyancy as its gravity scale and a full one uses zero. Without a
        /// fish the rod gets weight 0.1, which UpdateWeight turns into the same -1 degree limit as
        /// no weight.
        /// </summary>
        protected virtual void OnUpdateState (bool isEmpty)
        {
            Rigidbody.gravityScale = isEmpty ? Buoyancy : 0f;
            float weight = 0.1f;
            if (Fish != null) {
                weight = Fish.Data.Weight;
            }
            ActiveFishingRod.UpdateWeight (weight);
        }

        public void Drag (bool isDrag)
        {			
            if (isDrag) {
				OnDrag();
            } else {
				OnStopDrag();
            }
        }
		protected virtual void OnDrag(){			
		}
		protected virtual void OnStopDrag(){			
		}
        public virtual void PlayWaterSplash ()
        {
        }
    }
}
