/*
 * State for a fish whose fight has ended. It clears background hits and restores normal animation
 * speed, then each frame only holds the body at its current rotation, leaving velocity alone.
 */
namespace UltimateFishmaster
{
    public sealed class SlackState : FishStateBase
    {
        public SlackState(FishBehaviourBase fishBehaviour) : base(fishBehaviour)
        {
            fishBehaviour.ClearBgHit();
            fishBehaviour.Animator.speed = 1;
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

            // Re-applying the current rotation keeps the body at its angle; position is left to
            // physics.
            FishBehaviour.Rigidbody.MoveRotation(FishBehaviour.Rigidbody.rotation);
        }
    }
}
