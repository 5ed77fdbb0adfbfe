/*
 * Tints the material's "_ColorDetails" colour after the base ColorObject tint. The value read at
 * Initialize is multiplied by the tint, keeping its alpha.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public class MultiTextureColorObject : ColorObject
    {
        private Color _defaultColorTexture;

        public override void Initialize()
        {
            base.Initialize();

            // If the material is missing or the read throws, the default colour stays at its zero
            // value, so later tints give black, transparent details.
            try
            {
                if (mainMaterial != null)
                {
                    _defaultColorTexture = mainMaterial.GetColor("_ColorDetails");
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log(name + " " + ex);
            }
        }

        /// <summary>
        /// Example: a default of (0.8, 0.6, 0.4, 1) tinted with (0.5, 0.5, 0.5) writes (0.4, 0.3,
        /// 0.2, 1).
        /// </summary>
        public override void SetColor(Color color)
        {
            base.SetColor(color);

            if (mainMaterial != null)
            {
                Color convertColor = new Color
                (
                    _defaultColorTexture.r * color.r,
                    _defaultColorTexture.g * color.g,
                    _defaultColorTexture.b * color.b,
                    _defaultColorTexture.a
                );

                mainMaterial.SetColor("_ColorDetails", convertColor);
            }
        }
    }
}
