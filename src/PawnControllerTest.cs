/*
 * Turns mouse input into rod swings and rope changes each frame, with no separate casting mode.
 * Update returns while IsDisable is set, the game is not running or the main character has no rod,
 * and until the StartWelcome tutorial step. ProcessInput skips presses over the pause button,
 * reels in while the button is held and, on release, swings back and starts one ReelWithFish
 * coroutine if a fish is on. Coroutines on Main.Instance share _isPressDown and _isReeling with
 * the per-frame code.
 */
namespace UltimateFishmaster
{
    using System.Collections;
    using UnityEngine;

    public sealed class PawnControllerTest
    {
        /// <summary>
        /// At or below this rope length, ReelIn drives the rod at 250 and ReelOut starts the
        /// pay-out coroutine.
        /// </summary>
        private const int MinRopeLength = 2;

        /// <summary>
        /// Rope speed ratio for the fast-decrease step in ReelIn.
        /// </summary>
        private const float SpeedDecreaseRopeOfEmptyLure = 100f;

        private const float SpeedDecreaseRopeWithFish = 55f;

        private Tutorial _tutorial;

        private Character _character;

        private Rope _rope;

        private bool _isPressDown;

        private bool _isReeling;

        private LureBehaviourBase _activeLure;

        private FishingRod _activeFishingRod;

        public PawnControllerTest(Character character, Rope rope)
        {
            _character = character;
            _rope = rope;
            Initialize();
        }

        /// <summary>
        /// When true, Update does nothing at all.
        /// </summary>
        public bool IsDisable { get; set; }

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
        /// This getter and the two below query Main.Instance only while their cache is null.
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
            if (IsDisable)
            {
                return;
            }

            if (Main.Instance != null)
            {
                if (!Main.Instance.IsGame)
                {
                    return;
                }
            }

            if (Main.Instance == null || Main.Instance.Data.MainCharacter.FishingRod == null)
            {
                return;
            }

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
            // Presses over the pause button skip the whole frame, including the hardness and
            // hook-angle updates.
            if (Main.Instance.Data.GameGui.IsOverPauseButton())
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                ReelIn();
                // Holding with an empty lure adds a fast decrease every frame, at any rope length.
                if (ActiveLure.IsEmpty)
                {
                    _rope.FastDecrease();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_character.FishingRod.IsReady)
                {
                    ReelOut();
                }

                // Called on every release; the guard inside starts a reel only with a fish on and
                // none already running.
                StartReelingFish();
            }

            if (!ActiveLure.IsEmpty)
            {
                ChangeHardnessRodState();
                // With a fish on, the rope is held still unless it is reeling, stretched or
                // fast-decreasing.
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

        private void ChangeHardnessRodState()
        {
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
            if (!ActiveLure.IsEmpty && !_isReeling)
            {
                _isReeling = true;
                Main.Instance.StartCoroutine(ReelWithFish());
            }
        }

        private void CheckHookState()
        {
            // The full MaxAngle applies up to one unit past MinRopeLength; beyond that it drops by
            // 40.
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
                // One pass per frame for ReelingTime seconds. A fish that is not near uses ratio
                // 55; anything else uses ReelingSpeed.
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
                    // Cleared by CoroutineIncrease or DecreaseRope to end the reel early.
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
                if (_rope.Length < 6 && _rope.Length > MinRopeLength)
                {
                    _rope.FastDecrease();
                    ActiveLure.Rigidbody.velocity = new Vector2(0.05f, -0.05f);
                }

                _rope.SpeedRatio = SpeedDecreaseRopeOfEmptyLure;
                _rope.Decrease();
            }

            // With no fish near, the rope gets a second decrease at ratio 500 in the same frame.
            if (!FishNear())
            {
                _rope.SpeedRatio = 500f;
                _rope.Decrease();
            }

            // The motor runs at 250 for a short rope, or for an empty lure below EndFreeAngle. A
            // fish gives 1.3 times hand speed, 65 to 117 after the 50..90 clamp. Past EndFreeAngle
            // it is zero.
            if (_rope.Length <= MinRopeLength)
            {
                _character.FishingRod.SetMotorSpeed(250);
            }
            else
            {
                UpdateHookGravityState();
                if (_character.FishingRod.Angle() <= _character.FishingRod.RodSettings.EndFreeAngle)
                {
                    if (ActiveLure.IsEmpty)
                    {
                        _character.FishingRod.SetMotorSpeed(250);
                    }
                    else
                    {
                        _character.FishingRod.SetMotorSpeed(GetHandSpeed() * 1.3f);
                    }
                }
                else
                {
                    _character.FishingRod.SetMotorSpeed(0f);
                }
            }

            if (Tutorial.CurrentStatus == Tutorial.Status.EndWelcome)
            {
                // During EndWelcome, swinging more than 80 degrees past EndFreeAngle advances the
                // tutorial to EndPressed.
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
            // Rechecked after the 3 s delay, so an earlier status change cancels it.
            if (Tutorial.CurrentStatus == Tutorial.Status.EndPressed)
            {
                Tutorial.CurrentStatus = Tutorial.Status.EndUnpressed;
                Main.Instance.Data.GameGui.ShowNextTutorial();
            }
        }

        private bool IsFastDecrease()
        {
            if (_isPressDown)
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
            // Angle 100 gives -90 by default. A hooked fish of weight 10 gives -clamp(135, 120,
            // 300) = -135.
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

            if (!IsFastDecrease())
            {
                _rope.Increase();
            }
        }

        /// <summary>
        /// Shortens the rope each frame for time seconds, then while the rod angle exceeds 310, and
        /// cancels any reel. It then pays out unless a new press blocks it.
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
        /// Cancels any running reel on its next pass and counts as a press until the next release.
        /// </summary>
        public void DecreaseRope()
        {
            _isReeling = false;
            _isPressDown = true;
            _rope.Decrease();
        }

        private float GetHandSpeed()
        {
            float speedModifier = 0;
            if (ActiveLure != null)
            {
                bool isEmpty = ActiveLure.IsEmpty;
                // An empty lure gives -25. Otherwise the modifier is 30 - clamp(weight, 4, 9) * 6,
                // so weight 6 gives -6, and FreeSpeed 70 gives 64.
                float speedModifyForEmptyLure = -25;
                float weight = ActiveLure.Fish == null ? 0 : ActiveLure.Fish.Data.Weight;
                float sppedModifyForLure = 30 - (Mathf.Clamp(weight, 4, 9) * 6);
                speedModifier = isEmpty ? speedModifyForEmptyLure : sppedModifyForLure;
            }

            return Mathf.Clamp(_character.FishingRod.RodSettings.FreeSpeed + speedModifier, 50, 90);
        }
    }
}
