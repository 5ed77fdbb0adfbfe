/*
 * Tints a renderer's material by multiplying its original _Color by a palette color. Because the
 * original is stored once at Initialize, repeated SetColor calls start from it again instead of
 * compounding.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
    //Linking the game object to the general color palette and making it the color it is assigned
    public class ColorObject : MonoBehaviour
    {
        protected Material mainMaterial;
        private Color _defaultColor;

        public void Start()
        {
            Initialize();
        }

        public virtual void Initialize()
        {
            try
            {
                // Reading .material gives this renderer its own material instance, so the tint
                // affects only this object.
                mainMaterial = GetComponent<Renderer>().material;
                _defaultColor = mainMaterial.GetColor("_Color");
            }
            catch (Exception e)
            {
                Debug.Log(name + " " + e);
            }
        }

        public virtual void SetColor(Color color)
        {
            if (mainMaterial != null)
            {
                // Only RGB is multiplied; alpha is kept from the default color. For example,
                // default (1, 0.5, 0.5) tinted by (0.5, 1, 1) gives (0.5, 0.5, 0.5).
                Color resultColor = new Color(_defaultColor.r * color.r, _defaultColor.g * color.g, _defaultColor.b * color.b, _defaultColor.a);
                mainMaterial.SetColor("_Color", resultColor);
            }
        }
    }
}
