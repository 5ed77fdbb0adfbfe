/*
 * Builds a fish's look from its settings by picking sprites and textures from SkinData, and can
 * clip every part to a mask texture. Initialize has to run first. It creates the body and
 * background materials, assigns each part's sprite and, when masking is on, writes the mask size
 * and texture into all six materials. When masking is on it also places the mask. After that,
 * LateUpdate recomputes the mask offset from the transform's world position every frame while both
 * flags are set, so the mask follows the fish as it moves.
 */
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    public class FishSkinSprite : FishSkin
    {
        #region Fields

        [SerializeField]
        private bool _isEnableMask;
        [SerializeField]
        private bool _isUpdatePositions;
        [SerializeField]
        private Texture2D _mask;
        [SerializeField]
        private SpriteRenderer _bg;
        [SerializeField]
        private Color _colorBg;
        [SerializeField]
        private float _radius = 1.5f;

        #endregion

        #region Methods

        public override void Initialize(FishSettings fishSettings)
        {
            base.Initialize(fishSettings);
            _bg.enabled = _isEnableMask;

            // The settings' type numbers start at 1, so a bodyType of 3 selects index 2 in every
            // SkinData collection used here.
            Texture2D bodyTexture = SkinData.Body.GetTextureByIndex(fishSettings.bodyType - 1);
            Color bodyColor = fishSettings.bodyColor.ToColorRGB();
            Texture2D detailsTexture = SkinData.BodyDetails.GetTextureByIndex(fishSettings.textureType - 1);
            Color detailsColor = fishSettings.textureColor.ToColorRGB();

            Body.material = CreateBodyMaterial(bodyTexture, bodyColor, detailsTexture, detailsColor);

            // The background gets a new material built from the inherited bodyShader, with the
            // mask texture as its main texture tinted by _colorBg.
            var bgMat = new Material(bodyShader);
            bgMat.SetTexture("_MainTex", _mask);
            bgMat.SetColor("_Color", _colorBg);
            _bg.material = bgMat;

            (Body as SpriteRenderer).sprite = SkinData.Body.GetSpriteByIndex(fishSettings.bodyType - 1);
            (Tail as SpriteRenderer).sprite = SkinData.Tail.GetSpriteByIndex(fishSettings.tailType - 1);
            (FinSideRight as SpriteRenderer).sprite = SkinData.SideFinRight.GetSpriteByIndex(fishSettings.finSideType - 1);
            (FinSideLeft as SpriteRenderer).sprite = SkinData.SideFinLeft.GetSpriteByIndex(fishSettings.finSideType - 1);
            (FinUp as SpriteRenderer).sprite = SkinData.UpFin.GetSpriteByIndex(fishSettings.finUpType - 1);

            // Mask values are written only when masking is on; otherwise the background stays
            // hidden and the part materials keep their own values.
            if (_isEnableMask)
            {
                _bg.material.SetFloat("_MaskSize", _radius);
                Body.material.SetFloat("_MaskSize", _radius);
                Tail.material.SetFloat("_MaskSize", _radius);
                FinSideLeft.material.SetFloat("_MaskSize", _radius);
                FinSideRight.material.SetFloat("_MaskSize", _radius);
                FinUp.material.SetFloat("_MaskSize", _radius);

                _bg.material.SetTexture("_MaskTex", _mask);
                Body.material.SetTexture("_MaskTex", _mask);
                Tail.material.SetTexture("_MaskTex", _mask);
                FinSideLeft.material.SetTexture("_MaskTex", _mask);
                FinSideRight.material.SetTexture("_MaskTex", _mask);
                FinUp.material.SetTexture("_MaskTex", _mask);

                UpdatePositionDetails();
            }
        }

        public void UpdatePositionDetails()
        {
            UpdatePosition(_bg.material);
            UpdatePosition(Body.material);
            UpdatePosition(Tail.material);
            UpdatePosition(FinSideLeft.material);
            UpdatePosition(FinSideRight.material);
            UpdatePosition(FinUp.material);
        }

        /// <summary>
        /// Turns the world position into a mask offset scaled by the mask size. With _radius 1.5
        /// and x at 2, pos.x = -2 * 1.5 + 0.5 = -2.5, and at the origin both components are 0.5.
        /// Because _MaskSize is rewritten from _radius first, a changed radius takes effect on the
        /// next update.
        /// </summary>
        private void UpdatePosition(Material mat)
        {
            Vector4 pos = new Vector4();
            mat.SetFloat("_MaskSize", _radius);
            float MaskSize = mat.GetFloat("_MaskSize");
            pos.x = -transform.position.x * MaskSize + 0.5f;
            pos.y = -transform.position.y * MaskSize + 0.5f;

            mat.SetVector("_MaskPos", pos);
        }

        /// <summary>
        /// Runs after every Update, so the offset uses the fish's final position for the frame.
        /// </summary>
        private void LateUpdate()
        {
            if (_isUpdatePositions && _isEnableMask)
            {
                UpdatePositionDetails();
            }
        }

        #endregion
    }
}
