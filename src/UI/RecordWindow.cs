/*
 * Shows the best saved catch count and weight in a window. Initialize hides the window and wires
 * the OK button to Hide, and Show reactivates the root and reads both records from the save each
 * time it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Data;
using Telbetor;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [System.Serializable]
    public class RecordWindow
    {
        [SerializeField]
        private Transform _root;
        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Text _countLabel;
        [SerializeField]
        private Text _weightLabel;

        public void Initialize()
        {
            Hide();
            _okButton.onClick.AddListener(Hide);
        }

        public void Hide()
        {
            _root.gameObject.SetActive(false);
        }

        public void Show()
        {
            _root.gameObject.SetActive(true);

            var kgText = Main.Instance.Localization.Get("Kg");
            var record = Main.Instance.Save.LoadWeightOfCatchedRecord();
            var count  = Main.Instance.Save.LoadNumberOfCatchedRecord();

            _countLabel.text  = count.ToString();
            // Weight is formatted to two decimals and followed by the localized unit text, e.g.
            // 12.3456 becomes 12.35.
            _weightLabel.text = record.ToString("f2") + " " + kgText;
        }
    }
}
