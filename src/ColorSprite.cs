/*
 * Tints a sprite by multiplying the renderer's colour, captured at the first non-white tint, by
 * the given colour, always keeping the captured alpha.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public class ColorSprite : ColorObject
    {
        private Color _defaultColorSprite;
        private SpriteRenderer _spriteRenderer;
        private bool _isInitialized;
        private Color newColor;

        /// <summary>
        /// Caches the renderer on first access; while none is found, the lookup repeats on every
        /// access.
        /// </summary>
        private SpriteRenderer SpriteRenderer
        {
            get
            {
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }

                return _spriteRenderer;
            }
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Example: a captured colour (1, 0.8, 0.6, 1) tinted with (0.5, 0.5, 1) becomes (0.5, 0.4,
        /// 0.6, 1). The alpha of the tint is ignored.
        /// </summary>
        public override void SetColor(Color color)
        {
            newColor = color;
            // White before any tint is skipped; after one, white multiplies back to the starting colour.
            if (color == Color.white && !_isInitialized) return;

            if (!_isInitialized)
            {
                _isInitialized = true;

                if (SpriteRenderer != null)
                {
                    // The baseline is read only once, so colour changes made to the renderer
                    // elsewhere are overwritten by the next SetColor.
                    _defaultColorSprite = SpriteRenderer.color;
                }
            }

            if (SpriteRenderer != null)
            {
                SpriteRenderer.color = new Color(_defaultColorSprite.r * color.r,
                    _defaultColorSprite.g * color.g, _defaultColorSprite.b * color.b, _defaultColorSprite.a);
            }
        }
    }
}
