/*
 * Turns mouse and touch input into rod swings and rope changes each frame, once the game is
 * running and the tutorial has reached StartWelcome. ProcessInput splits on rope length. With a
 * short rope and the rod ready, drag gestures swing the rod and release calls ReelOut. With a
 * longer rope, holding reels in and releasing swings back and, with a fish on, starts
 * ReelWithFish. Coroutines run on Main.Instance and share _isPressDown and _isReeling with the
 * per-frame code, which lets a press or a rope decrease cut a running reel short.
 */
namespace UltimateFishmaster
{
    using System.Collections;
    using UnityEngine;

    public sealed class PawnController
    {
        /// <summary>
        /// At or below this rope length, input swings the rod instead of reeling.
        /// </summary>
        private const int MinRopeLength = 2;

        /// <summary>
        /// Rope speed ratio for the fast-decrease step in ReelIn.
        /// </summary>
        private const float SpeedDecreaseRopeOfEmptyLure = 45f;

        /// <summary>
        /// Rope speed ratio in ReelWithFish while a hooked fish is not near.
        /// </summary>
        private const float SpeedDecreaseRopeWithFish = 55f;

        private Tutorial _tutorial;

        private Character _character;

        private Rope _rope;

        private bool _isPressDown;

        private bool _isReeling;

        private bool _isEndTouch;

        /// <summary>
        /// Zero also means "no start yet": a Moved phase with no Began uses its own position as the
        /// start, giving zero delta on that frame.
        /// </summary>
        private Vector3 _startTouchPosition = Vector3.zero;

        private Vector3 _deltaTouchPosition;

        private bool _isReadyTouch = true;

        private LureBehaviourBase _activeLure;

        private FishingRod _activeFishingRod;

        /// <summary>
        /// The constructor already shortens the rope once and marks the rod ready, so both must be
        /// usable at this point.
        /// </summary>
        public PawnController(Character character, Rope rope)
        {
            _character = character;
            _rope = rope;
            Initialize();
        }

        public bool IsPressDown
        {
            get { return _isPressDown; }
            set { _isPressDown = value; }
        }

        public bool IsReeling
        {
            get { return _isReeling; }
        }

        /// <summary>
        /// This getter and the two below query Main.Instance only while their cache is null, then
        /// keep returning the same object.
        /// </summary>
        private Tutorial Tutorial
        {
            get
            {
                if (_tutorial == null)
                {
                    _tutorial = Main.Instance.Tutorial;
                }

                return _tutorial;
            }
        }

        private LureBehaviourBase ActiveLure
        {
            get
            {
                if (_activeLure == null)
                {
                    _activeLure = Main.Instance.ActiveLure;
                }

                return _activeLure;
            }
        }

        private FishingRod ActiveFishingRod
        {
            get
            {
                if (_activeFishingRod == null)
                {
                    _activeFishingRod = Main.Instance.ActiveFishingRod;
                }

                return _activeFishingRod;
            }
        }

        public void Update()
        {
            if (Main.Instance != null)
            {
                if (!Main.Instance.IsGame)
                {
                    return;
                }
            }

            // The comparison relies on the ordering of Tutorial.Status values.
            if (Tutorial.CurrentStatus >= Tutorial.Status.StartWelcome)
            {
                ProcessInput();
            }
        }

        private void Initialize()
        {
            _rope.Decrease();
            _character.FishingRod.IsReady = true;
        }

        private void ProcessInput()
        {
            // The two conditions are complements, so exactly one branch runs each frame.
            if (_rope.Length <= MinRopeLength)
            {
                if (_character.FishingRod.IsReady)
                {
                    ListenTouches();
                }
            }
            else if (_rope.Length > MinRopeLength)
            {
                // GetMouseButton is false on the release frame, so ReelIn and the release branch
                // never both run.
                if (Input.GetMouseButton(0))
                {
                    ReelIn();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    if (_character.FishingRod.IsReady)
                    {
                        ReelOut();
                    }

                    StartReelingFish();
                }

                // With a fish on, the rope is held still unless it is reeling, stretched or
                // fast-decreasing.
                if (!ActiveLure.IsEmpty)
                {
                    ChangeHardnessRodState();
                    if (!_isReeling && !ActiveFishingRod.IsStretchedRope())
                    {
                        if (!IsFastDecrease())
                        {
                            _rope.Stop();
                        }
                    }
                }

                CheckHookState();
            }
        }

        private void ListenTouches()
        {
            // Touches convert through Camera.main, while the mouse fallback uses GuiCamera and is
            // read only when there are no touches.
            foreach (Touch touch in Input.touches)
            {
                HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
            }

            if (Input.touchCount == 0)
            {
                // Down is checked first, so the press frame is treated as Began, not Moved.
                if (Input.GetMouseButtonDown(0))
                {
                    HandleTouch(0, GuiCamera.Instance.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
                }
                else if (Input.GetMouseButton(0))
                {
                    HandleTouch(0, GuiCamera.Instance.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    HandleTouch(0, GuiCamera.Instance.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
                }
            }
        }

        private void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
        {
            // Stationary and Canceled phases have no case and do nothing.
            switch (touchPhase)
            {
                case TouchPhase.Began:
                    _isEndTouch = false;
                    _startTouchPosition = touchPosition;
                    break;

                case TouchPhase.Moved:
                    if (_startTouchPosition == Vector3.zero)
                    {
                        _startTouchPosition = touchPosition;
                    }

                    _deltaTouchPosition = touchPosition - _startTouchPosition;
                    // Motor speed follows horizontal drag: SwingSpeed 100 and a 2.5-unit drag to
                    // the right gives 100 * 2.5 * 0.4 = 100.
                    _character.FishingRod.SetMotorSpeed(_character.FishingRod.RodSettings.SwingSpeed * _deltaTouchPosition.x * 0.4f);
                    if (Tutorial.CurrentStatus == Tutorial.Status.EndWelcome)
                    {
                        // During EndWelcome, swinging more than 80 degrees past EndFreeAngle
                        // advances the tutorial to EndPressed.
                        if (_character.FishingRod.Angle() > _character.FishingRod.RodSettings.EndFreeAngle + 80)
                        {
                            Tutorial.CurrentStatus = Tutorial.Status.EndPressed;
                            Main.Instance.Data.GameGui.ShowNextTutorial();
                        }
                    }

                    break;

                case TouchPhase.Ended:
                    _isEndTouch = true;
                    _isReadyTouch = false;
                    ReelOut();
                    break;
            }
        }

        private void ChangeHardnessRodState()
        {
            // The rod goes soft while pressed and hard when released. ChangeHardnessState is
            // called only when the state must change.
            if (_isPressDown && _character.FishingRod.IsHardState)
            {
                _character.FishingRod.ChangeHardnessState(false);
            }
            else if (!_isPressDown && !_character.FishingRod.IsHardState)
            {
                _character.FishingRod.ChangeHardnessState(true);
            }
        }

        private void StartReelingFish()
        {
            if (!ActiveLure.IsEmpty)
            {
                _isReeling = true;
                Main.Instance.StartCoroutine(ReelWithFish());
            }
        }

        private void CheckHookState()
        {
            // The full MaxAngle applies up to one unit past MinRopeLength. Beyond that it drops by
            // 40, so 200 becomes 160.
            if (_rope.Length <= MinRopeLength + 1)
            {
                _character.FishingRod.UpdateMaxAngle(_character.FishingRod.RodSettings.MaxAngle);
            }
            else
            {
                _character.FishingRod.UpdateMaxAngle(_character.FishingRod.RodSettings.MaxAngle - 40);
            }
        }

        private IEnumerator ReelWithFish()
        {
            var dt = 0f;
            if (_isReeling)
            {
                // Runs for ReelingTime seconds, one pass per frame. A hooked fish that is not near
                // uses SpeedDecreaseRopeWithFish; anything else uses the rod's ReelingSpeed.
                while (dt < _character.FishingRod.ReelingTime)
                {
                    dt += Time.deltaTime;
                    if (!ActiveLure.IsEmpty)
                    {
                        if (!FishNear())
                        {
                            _rope.SpeedRatio = SpeedDecreaseRopeWithFish;
                        }
                        else
                        {
                            _rope.SpeedRatio = _character.FishingRod.ReelingSpeed;
                        }
                    }
                    else
                    {
                        _rope.SpeedRatio = _character.FishingRod.ReelingSpeed;
                    }

                    _rope.Decrease();
                    // CoroutineIncrease and DecreaseRope clear _isReeling, which ends this loop on
                    // its next pass.
                    if (!_isReeling)
                    {
                        break;
                    }

                    yield return new WaitForEndOfFrame();
                }

                _isReeling = false;
            }
        }

        private void ReelIn()
        {
            _isPressDown = true;
            _rope.IncreaseSpeed = 1f;
            ActiveLure.Drag(true);
            // _isPressDown was just set, so this holds whenever the rope is slack or the lure is
            // empty.
            if (IsFastDecrease())
            {
                // Only when the length is strictly between MinRopeLength and 6 does the rope get a
                // fast decrease and the lure a small push down and to the right.
                if (_rope.Length < 6 && _rope.Length > MinRopeLength)
                {
                    _rope.FastDecrease();
                    ActiveLure.Rigidbody.velocity = new Vector2(0.05f, -0.05f);
                }

                _rope.SpeedRatio = SpeedDecreaseRopeOfEmptyLure;
                _rope.Decrease();
            }

            // With no fish near, including an empty lure, the rope gets a second decrease at ratio
            // 225 in the same frame.
            if (!FishNear())
            {
                _rope.SpeedRatio = 225f;
                _rope.Decrease();
            }

            // A short rope swings at SwingSpeed. A longer one is driven at hand speed up to
            // EndFreeAngle and held at zero past it.
            if (_rope.Length <= MinRopeLength)
            {
                _character.FishingRod.SetMotorSpeed(_character.FishingRod.RodSettings.SwingSpeed);
            }
            else
            {
                UpdateHookGravityState();
                if (_character.FishingRod.Angle() <= _character.FishingRod.RodSettings.EndFreeAngle)
                {
                    _character.FishingRod.SetMotorSpeed(GetHandSpeed());
                }
                else
                {
                    _character.FishingRod.SetMotorSpeed(0f);
                }
            }

            if (Tutorial.CurrentStatus == Tutorial.Status.EndWelcome)
            {
                if (_character.FishingRod.Angle() > _character.FishingRod.RodSettings.EndFreeAngle + 80)
                {
                    Tutorial.CurrentStatus = Tutorial.Status.EndPressed;
                    Main.Instance.Data.GameGui.ShowNextTutorial();
                }
            }
        }

        private void HideTutorial()
        {
            Debug.Log("Hide tutorial");
            // Checked again after the delay, so a status change in the meantime makes this do
            // nothing.
            if (Tutorial.CurrentStatus == Tutorial.Status.EndPressed)
            {
                Tutorial.CurrentStatus = Tutorial.Status.EndUnpressed;
                Main.Instance.Data.GameGui.ShowNextTutorial();
            }
        }

        private bool IsFastDecrease()
        {
            // True only while pressed, and only if the rope is not stretched or the lure is empty.
            if (IsPressDown)
            {
                if (!ActiveFishingRod.IsStretchedRope() || ActiveLure.IsEmpty)
                {
                    return true;
                }
            }

            return false;
        }

        private bool FishNear()
        {
            return ActiveLure.Fish != null && ActiveLure.Fish.IsNear;
        }

        private void UpdateHookGravityState()
        {
            // Drag is on only when the lure is both in water and empty.
            ActiveLure.Drag(ActiveLure.InWater && ActiveLure.IsEmpty);
        }

        public void ReelOut()
        {
            _isPressDown = false;
            ActiveLure.Drag(false);
            // The default swing back is 0.9 times the clamped angle, negated: angle 100 gives -90
            // and angle 30 gives -54. A hooked fish uses weight * 13.5 clamped to 120..300
            // instead, so weight 4 gives -120 and weight 30 gives -300.
            float speed = -Mathf.Clamp(_character.FishingRod.Angle(), 60, 360) * 0.9f;
            if (!ActiveLure.IsEmpty)
            {
                if (ActiveLure.Fish != null)
                {
                    speed = ActiveLure.Fish.Data.Weight * 13.5f;
                    speed = -Mathf.Clamp(speed, 120, 300);
                }
            }

            _character.FishingRod.SetMotorSpeed(speed);
            // A short rope starts the pay-out coroutine. A longer rope is stopped unless it is
            // fast-decreasing.
            if (_rope.Length <= MinRopeLength)
            {
                Main.Instance.StartCoroutine(CoroutineIncrease(0.2f));
            }
            else
            {
                Stop();
            }

            if (Tutorial.CurrentStatus == Tutorial.Status.EndPressed)
            {
                Debug.Log("hide tutorial");
                StartDelayAction(HideTutorial, 3f);
            }
        }

        private void Increase()
        {
            if (Tutorial.CurrentStatus < Tutorial.Status.EndWelcome)
            {
                return;
            }

            // A press made during CoroutineIncrease makes IsFastDecrease true and blocks the
            // pay-out.
            if (!IsFastDecrease())
            {
                _rope.Increase();
            }
        }

        /// <summary>
        /// For time seconds, then for as long as the rod angle stays above 310, the rope is
        /// shortened each frame and any reel is cancelled. Only after that is it paid out; 0.2 s is
        /// about 12 frames at 60 fps.
        /// </summary>
        private IEnumerator CoroutineIncrease(float time)
        {
            var dt = 0f;
            while (dt < time)
            {
                yield return new WaitForEndOfFrame();
                dt += Time.deltaTime;
                _isReeling = false;
                _rope.Decrease();
            }

            while (_character.FishingRod.Angle() > 310f)
            {
                yield return new WaitForEndOfFrame();
                _isReeling = false;
                _rope.Decrease();
            }

            Increase();
        }

        private void Stop()
        {
            if (!IsFastDecrease())
            {
                _rope.Stop();
            }
        }

        private void StartDelayAction(System.Action action, float delayTime)
        {
            if (Main.Instance != null)
            {
                Main.Instance.StartCoroutine(DelayAction(action, delayTime));
            }
        }

        private IEnumerator DelayAction(System.Action action, float time)
        {
            yield return new WaitForSeconds(time);
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Marks the button as pressed, so until the next release IsFastDecrease can be true and
        /// hold back Increase and Stop.
        /// </summary>
        public void DecreaseRope()
        {
            _isReeling = false;
            _isPressDown = true;
            _rope.Decrease();
        }

        private float GetHandSpeed()
        {
            // An empty lure gives -25. Otherwise the modifier is 30 - clamp(weight, 4, 9) * 6,
            // from +6 down to -24. FreeSpeed 70 with weight 6 gives 64, within the 50..90 clamp.
            float speedModifier = 0;
            if (ActiveLure != null)
            {
                bool isEmpty = ActiveLure.IsEmpty;
                float speedModifyForEmptyLure = -25;
                float weight = ActiveLure.Fish == null ? 0 : ActiveLure.Fish.Data.Weight;
                float sppedModifyForLure = 30 - (Mathf.Clamp(weight, 4, 9) * 6);
                speedModifier = isEmpty ? speedModifyForEmptyLure : sppedModifyForLure;
            }

            return Mathf.Clamp(_character.FishingRod.RodSettings.FreeSpeed + speedModifier, 50, 90);
        }
    }
}
