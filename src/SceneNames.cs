/*
 * Scene names, each with its text name in a Description attribute.
 */
using System.ComponentModel;

namespace UltimateFishmaster
{
    public enum SceneNames
    {
        [Description("game")]
        Game
    }
}
