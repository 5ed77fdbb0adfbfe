using UnityEngine;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// Install attribution service; the game only waits for it to exist.
    /// </summary>
    public class TenjinManager : MonoBehaviour
    {
        private static TenjinManager _instance;
        public static TenjinManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("TenjinManager");
                    _instance = go.AddComponent<TenjinManager>();
                }

                return _instance;
            }
        }

        void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
