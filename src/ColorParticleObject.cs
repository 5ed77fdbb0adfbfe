/*
 * Particle variant that writes the current effects color directly to _TintColor, with no
 * multiplication by a stored default.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    //Same as ColorObject but for particles
    public sealed class ColorParticleObject : ColorObject
    {
        public override void Initialize()
        {
            var particleRenderer = GetComponent<Renderer>();
            if (particleRenderer != null)
            {
                // If no renderer is found, mainMaterial stays null and SetColor then does nothing.
                mainMaterial = particleRenderer.material;
            }
            UpdateColor();
        }

        public void UpdateColor()
        {
            // Reads the palette from Main.Instance, so that must exist whenever this is called.
            SetColor(Main.Instance.Data.Effects.CurrentColor);
        }

        public override void SetColor(Color color)
        {
            if (mainMaterial != null)
            {
                mainMaterial.SetColor("_TintColor", color);
            }
        }
    }
}
