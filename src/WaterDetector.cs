/*
 * Compares its object's height with the active lake's water top each frame. It fires the enter or
 * exit handler only when the state changes, so each crossing raises one event. InWater starts
 * false, so an object that begins below the water top fires enter on its first checked frame.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Tells when its object goes below the active lake's water top and when it comes back up.
    /// </summary>
    public class WaterDetector : MonoBehaviour
    {
        private EventHandler _onEnterEventHandler = new EventHandler();
        private EventHandler _onExitEventHandler = new EventHandler();

        public bool InWater { get; private set; }
        public EventHandler OnEnterEventHandler { get { return _onEnterEventHandler; } }
        public EventHandler OnExitEventHandler { get { return _onExitEventHandler; } }

        private void Update()
        {
            if (Main.Instance == null)
            {
                return;
            }

            // A height exactly at the water top counts as out of the water.
            bool inWater = transform.position.y < Main.Instance.ActiveLocation.WaterTop;
            if (inWater == InWater)
            {
                return;
            }

            InWater = inWater;
            if (inWater)
            {
                _onEnterEventHandler.Invoke();
            }
            else
            {
                _onExitEventHandler.Invoke();
            }
        }
    }
}
