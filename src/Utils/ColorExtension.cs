using System;
using UnityEngine;

namespace UltimateFishmaster.Utils
{
    public static class ColorExtension
    {
        /// <summary>
        /// Reads a sheet colour, "RRGGBB" in hex, as an opaque colour.
        /// </summary>
        public static Color ToColorRGB(this string hex)
        {
            int rgb = Convert.ToInt32(hex, 16);
            return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        }

        /// <summary>
        /// "RRGGBB" in hex, without '#'; alpha is left out.
        /// </summary>
        public static string ToHexRGB(this Color color)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}", Mathf.RoundToInt(color.r * 255), Mathf.RoundToInt(color.g * 255), Mathf.RoundToInt(color.b * 255));
        }
    }
}
