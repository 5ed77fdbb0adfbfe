/*
 * A scene component that holds the serialized fish generator and exposes it to GameData.
 */
using UnityEngine;
namespace UltimateFishmaster
{
    public class FishManager : MonoBehaviour
    {
        [SerializeField]
        private FishGenerator _fishGenerator;

        public FishGenerator Generator { get { return _fishGenerator; } }
    }
}
