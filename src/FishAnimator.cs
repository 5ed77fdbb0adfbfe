/*
 * Exposes the fish's Animator and facing, turns the fish by mirroring its root, and passes mouth
 * opening and closing on to its FishMouth.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Sits on the fish's root: turning flips the root's localScale.x, positive facing right.
    /// </summary>
    public class FishAnimator : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private FishMouth _mouth;

        public Animator Animator { get { return _animator; } }
        public bool IsRightDirection { get { return transform.localScale.x > 0; } }

        public void Turn(float direction)
        {
            Vector3 scale = transform.localScale;
            // Keeps the scale's size and takes only the sign of direction: scale.x 1.5 with
            // direction -3 gives -1.5, and Mathf.Sign gives 1 for 0, so zero faces right.
            scale.x = Mathf.Abs(scale.x) * Mathf.Sign(direction);
            transform.localScale = scale;
        }

        public void MouthOpen()
        {
            _mouth.Open();
        }

        public void MouthClose()
        {
            _mouth.Close();
        }

        public void FightStop()
        {
            _animator.SetBool("IsFight", false);
        }
    }
}
