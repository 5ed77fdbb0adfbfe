/*
 * Declares a mesh-based skin type that adds nothing to what FishSkin does.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public class FishSkinMesh : FishSkin
    {
    }
}
