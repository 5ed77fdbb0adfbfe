/*
 * Game layers, each with its text name in a Description attribute.
 */
using System.ComponentModel;

namespace UltimateFishmaster
{
    public enum GameLayers
    {
        [Description("ignoreShading")]
        IgnoreShading
    }
}
