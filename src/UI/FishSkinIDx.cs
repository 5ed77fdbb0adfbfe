/*
 * Sets up a fish portrait in two steps. The base skin is filled from the fish settings first.
 * Then, if IsUnknown was set, the body (including its details), tail and fins are overwritten with
 * one flat colour, and the optional name label shows "?" instead of the localized name.
 */
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A fish portrait in the lists. An unknown fish is drawn as a silhouette and named "?".
    /// </summary>
    public class FishSkinIDx : FishSkin
    {
        #region Fields

        [SerializeField]
        private Color _unknownColor = Color.black;

        [SerializeField]
        private Text _nameLabel = default;

        #endregion

        #region Properties

        /// <summary>
        /// Read only inside Initialize, so set it before that call; changing it afterwards
        /// recolours nothing.
        /// </summary>
        public bool IsUnknown { get; set; }

        #endregion

        #region Methods

        public override void Initialize(FishSettings fishSettings)
        {
            base.Initialize(fishSettings);

            if (IsUnknown)
            {
                Body.material.SetColor("_Color", _unknownColor);
                Body.material.SetColor("_ColorDetails", _unknownColor);
                Tail.material.SetColor("_Color", _unknownColor);
                FinSideLeft.material.SetColor("_Color", _unknownColor);
                FinSideRight.material.SetColor("_Color", _unknownColor);
                FinUp.material.SetColor("_Color", _unknownColor);
            }

            // The name label is optional.
            if (_nameLabel != null)
            {
                // The localization key is "Fish_" followed by the settings id.
                _nameLabel.text = IsUnknown ? "?" : Main.Instance.Localization.Get("Fish_" + fishSettings.id);
            }
        }

        #endregion
    }
}
