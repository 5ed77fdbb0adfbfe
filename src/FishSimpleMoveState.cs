using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class FishSimpleMoveState : FishStateBase
    {
        private const float RotationSpeed = 3f;

        public FishSimpleMoveState(FishBehaviourBase fishBehaviour) : base(fishBehaviour)
        {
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

            FishBehaviour.Rigidbody.MovePosition(GetNewPosition());
            FishBehaviour.Rigidbody.MoveRotation(Mathf.LerpAngle(FishBehaviour.Rigidbody.rotation, 0, Time.deltaTime * RotationSpeed));
        }

        private Vector2 GetNewPosition()
        {
            var bonusSpeed = FishBehaviour.Data.Speed;
            var currentPosition = FishBehaviour.transform.position;
            var resultPosition = currentPosition + new Vector3(Direction * bonusSpeed * Time.deltaTime, 0, 0);

            return resultPosition;
        }
    }
}
