/*
 * Serializable holder for a warning popup's container, OK button and text label. Callers such as
 * the shop read these to toggle the popup and wire its button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster
{
	[System.Serializable]
	public class WarningWindow
	{
        [SerializeField]
        private Transform _container;
        public Transform Container { get { return _container; } }

        [SerializeField]
        private Button _ok;
        public Button Ok { get { return _ok; } }

        [SerializeField]
        private Text _label;
        public Text Label { get { return _label; } }
	}
}
