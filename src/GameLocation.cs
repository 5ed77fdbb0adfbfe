/*
 * An asset holding a lake's length and water levels, a water trigger collider found in the scene
 * on first use, and a water bonus manager that Loading starts.
 */
using UnityEngine;
namespace UltimateFishmaster
{
    [CreateAssetMenu(fileName = "GameLocation", menuName = "UF/GameLocation")]
    public sealed class GameLocation : ScriptableObject
    {
        [SerializeField]
        private float _length;
        [SerializeField]
        private float _waterTop;
        [SerializeField]
        private float _waterDepth;
        [SerializeField]
        private WaterBonusManager _waterBonusManager;

        private Collider _waterCollider;

        public float Length { get { return _length; } }
        public float WaterTop { get { return _waterTop; } }
        public float WaterDepth { get { return _waterDepth; } }
        public Collider WaterCollider
        {
            get
            {
                // The collider is found by object name on first use and cached. A scene without an
                // object of that name makes the lookup fail.
                if (_waterCollider == null)
                {
                    _waterCollider = GameObject.Find("Water3DTrigger").transform.GetComponent<BoxCollider>();
                }
                return _waterCollider;
            }
        }

        public void Loading()
        {
            _waterBonusManager.Load();
        }
    }
}
