using UnityEngine;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// Game analytics: events are written to the log.
    /// </summary>
    public class AnalyticsManager : MonoBehaviour
    {
        private static AnalyticsManager _instance;
        public static AnalyticsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("AnalyticsManager");
                    _instance = go.AddComponent<AnalyticsManager>();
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

        public void PressButton(string buttonName)
        {
            Debug.Log("Analytics: button " + buttonName);
        }

        public void ResultFishin(float count, float weight)
        {
            Debug.Log("Analytics: session result " + count + " fish, " + weight + " kg");
        }
    }
}
