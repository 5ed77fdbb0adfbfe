/*
 * Represents the mouth with two child objects, closed and open. Each call leaves exactly one of
 * them active, and Start begins closed.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    //Opens and closes the mouth of a fish
    public class FishMouth : MonoBehaviour
    {
        [SerializeField] private Transform _closeMouth;
        [SerializeField] private Transform _openMouth;

        private void Start()
        {
            Close();
        }

        /// <summary>
        /// Both references must be assigned in the inspector, or these calls fail.
        /// </summary>
        public void Open()
        {
            _closeMouth.gameObject.SetActive(false);
            _openMouth.gameObject.SetActive(true);
        }

        public void Close()
        {
            _closeMouth.gameObject.SetActive(true);
            _openMouth.gameObject.SetActive(false);
        }
    }
}
