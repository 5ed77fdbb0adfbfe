/*
 * Shared base for fish states. It holds the fish behaviour, and on construction it clears hit
 * tracking, closes the mouth, clears eye targets and subscribes ChangeDirection to wall hits.
 * Subclasses implement Update, which the state manager calls once per frame.
 */
using UnityEngine;

namespace UltimateFishmaster
{

    public abstract class FishStateBase
    {
        private FishBehaviourBase _fishBehaviour;

        public abstract void Update();

        public FishStateBase(FishBehaviourBase fishBehaviour)
        {
            _fishBehaviour = fishBehaviour;

            if (_fishBehaviour != null)
            {
                _fishBehaviour.ClearBgHit();
                _fishBehaviour.OnHitBgEventHandler.AddListener(ChangeDirection);
                _fishBehaviour.MouthClose();

                foreach (var eye in FishBehaviour.Eyes)
                {
                    eye.SetTarget(null);
                }
            }
        }

        public FishBehaviourBase FishBehaviour
        {
            get { return _fishBehaviour; }
        }

        public float Direction
        {
            get
            {
                if (FishBehaviour != null)
                {
                    // Facing is read from the sign of localScale.x; a zero scale counts as left.
                    return FishBehaviour.transform.localScale.x > 0 ? 1 : -1;
                }
                return 1;
            }
        }

        protected virtual void ChangeDirection(bool isLeftWall)
        {
            // Hitting the left wall turns the fish right and hitting the right wall turns it left.
            // Velocity is zeroed so the fish does not keep pressing into the wall.
            float direction = isLeftWall ? 1 : -1;
            FishBehaviour.Turn(direction);
            FishBehaviour.Rigidbody.velocity = Vector2.zero;
        }
    }
}
