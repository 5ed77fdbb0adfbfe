/*
 * Runs one fish: Awake wires physics, water detection, the bubble and glow coroutines, and a
 * controller built by the subclass, and the controller's state logic then advances each time
 * UpdateLogic is called. Connect hooks the fish to the active lure only when that lure is empty,
 * and SetFree undoes the hook. A DieTrigger hit marks the fish dead, and the next UpdateLogic
 * schedules Catched. Catched's coroutine pulls the fish to the character's hand, releases lure and
 * rod, and throws the body along a curve to a pile position. The flags _isOnHook, _isDie and
 * _isCatched are shared by all these paths and gate bubbles, splashes and logic.
 */
using System;
using System.Collections;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
	public abstract class FishBehaviourBase : MonoBehaviour 
	{
		/// <summary>
		/// Awake seeds _timer with this value, SetFree resets _timer to 0 and UpdateLogic grows it;
		/// it is also the duration passed to CurveTest in MoveToDiePosition.
		/// </summary>
		private const float TimeToReconnect = 10.0f;
		/// <summary>
		/// Bounds in seconds for the random pause between ambient bubble bursts in RunBubbles.
		/// </summary>
		private const float MinTimeToBubbleRegenerate = 7.0f;
		private const float MaxTimeToBubbleRegenerate = 30.0f;
		/// <summary>
		/// OnTriggerEnter2D compares colliders against this layer to detect hitting the background.
		/// </summary>
		private readonly string GroundLayerName = "bg";

        [SerializeField]
		private ParticleSystem _particleSystem;

        [SerializeField]
		private ParticleSystem _waterSplash;

        [SerializeField]
        private FishAnimator _fishAnimator;

        [SerializeField]
        private FishSkinMesh _skin;

        [SerializeField]
        private FishEye[] _eyes;

		[SerializeField] 
		private TextMesh _titleLabel;

		[SerializeField]
		private Transform _glow;

		private Transform _mouthTransform;
		private WaterDetector _waterDetector;
		private FishRenderer _fishRenderer;
		private FishController _controller;
		private Rigidbody2D _rigidbody;
        private HingeJoint2D _joint;
		private float _timer;

		/// <summary>
		/// Set once by a DieTrigger hit and never cleared in this class; it ends the bubble and
		/// glow loops.
		/// </summary>
		private bool _isDie = false;
		private bool _isOnMainScreen = false;
		/// <summary>
		/// Debounce flag, so the background-hit event fires at most once per 0.5 s.
		/// </summary>
		private bool _isCallHitBg = false;
		/// <summary>
		/// Set by Catched; from then on UpdateLogic does nothing and returns false.
		/// </summary>
		private bool _isCatched = false;
		/// <summary>
		/// True from the hook step in DelayedConnect until SetFree; it enables splashes and
		/// suppresses ambient bubbles.
		/// </summary>
		private bool _isOnHook = false;
        /// <summary>
        /// Mass from the first non-zero SetPrefabWeight call; 0 means unset. It is re-applied
        /// whenever the fish enters the main-screen trigger.
        /// </summary>
        private float _defaultMass;

		private LureBehaviourBase _activeLure = null;
		private FishingRod _activeFishingRod = null;

        private FishData _data = new FishData();
        private EventHandler<bool> _onHitBgEventHandler = new EventHandler<bool>();
        private EventHandler<FishBehaviourBase> _onStartCatchEventHandler = new EventHandler<FishBehaviourBase>();

        public EventHandler<bool> OnHitBgEventHandler
        {
	        get { return _onHitBgEventHandler; }
        }

		public EventHandler<FishBehaviourBase> OnStartCatchEventHandler
		{
			get { return _onStartCatchEventHandler; }
		}

        public FishData Data
        {
	        get { return _data; }
	        set { _data = value; }
        }

		public Rigidbody2D Rigidbody
		{
			get { return _rigidbody; }
		}

        public HingeJoint2D Joint
        {
	        get { return _joint; }
        }

		public FishController Controller
		{
			get { return _controller; }
			protected set { _controller = value; }
		}

		public bool IsDie
		{
			get { return _isDie; }
			private set { _isDie = value; }
		}

		public bool IsNear
		{
			get { return _isOnMainScreen; }
		}
        
        public Animator Animator
        {
	        get { return _fishAnimator.Animator; }
        }

		public Vector2 MouthPosition
		{
			get { return _mouthTransform.position; }
		}

		public FishRenderer Renderer
		{
			get { return _fishRenderer; }
		}

		public bool IsOnHook
		{
			get { return _isOnHook; }
		}

		public FishSkinMesh Skin
		{
			get { return _skin; }
		}

        public FishEye[] Eyes
        {
	        get { return _eyes; }
        }

		public bool IsRightDirection
		{
			get { return _fishAnimator.IsRightDirection; }
		}

		/// <summary>
		/// Resolved from Main on first non-null read and then cached for the fish's lifetime.
		/// </summary>
		private LureBehaviourBase ActiveLure
		{
			get
			{
				if (_activeLure == null)
					_activeLure = Main.Instance.ActiveLure;
				return _activeLure;
			}
		}

		private FishingRod ActiveFishingRod
		{
			get { return _activeFishingRod ?? (_activeFishingRod = Main.Instance.ActiveFishingRod); }
		}

		/// <summary>
		/// UpdateGlow reads _data.Settings.id after 0.5 s, so Data must be assigned within that
		/// time or SetGlow fails.
		/// </summary>
		private void Awake()
		{
			_waterDetector = gameObject.AddComponent<WaterDetector>();
			_waterDetector.OnEnterEventHandler.AddListener(Splash);
			_waterDetector.OnExitEventHandler.AddListener(Splash);
			_fishRenderer = GetComponent<FishRenderer>();
			InitializeController();
			_rigidbody = GetComponent<Rigidbody2D>();
            _joint = GetComponent<HingeJoint2D>();
			_timer = TimeToReconnect;
			_mouthTransform = transform.Find("joint");
			StartCoroutine(RunBubbles());
			// The label starts hidden; Start fills in its text and OnUpdateGameState shows it only
			// when gizmos are enabled.
			_titleLabel.text = string.Empty;
			_titleLabel.gameObject.SetActive(false);
			_glow.gameObject.SetActive(false);
			StartCoroutine(UpdateGlow());
		}

		public void SetToxicBonus()
		{
			StartCoroutine(DisableFight());
		}

		/// <summary>
		/// Waits 0.2 s, then disables fighting only if the current state is a FightFishState;
		/// otherwise it does nothing.
		/// </summary>
		IEnumerator DisableFight()
		{
			yield return new WaitForSeconds(0.2f);
			if (_controller.StateManager.State is FightFishState)
				(_controller.StateManager.State as FightFishState).DisableFight();
		}

		IEnumerator UpdateGlow()
		{
			yield return new WaitForSeconds(0.5f);
			SetGlow();
			// Refreshes the glow every 3 s until death, then hides it for good.
			while (!IsDie)
			{
				yield return new WaitForSeconds(3f);
				SetGlow();
			}
			_glow.gameObject.SetActive(false);
		}

		void SetGlow()
		{
			// The glow shows while this fish's id is not yet recorded as caught in the save.
			bool isActive = !Main.Instance.Save.GameData.IsCatchedFish(_data.Settings.id);
			_glow.gameObject.SetActive(isActive);
		}
        
        /// <summary>
        /// The first non-zero weight is remembered as _defaultMass. If the first call passes 0,
        /// _defaultMass stays 0 and the next call's weight is recorded instead.
        /// </summary>
        public void SetPrefabWeight(float weight)
        {
	        if (_rigidbody != null)
	        {
		        _rigidbody.mass = weight;
		        if (_defaultMass == 0.0f)
		        {
			        _defaultMass = _rigidbody.mass;
		        }
	        }
        }

		private void Start()
		{
			Main.Instance.Data.GameGui.OnUpdateStateEventHandler.AddListener(OnUpdateGameState);
			gameObject.name = string.Format("{0} (w:{1:f2})", Data.Type, Data.Weight);
			// Counter-scales the label so it keeps a world size of 2: a fish scaled 0.5 gets a
			// label scale of 4.
			_titleLabel.transform.localScale = new Vector3(2 / transform.localScale.x, 2 / transform.localScale.y, 1f);
			// Removes "id_0" from the id and parses the rest, so "id_012" becomes "12". Any other
			// non-numeric remainder makes int.Parse throw FormatException.
			_titleLabel.text = int.Parse(_data.Settings.id.Replace("id_0",string.Empty)).ToString();
		}

		private void OnUpdateGameState(GameState.State state)
		{
			if (state == GameState.State.Game && _titleLabel != null )
			{
				_titleLabel.gameObject.SetActive(Main.Instance.Save.SettingsData.IsShowGizmo);
			}
		}

		private void Splash()
		{
			if (_isOnHook)
			{
				_waterSplash.Play();
				if (AudioManager.Instance != null)
					AudioManager.Instance.PlayWaterSplash();

			}
		}

		IEnumerator RunBubbles()
		{
			while(!_isDie)
			{
				// A float range, so each pause falls anywhere from 7 to 30 seconds.
				float waitTime = UnityEngine.Random.Range(MinTimeToBubbleRegenerate, MaxTimeToBubbleRegenerate);
				yield return new WaitForSeconds(waitTime);

				if (!_isOnHook)
				{
					_particleSystem.GetComponent<ColorParticleObject>().UpdateColor();
					// Points trigger slot 0 at the current location's water collider before each
					// burst.
					_particleSystem.trigger.SetCollider(0, Main.Instance.ActiveLocation.WaterCollider);
					_particleSystem.Play(); 
				}
			}

			if (_isDie)
				_particleSystem.Clear();
		}

		public void RunTailBubbles()
		{
			if (!_isDie)
			{
				_particleSystem.GetComponent<ColorParticleObject>().UpdateColor();
				_particleSystem.Play();
			}
		}

		public void UpdateAngryState(bool isAngry)
		{
			if (!isAngry)
			{
				ActiveFishingRod.Rope.Renderer.SetDefaultColor();
			}
		}

        public void ClearBgHit()
        {
	        _onHitBgEventHandler.Clear();
        }

		/// <summary>
		/// Detaches the fish from the lure. It gets zero gravity with a small downward push, an
		/// upright unflipped pose and a cleared joint, then returns to simple movement on the
		/// default sorting layer with _timer reset to 0.
		/// </summary>
		public void SetFree()
		{
			Rigidbody.gravityScale = 0.0f;
            Rigidbody.AddForce(new Vector2(0.0f, -4.0f));
			transform.eulerAngles = Vector3.zero;
			_rigidbody.freezeRotation = true;
			// Forcing a positive X scale undoes any horizontal flip.
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            _joint.enabled = false;
            _joint.connectedBody = null;
			_controller.SetState(new FishSimpleMoveState(this));
			_timer = 0;
			_fishRenderer.SetSortingLayer("Default");
			UpdateAngryState(false);
			_fishAnimator.FightStop();
			_isOnHook = false;
			UpdateAngryState(false);
		}

		private void OnTriggerExit2D(Collider2D collision)
		{
			if (collision.GetComponent<MainScreenTrigger>())
			{
				_isOnMainScreen = false;
			}
		}

		private void OnTriggerEnter2D(Collider2D collision)
		{
			// Passing through the object named "Air" while hooked plays the lure's splash.
			if (collision.gameObject.name == "Air" && _isOnHook)
			{
				ActiveLure.PlayWaterSplash();
			}

			// A DieTrigger kills the fish only once: it switches to SlackState and stops bubbles,
			// and the catch itself starts on the next UpdateLogic.
			if (collision.GetComponent<DieTrigger>() && !_isDie)
			{
				_controller.SetState(new SlackState(this));
				_isDie = true;
				_particleSystem.Stop();
			}

			if (collision.GetComponent<MainScreenTrigger>())
			{
				_isOnMainScreen = true;
				// Restores the remembered mass on screen entry, but only if one was recorded.
				if (_defaultMass >= 0.0001f)
				{
					SetPrefabWeight(_defaultMass);
				}
			}

            if (collision.gameObject.layer == LayerMask.NameToLayer(GroundLayerName))
	        {
                // True when the ground collider's origin lies to the left of the fish.
                bool nextIsRightDirection = collision.transform.position.x < transform.position.x;
		        if (!_isCallHitBg)
		        {
			        _isCallHitBg = true;
			        // The flag clears after 0.5 s; background hits before then are ignored.
			        StartCoroutine(DelayedAction(0.5f, delegate {
				        _isCallHitBg = false;
			        }));
                    _onHitBgEventHandler.Invoke(nextIsRightDirection);
		        }
	        }
		}

		/// <summary>
		/// Returns false once caught or dead, and true otherwise, so a caller can tell whether the
		/// fish is still active.
		/// </summary>
		public bool UpdateLogic()
		{
			if (_isCatched)
				return false;

			var titleScale = _titleLabel.transform.localScale;
			// Gives the label the same X sign as the fish. A flipped parent and a flipped label
			// then cancel out, so the text reads normally.
			_titleLabel.transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) < 0 ? -Mathf.Abs(titleScale.x) : Mathf.Abs(titleScale.x),
				titleScale.y, titleScale.z);

			_timer += Time.deltaTime;
			if (_controller != null)
				_controller.Update();

			if (_isDie)
			{
				ActiveFishingRod.ChangeHardnessState(true);
				// Catched runs after 0.1 s. UpdateLogic calls made before then start extra delays,
				// but Catched ignores them through its _isCatched check.
				StartCoroutine(DelayedAction(0.1f, Catched));
				return false;
			}

			return true;
		}

		public void Connect()
		{
			StartCoroutine(DelayedConnect());
		}

		public void MouthOpen()
		{
			_fishAnimator.MouthOpen();
		}

		public void MouthClose()
		{
			_fishAnimator.MouthClose();
		}

		private IEnumerator DelayedAction(float time, Action action)
		{
			yield return new WaitForSeconds(time);
			if (action != null)
				action();
		}

		/// <summary>
		/// Rotation is unfrozen even when the lure is busy; the rest runs only for an empty lure.
		/// </summary>
		private IEnumerator DelayedConnect()
		{
			_rigidbody.freezeRotation = false;
			if (ActiveLure.IsEmpty)
			{
				ActiveLure.SetBusy();
				ActiveLure.UpdateState();

				// Low gravity while hanging from the lure; the body is made Dynamic only 0.1 s
				// after the joint connects.
				_rigidbody.gravityScale = 0.1f;
				_joint.enabled = true;
                _joint.connectedBody = ActiveLure.Rigidbody;
				_fishRenderer.SetSortingLayer("front");
				ActiveLure.SetFish(this);
				_isOnHook = true;
				yield return new WaitForSeconds(0.1f);
				_rigidbody.bodyType = RigidbodyType2D.Dynamic;
			}
		}

		/// <summary>
		/// Idempotent: only the first call starts the die sequence, and only when a lure is
		/// available.
		/// </summary>
		public void Catched()
		{
			if (!_isCatched)
			{
				_isCatched = true;
				if (ActiveLure != null)
				{
					UpdateAngryState(false);
					StartCoroutine(MoveToDiePosition());
				}
			}
		}

		/// <summary>
		/// Three phases: pull the fish to the hand, release lure and rod and fling the body along a
		/// curve, then hold the lure still before readying the rod.
		/// </summary>
		private IEnumerator MoveToDiePosition()
		{
			ActiveFishingRod.IsReady = false;
			float t = 0;
			Vector3 startLurePos = ActiveLure.Fish.transform.position;
			ActiveLure.Fish.Rigidbody.freezeRotation = true;
			Main.Instance.Data.MainCharacter.Animator.PlayAnimationCatchedFish();
			while (t < 1)
			{
				// t grows at four times real time, so the pull to the hand takes about 0.25 s.
				t += Time.deltaTime * 4.0f;

				Vector2 position = Vector2.Lerp(startLurePos, Main.Instance.Data.MainCharacter.HandPosition, t);
				ActiveLure.Fish.Rigidbody.MovePosition(position);
				yield return new WaitForEndOfFrame();
			}

			_onStartCatchEventHandler.Invoke(this);
			ActiveLure.IsEmpty = true;
			ActiveLure.SetFish(null);
			ActiveFishingRod.Rope.FastDecrease();
			ActiveFishingRod.FastChangeHardnessState(4.0f);
			ActiveFishingRod.Rope.Renderer.SetDefaultColor();
			Main.Instance.Data.MainCharacter.Controller.DecreaseRope();
			Main.Instance.Data.MainCharacter.Controller.IsPressDown = true;
			Joint.connectedBody = null;
			Rigidbody.bodyType = RigidbodyType2D.Static;
			Vector2 startPosition = transform.position;

			Vector2 dPosition = Main.Instance.Data.FishGenerator.DieFishPosition;
			// The landing point is randomised within ±1 on x, and from 0.3 below up to the die
			// position on y.
			Vector2 endPosition = new Vector2(UnityEngine.Random.Range(dPosition.x - 1, dPosition.x + 1), UnityEngine.Random.Range(dPosition.y - 0.3f, dPosition.y));
			// The integer overload of Random.Range excludes the maximum, so the final tilt is a
			// whole angle from 0 to 19 degrees.
			float angle = UnityEngine.Random.Range(0, 20);

			float dt = 0;
			CurveTest curve = new CurveTest();
			curve.Initialize(transform, startPosition, new Vector3(17, 5, 0), endPosition, TimeToReconnect);

			while (curve.IsUpdate)
			{
				// dt reaches 1 after about 0.5 s, so the tilt can finish before the curve stops.
				dt += Time.deltaTime * 2.0f;
				dt = Mathf.Clamp01(dt);
				curve.Update();
				yield return new WaitForEndOfFrame();
				transform.eulerAngles = Vector3.Lerp(new Vector3(0, 0, transform.rotation.eulerAngles.z), new Vector3(0, 0, angle), dt);
			}

			// Disabling the component stops Update, but this coroutine keeps running.
			enabled = false;
			ActiveLure.Drag(false);
			ActiveFishingRod.ChangeHardnessState(true);
			// Zeroes the lure's velocity five times, 0.05 s apart, holding it still for about 0.25
			// s.
			for (int i = 0; i < 5; i++)
			{
				ActiveLure.Rigidbody.velocity = Vector2.zero;
				yield return new WaitForSeconds(0.05f);
			}

			ActiveFishingRod.IsReady = true;
			// Reels out automatically only when the primary mouse button is not held.
			if (!Input.GetMouseButton(0))
			{
				Main.Instance.Data.MainCharacter.Controller.ReelOut();
			}

		}

		private void Update()
		{
			if (Main.Instance != null && !Main.Instance.IsGame)
				return;

			// A fish more than 0.5 below WaterDepth is nudged up by 0.05 per frame; for example,
			// with depth -10 this applies below -10.5.
			if (transform.position.y < Main.Instance.ActiveLocation.WaterDepth - 0.5f)
			{
				Rigidbody.MovePosition(Rigidbody.position + new Vector2(0, 0.05f));
				Rigidbody.MoveRotation(Rigidbody.rotation);
			}

			// The larva bonus widens the state manager's follow distance from 1.6 to 6.5.
			if (Main.Instance.ActiveLure != null)
			{
				if (Main.Instance.ActiveLure.IsLarveBonus)
					_controller.StateManager.FollowDistance = 6.5f;
				else
					_controller.StateManager.FollowDistance = 1.6f;
			}
		}

		public void Turn(float direction = 1.0f)
		{
			_fishAnimator.Turn(direction);
		}

		/// <summary>
		/// Unsubscribes from both detector events and the GUI state event so no destroyed fish
		/// receives callbacks.
		/// </summary>
		private void OnDestroy()
		{
			if (_waterDetector != null)
			{
				_waterDetector.OnEnterEventHandler.RemoveListener(Splash);
				_waterDetector.OnExitEventHandler.RemoveListener(Splash);
			}
			if (Main.Instance != null)
			{
				Main.Instance.Data.GameGui.OnUpdateStateEventHandler.RemoveListener(OnUpdateGameState);
			}
		}

		/// <summary>
		/// Must assign Controller. It runs in Awake after _fishRenderer is fetched but before
		/// _rigidbody, _joint and _mouthTransform are, so those are still null inside it.
		/// </summary>
		protected abstract void InitializeController();
	}
}
