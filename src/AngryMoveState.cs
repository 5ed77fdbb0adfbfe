/*
 * Drives a fish in its agitated roaming mode. It picks a random point inside the fish's spawn area
 * and steers the rigidbody straight toward it at a reduced follow speed. It picks the next point
 * when a random 4.5 to 7 second timer runs out or when the fish gets within 0.1 units of the
 * point. Choosing a point also turns the fish to face it, so facing changes only when a new point
 * is chosen.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class AngryMoveState : FishStateBase
    {
        /// <summary>
        /// A new target must be more than this far from the fish, so GetRandomPosition rejects
        /// short hops.
        /// </summary>
        private const float MinDistanceToNewPosition = 5f;
        private const float MinTime = 4.5f;
        private const float MaxTime = 7.0f;
        private const float ToleranceOfDistance = 0.1f;
        private const float RotationSpeed = 3f;
        /// <summary>
        /// Caps the retries in GetRandomPosition. If every sample is too close, the last one is
        /// used anyway, so a spawn area smaller than the minimum distance still yields a point.
        /// </summary>
        private const int MaxIterationsForFindNewPoint = 30;

        private Vector2 _randomPosition;
        private float _direction;
        private float _time;

        public AngryMoveState(FishBehaviourBase fishBehaviour) : base(fishBehaviour)
        {
            // Faces right and levels the body by default. The real facing is set when the first
            // point is chosen.
            _direction = 1;
            if (FishBehaviour != null && FishBehaviour.Rigidbody != null)
            {
                FishBehaviour.Rigidbody.MoveRotation(0);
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

            // _time starts at zero, so the first Update always selects a point before any movement
            // happens.
            _time -= Time.deltaTime;
            if (_time <= 0)
            {
                SelectNewPoint();
            }
            else
            {
                MoveToPoint(_randomPosition);
            }
        }

        private void SelectNewPoint()
        {
            _randomPosition = GetRandomPosition();
            UpdateTimer();
            SetDirectionByPoint(_randomPosition);
        }

        private void UpdateTimer()
        {
            _time = Random.Range(MinTime, MaxTime);
        }

        private void SetDirectionByPoint(Vector2 position)
        {
            // A tie counts as right-facing: a point with the same x as the fish gives 1.
            _direction = position.x < FishBehaviour.transform.position.x ? -1 : 1;
            FishBehaviour.Turn(_direction);
        }

        private Vector2 GetRandomPosition()
        {
            var iteration = 0;
            var position = Vector2.zero;
            while (iteration < MaxIterationsForFindNewPoint)
            {
                iteration++;
                // SpawnArea is read with .Value, so it must hold a rect whenever this state runs.
                position = GetRandomPointOnRect(FishBehaviour.Data.SpawnArea.Value);
                if (Vector2.Distance(FishBehaviour.transform.position, position) > MinDistanceToNewPosition)
                {
                    break;
                }
            }

            return position;
        }

        private Vector2 GetRandomPointOnRect(Rect rect)
        {
            var x = Random.Range(rect.xMin, rect.xMax);
            var y = Random.Range(rect.yMin, rect.yMax);

            return new Vector2(x, y);
        }

        private void MoveToPoint(Vector2 position)
        {
            // Speed is scaled by the shared follow ratio and divided by RotationSpeed. For
            // example, Speed 6 with followSpeedRatio 1 moves the fish at 2 units per second.
            var moveSpeed = FishBehaviour.Data.Speed * FishBehaviour.Data.Settings.followSpeedRatio / RotationSpeed;
            // Velocity is overwritten every frame, so the fish travels in a straight line at
            // constant speed instead of accelerating.
            FishBehaviour.Rigidbody.velocity = (position - (Vector2)FishBehaviour.transform.position).normalized * moveSpeed;
            CheckDistanceToEndingPoint(position);
        }

        private void CheckDistanceToEndingPoint(Vector2 position)
        {
            if (Vector2.Distance(position, FishBehaviour.transform.position) < ToleranceOfDistance)
            {
                // Zeroing the timer makes the next Update pick a new point instead of hovering at
                // this one.
                _time = 0;
            }
        }


        private void UpdateRotationValue()
        {
            Vector2 direction = _randomPosition - (Vector2)FishBehaviour.transform.position;

            if (direction.magnitude > ToleranceOfDistance)
            {
                var directionAngle = GetDirectionAngle(direction);
                var lerpAngle = Mathf.LerpAngle(FishBehaviour.Rigidbody.rotation, directionAngle, Time.deltaTime * RotationSpeed);

                FishBehaviour.Rigidbody.MoveRotation(lerpAngle);
            }
        }

        /// <summary>
        /// Converts the heading to degrees and subtracts 180 when facing left, because the sprite
        /// is mirrored. A target straight left at 180° becomes 0°.
        /// </summary>
        private float GetDirectionAngle(Vector2 target)
        {
            var ang = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
            if (_direction < 0)
            {
                ang -= 180;
            }
            return ang;
        }
    }
}
