/*
 * Calm swimming: each Update moves the fish straight along x at its data speed, in the direction
 * given by the sign of its scale, and eases its tilt back to level. Turning at walls comes from
 * the base class.
 */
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
            // Lerping by deltaTime × 3 closes about that fraction of the remaining angle each
            // frame, for example about 5% at 60 fps.
            FishBehaviour.Rigidbody.MoveRotation(Mathf.LerpAngle(FishBehaviour.Rigidbody.rotation, 0, Time.deltaTime * RotationSpeed));
        }

        private Vector2 GetNewPosition()
        {
            var speed = FishBehaviour.Data.Speed;
            var currentPosition = FishBehaviour.transform.position;
            // Only x changes, so this state never alters the fish's depth.
            return currentPosition + new Vector3(Direction * speed * Time.deltaTime, 0, 0);
        }
    }
}
