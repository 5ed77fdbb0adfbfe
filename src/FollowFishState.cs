/*
 * Makes a fish chase the active lure for up to 3 seconds. Its eyes track the lure, it swims toward
 * the lure joint with a speed that ramps up over time, it opens its mouth within 0.35 units, and
 * it bites once the mouth is within 0.1 units after timeToBite. A bite connects the fish and hands
 * over to FightFishState. Timing out, or the lure no longer being empty, ready and in water, hands
 * over to AngryMoveState. A debug circle around the mouth is drawn when debug display is on, and
 * cleared when the state ends.
 */
using UnityEngine;
using UltimateFishmaster;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster
{
    public sealed class FollowFishState : FishStateBase
    {
        private const float NormalAnimationSpeed = 1f;
        private const float FollowAnimationSpeed = 2;
        private const float ConnectDistance = 0.1f;
        /// <summary>
        /// Number of segments in the debug circle of radius FollowRadius.
        /// </summary>
        private const int CountSegments = 30;

        private const float FollowTime = 3f;
        private const float TimeToBite = 0.6f;

        private DebugCircle _debugCircle;
        private float _time;

        private const float ToleranceOfDistance = 0.1f;
        private const float RotationSpeed = 3f;

        private float _direction;
        private LureBehaviourBase _activeLure;
        private float FollowRadius = 1.2f;
        private float OpenMouthDistance = 0.35f;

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

        public FollowFishState(FishBehaviourBase fishBehaviour) : base(fishBehaviour)
        {
            if (FishBehaviour != null)
            {
                // A larva bonus lure enlarges a simple fish's eyes. Each exit path sets them back
                // to normal.
                if (Main.Instance.ActiveLure.IsLarveBonus && (fishBehaviour as SimpleFishBehaviour) != null)
                {
                    (fishBehaviour as SimpleFishBehaviour).SetBigEye(true);
                }

                // Resets the transform's rotation so the chase starts level.
                FishBehaviour.transform.eulerAngles = Vector3.zero;
                foreach (var eye in FishBehaviour.Eyes)
                {
                    eye.SetTarget(ActiveLure.transform);
                }
                FishBehaviour.Animator.speed = FollowAnimationSpeed;
            }

            // Faces the fish toward the lure once, at the start of the chase.
            _direction = ActiveLure.transform.position.x < FishBehaviour.transform.position.x ? -1f : 1f;
            FishBehaviour.Turn(_direction);
            InitializeDebugGizmo();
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

            // The timer advances before the checks, so the chase ends on the first frame past 3
            // seconds.
            UpdateTimer();
            if (_time <= FollowTime && ActiveLure.IsEmpty && ActiveLure.IsReady && ActiveLure.InWater)
            {
                Follow();
                UpdateRotationValue();
            }
            else
            {
                SetAngryState();
                ClearDebug();
            }

            if (Main.Instance.ShowDebug)
            {
                DrawDebugGizmo();
            }
        }

        private void UpdateRotationValue()
        {
            // IsRightDirection chooses between tilting toward the lure and holding a fixed -10°
            // tilt.
            if (FishBehaviour.IsRightDirection)
            {
                var target = GetLurePosition();

                // This facing value only feeds the angle calculation; it does not turn the fish.
                _direction = target.x < FishBehaviour.transform.position.x ? -1 : 1;

                Vector2 direction = target - (Vector2)FishBehaviour.transform.position;

                if (direction.magnitude > ToleranceOfDistance)
                {
                    var directionAngle = GetDirectionAngle(direction);
                    // Rotates 3 × deltaTime of the remaining way toward the target angle each
                    // frame.
                    var lerpAngle = Mathf.LerpAngle(FishBehaviour.Rigidbody.rotation, directionAngle, Time.deltaTime * RotationSpeed);

                    FishBehaviour.Rigidbody.MoveRotation(lerpAngle);
                }
            }
            else
            {
                FishBehaviour.Rigidbody.MoveRotation(-10f);
            }
        }

        private float GetDirectionAngle(Vector2 target)
        {
            // When facing left, 180 is subtracted because the sprite is mirrored. For example, a
            // lure down-left at -135° gives -315°, which is the same as 45°.
            var ang = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
            if (_direction < 0)
            {
                ang -= 180;
            }
            return ang;
        }

        private void CheckPosition()
        {
            if (FishBehaviour.transform.position.y > Main.Instance.Data.Location.WaterTop)
            {
                SetAngryState();
            }
        }

        private void UpdateTimer()
        {
            _time += Time.deltaTime;
            if (_time > FollowTime)
            {
                SetAngryState();
            }
        }

        private void SetAngryState()
        {
            FishBehaviour.Animator.speed = NormalAnimationSpeed;
            FishBehaviour.Controller.SetState(new AngryMoveState(FishBehaviour));

            if ((FishBehaviour as SimpleFishBehaviour) != null)
            {
                (FishBehaviour as SimpleFishBehaviour).SetBigEye(false);
            }
        }

        public void ClearDebug()
        {
            if (_debugCircle != null)
            {
                _debugCircle.Clear();
            }
        }

        private void InitializeDebugGizmo()
        {
            _debugCircle = new DebugCircle(CountSegments, FollowRadius);
            _debugCircle.Initialize();
        }

        private Vector2 GetMouthPosition()
        {
            // Uses the same anchor-times-facing mouth point as the manager's distance check.
            return (Vector2)FishBehaviour.transform.position + FishBehaviour.Joint.anchor * Direction;
        }

        private Vector2 GetLurePosition()
        {
            return ActiveLure.JointPosition;
        }

        private void Follow()
        {
            Vector2 mouthPosition = GetMouthPosition();
            Vector2 lurePosition = GetLurePosition();

            var distance = Vector2.Distance(mouthPosition, lurePosition);

            // The mouth opens as the fish closes in and shuts again if the lure moves away.
            if (distance < OpenMouthDistance)
            {
                FishBehaviour.MouthOpen();
            }
            else
            {
                FishBehaviour.MouthClose();
            }


            // Beyond 0.1 units the fish keeps chasing. Inside that range it waits with zero
            // velocity until _time passes timeToBite, then bites.
            if (distance > ConnectDistance)
            {
                FishBehaviour.Rigidbody.velocity = (lurePosition - mouthPosition).normalized * GetSpeed();
            }
            else if (_time > FishBehaviour.Data.Settings.timeToBite)
            {
                OnConnectToHook();
            }
            else
            {
                FishBehaviour.Rigidbody.velocity = Vector2.zero;
            }
        }

        private float GetSpeed()
        {
            // Speed ramps with time clamped to 1 to 3. For example, Speed 2 with ratio 1 gives 2
            // during the first second, 4 at 2 s and 6 at 3 s.
            return FishBehaviour.Data.Speed * FishBehaviour.Data.Settings.followSpeedRatio * Mathf.Clamp(_time, 1.0f, FollowTime);
        }

        private void OnConnectToHook()
        {
            // Connect is called before the fight state is set. Velocity is then zeroed so no chase
            // speed carries over.
            FishBehaviour.Connect();
            FishBehaviour.Controller.SetState(new FightFishState(FishBehaviour));
            ClearDebug();
            FishBehaviour.Rigidbody.velocity = Vector2.zero;

            if ((FishBehaviour as SimpleFishBehaviour) != null)
            {
                (FishBehaviour as SimpleFishBehaviour).SetBigEye(false);
            }
        }

        private void DrawDebugGizmo()
        {
            var mouthPosition = GetMouthPosition();
            if (_debugCircle != null)
            {
                _debugCircle.Draw(mouthPosition.x, mouthPosition.y);
            }
        }
    }
}
