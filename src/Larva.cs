using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// A larva in the water (needs a trigger collider): an empty lure touching it takes it and
    /// gets its bonus.
    /// </summary>
    public class Larva : MonoBehaviour
    {
        [SerializeField] private bool _isToxic;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            LureBehaviourBase lure = collision.GetComponent<LureBehaviourBase>();
            if (lure == null || !lure.IsEmpty)
            {
                return;
            }

            if (_isToxic)
            {
                lure.SetToxicLarveBonus();
            }
            else
            {
                lure.SetLarveBonus();
            }
            AudioManager.Instance.PlayCatchLarva();
            Destroy(gameObject);
        }
    }
}
