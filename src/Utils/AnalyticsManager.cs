using UnityEngine;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// Game analytics: events are written to the log.
    /// </summary>
    public class AnalyticsManager : Singleton<AnalyticsManager>
    {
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
