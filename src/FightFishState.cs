/*
 * Runs the fight after a fish bites. For the first 0.6 seconds the fish is pushed with a random
 * leftward start velocity. After that, each frame rebuilds its velocity from a pull away from the
 * rod tip, scaled by how long the player has held the reel, plus a periodic bonus surge. Holding
 * the reel while the fish is near raises the force and fades the rope toward white, and holding
 * longer than 4 seconds makes the lure discard the fish. Once the mouth has spent more than
 * timeToEndFight above the water line, the controller switches to SlackState.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class FightFishState : FishStateBase
    {
        private const float FightForceRatio = 2.1f;
        private const float NoneFightForceRatio = 0.3f;
        private const float ClampAngle = 70f;
        private const float PowerThresholdIndication = 0;
        private const float MinForceRatio = 0.5f;
        private const float MaxForceRatio = 7f;
        private const float BonusForceValue = 5f;

        private const float NormalAnimationSpeed = 1f;
        private const float FightAnimationSpeed = 4;

        private const float BonusAddStartTime = 1.8f;
        private const float BonusAddEndTime = 3f;

        private const float TimeToStartFight = 0.6f;
        private const float CorrelationX = 0.7f;
        private const float WaterTopOffset = 0.5f;

        /// <summary>
        /// The start velocity's x is drawn from -10 to -8, so the fish first darts left whichever
        /// way it faces.
        /// </summary>
        private const float MinRandomStartForceX = -10;
        private const float MaxRandomStartForceX = -8;
        private const float MinRandomStartForceY = -1.5f;
        private const float MaxRandomStartForceY = 1.0f;

        private float _mainForceRatio;
        private float _bonusForce;
        private float _bonusForceTimer;
        private float _time;
        private float _timeToStart;
        private Vector2 _randomStartForce;

        private Tutorial _tutorial;
        private FishingRod _activeFishingRod;
        /// <summary>
        /// Hold time in seconds after which the lure discards the fish.
        /// </summary>
        private float TimeToDiscard = 4.0f;
        private readonly Vector2 AddedForce = new Vector2(0, -0.5f);
        private readonly Vector3 SimpleForceOffset = new Vector3(0, 4f, 0f);
        private readonly Vector3 OverWaterForceOffset = new Vector3(3f, 0f, 0f);

        private bool _isDisable;
        private float _fightTime;

        /// <summary>
        /// Fetched from Main.Instance on first access and reused while it compares non-null.
        /// </summary>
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

        public FightFishState(FishBehaviourBase fishBehaviour) : base(fishBehaviour)
        {
            _tutorial = Main.Instance.Tutorial;
            // The base constructor has already cleared hits and closed the mouth. This also faces
            // the fish right, ends the angry look and shows the animator.
            NormalizeFishBehaviour(fishBehaviour);
            float x = Random.Range(MinRandomStartForceX, MaxRandomStartForceX);
            float y = Random.Range(MinRandomStartForceY, MaxRandomStartForceY);
            _randomStartForce = new Vector2(x, y);
        }

        private void NormalizeFishBehaviour(FishBehaviourBase fishBehaviour)
        {
            if (fishBehaviour != null)
            {
                fishBehaviour.ClearBgHit();
                fishBehaviour.Turn(1);
                fishBehaviour.UpdateAngryState(false);
                NormalizeAnimator(fishBehaviour);
            }
        }

        private void NormalizeAnimator(FishBehaviourBase fishBehaviour)
        {
            if (fishBehaviour == null || fishBehaviour.Animator == null)
            {
                return;
            }

            // Reactivates the animator's object if it was hidden, so the fight animations can
            // play.
            if (!fishBehaviour.Animator.gameObject.activeSelf)
            {
                fishBehaviour.Animator.gameObject.SetActive(true);
            }
        }

        public override void Update()
        {
            if (Main.Instance != null && Main.Instance.IsGame == false)
            {
                return;
            }

            if (FishBehaviour == null)
            {
                return;
            }

            if (_isDisable)
            {
                return;
            }

            // The force ratio is updated before SetForce, so this frame's velocity uses the
            // current hold time. The end check runs last because it may replace this state.
            CheckTutorial();
            UpdateForceRatio();
            SetForce();
            CheckRotationClamps();
            CheckEndFight();
        }

        private void SetForce()
        {
            if (_timeToStart < TimeToStartFight)
            {
                _timeToStart += Time.deltaTime;
                // During the start window, velocity is forced to the random start value each frame
                // and rotation is held where it is.
                FishBehaviour.Rigidbody.velocity = _randomStartForce;
                FishBehaviour.Rigidbody.MoveRotation(FishBehaviour.Rigidbody.rotation);
            }
            else
            {
                // When the fish's renderer reports it is not visible, the force is negated, so it
                // points toward the rod tip and offset instead of away from them.
                var direction = FishBehaviour.Renderer.IsVisible ? 1 : -1;
                // AddedForce adds a constant downward drift of 0.5 on top of the scaled force.
                FishBehaviour.Rigidbody.velocity = GetForce() * FishBehaviour.Data.Settings.fightBackForceRatio * direction + AddedForce;

                if (_bonusForce > 0)
                {
                    // During a surge, horizontal speed doubles and vertical speed halves;
                    // otherwise horizontal halves and vertical grows by half. For example, (4, 2)
                    // becomes (8, 1) in a surge and (2, 3) otherwise.
                    FishBehaviour.Rigidbody.velocity = new Vector2(FishBehaviour.Rigidbody.velocity.x * 2, FishBehaviour.Rigidbody.velocity.y * 0.5f);
                }
                else
                {
                    FishBehaviour.Rigidbody.velocity = new Vector2(FishBehaviour.Rigidbody.velocity.x * 0.5f, FishBehaviour.Rigidbody.velocity.y * 1.5f);
                }
            }
        }

        /// <summary>
        /// Halts the fish. After this, Update returns early, so no more force, rotation or end
        /// checks run in this state.
        /// </summary>
        public void DisableFight()
        {
            _isDisable = true;
            _fightTime = 10;
            _bonusForce = MinRandomStartForceX;
            FishBehaviour.Rigidbody.velocity = Vector2.zero;
        }

        private void CheckEndFight()
        {
            // Time above water is added up and never reset when the fish dips back under, so
            // separate surfacings count together.
            if (FishBehaviour.MouthPosition.y > Main.Instance.ActiveLocation.WaterTop)
            {
                _fightTime += Time.deltaTime;
                if (_fightTime > FishBehaviour.Data.Settings.timeToEndFight)
                {
                    FishBehaviour.Controller.SetState(new SlackState(FishBehaviour));
                }
            }
        }

        private void UpdateBonusForce()
        {
            _bonusForceTimer += Time.deltaTime;

            // The timer runs continuously. From 1.8 s to 3 s of each cycle the bonus of 5 and the
            // fast animation apply, then everything resets, giving a 1.2 s surge every 3 s.
            if (_bonusForceTimer >= BonusAddStartTime)
            {
                _bonusForce = BonusForceValue;
                FishBehaviour.Animator.speed = FightAnimationSpeed;

                // Tail bubbles and the fight animation start only below the water line, and only
                // once per surge because of the IsFight flag.
                if (FishBehaviour.transform.position.y < Main.Instance.Data.Location.WaterTop && !FishBehaviour.Animator.GetBool("IsFight"))
                {
                    FishBehaviour.RunTailBubbles();
                    FishBehaviour.Animator.SetBool("IsFight", true);
                }


                if (_bonusForceTimer >= BonusAddEndTime)
                {
                    _bonusForce = 0;
                    _bonusForceTimer = 0;
                    FishBehaviour.Animator.speed = NormalAnimationSpeed;
                }
            }

            // IsFight is cleared outside the surge window, or when the fish rises to within 2.8
            // units of the water top.
            if (_bonusForceTimer < BonusAddStartTime || FishBehaviour.transform.position.y > Main.Instance.Data.Location.WaterTop - 2.8f)
            {
                if (FishBehaviour.Animator.GetBool("IsFight"))
                {
                    FishBehaviour.Animator.SetBool("IsFight", false);
                }
            }
        }

        private void CheckTutorial()
        {
            // Moves the tutorial from StartLuring to EndLuringFish the first time the fish is near
            // during play.
            if (FishBehaviour.IsNear && Main.Instance.IsGame && _tutorial.CurrentStatus == Tutorial.Status.StartLuring)
            {
                _tutorial.CurrentStatus = Tutorial.Status.EndLuringFish;
                Main.Instance.Data.GameGui.ShowNextTutorial();
            }
        }

        private void CheckRotationClamps()
        {
            float rotation = Mathf.Clamp(FishBehaviour.Rigidbody.rotation, -ClampAngle, ClampAngle);
            if (FishBehaviour.Rigidbody.rotation != rotation)
            {
                FishBehaviour.Rigidbody.rotation = rotation;
            }
        }

        private void UpdateForceRatio()
        {
            // Force grows only while the button is held and the fish is near. Holding while the
            // fish is far leaves the ratio and timer unchanged.
            if (Main.Instance.Data.MainCharacter.Controller.IsPressDown == true)
            {
                if (FishBehaviour.IsNear)
                {
                    ReelInState();
                }
            }
            else
            {
                ReelOutState();
            }
        }

        private void ReelInState()
        {
            _time += Time.deltaTime;

            // Hold time is clamped into 0.5 to 7, so a fresh press already gives half strength.
            // For example, after 2 s the near force is 2 × 2.1 = 4.2 plus any bonus.
            _mainForceRatio = Mathf.Clamp(_time, MinForceRatio, MaxForceRatio);
            UpdateRopeColor();

            if (_time > TimeToDiscard)
            {
                // The timer is reset before discarding, so a later reel starts from zero.
                _time = 0;
                Main.Instance.ActiveLure.DiscardFish();
            }
        }

        private void UpdateRopeColor()
        {
            var defaultColor = ActiveFishingRod.Rope.Renderer.DefaultColor;
            var renderer = ActiveFishingRod.Rope.Renderer;
            // The rope end fades to white during the second second of holding: default color at 1
            // s, halfway at 1.5 s, fully white from 2 s.
            renderer.SetColorToEnd(Color.Lerp(defaultColor, Color.white, Mathf.Clamp(_time - 1, 0, 1)));
        }

        private void ReelOutState()
        {
            // Releasing resets hold time, so both strength and rope color restart on the next
            // press.
            _time = 0;
            ActiveFishingRod.Rope.Renderer.SetDefaultColor();

            if (FishBehaviour.IsNear)
            {
                ShowEndLuringTutorial();
            }
        }

        private void ShowEndLuringTutorial()
        {
            if (Main.Instance.IsGame && _tutorial.CurrentStatus == Tutorial.Status.EndLuringFish)
            {
                _tutorial.CurrentStatus = Tutorial.Status.EndFightFish;
                Main.Instance.Data.GameGui.ShowNextTutorial();
            }
        }

        private Vector2 GetForce()
        {
            UpdateBonusForce();
            // A far fish pulls only with the weak 0.3 ratio, and the bonus counts only when near.
            // UpdateBonusForce above still advances the surge timer either way.
            var force = FishBehaviour.IsNear ? _mainForceRatio * FightForceRatio + _bonusForce : NoneFightForceRatio;

            Vector3 offset = GetOffset();
            // The direction is the tip vector plus the offset, reversed and normalized, so the
            // vector's length equals force.
            Vector2 resultForceVector = -(GetLureForceVector() + offset).normalized * force;
            if (FishBehaviour.transform.position.y > Main.Instance.Data.Location.WaterTop)
            {
                // Above water, x is replaced by 0.7 times the absolute y, so the push there always
                // has a rightward x. For example, (-3, 4) becomes (2.8, 4).
                resultForceVector = new Vector2(Mathf.Abs(resultForceVector.y) * CorrelationX, resultForceVector.y);
            }

            return resultForceVector;
        }

        private Vector2 GetOffset()
        {
            // Near or above the water line the offset is (0, 4). More than 0.5 below the top it is
            // (3, 0) instead.
            Vector3 offsetForce = SimpleForceOffset;
            if (FishBehaviour.transform.position.y < Main.Instance.ActiveLocation.WaterTop - WaterTopOffset)
            {
                offsetForce = OverWaterForceOffset;
            }

            return offsetForce;
        }

        private Vector3 GetLureForceVector()
        {

            // Without a rod or tip this vector is zero, so the direction comes from the offset
            // alone.
            return ActiveFishingRod != null && ActiveFishingRod.Tip != null
                ? ActiveFishingRod.Tip.position - FishBehaviour.transform.position
                : Vector3.zero;
        }
    }
}
