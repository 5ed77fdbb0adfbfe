/*
 * Unity component that exposes an inspector-set FishingRod and lets callers assign its Rigidbody2D
 * body and HingeJoint2D hand.
 */
namespace UltimateFishmaster
{
    using UnityEngine;

    public class RodBehaviour : MonoBehaviour
    {
        [SerializeField]
        private FishingRod _fishingRod;

        public FishingRod Rod
        {
            get { return _fishingRod; }
        }

        /// <summary>
        /// Both setters write into the serialized rod, which must already be assigned.
        /// </summary>
        public void SetRigidbody(Rigidbody2D rigidbody2D)
        {
            _fishingRod.Body = rigidbody2D;
        }

        public void SetJoint(HingeJoint2D joint2D)
        {
            _fishingRod.Hand = joint2D;
        }
    }
}
