// Stand-in for Puppet2D: the two behaviours the fish carry, with no logic.
using UnityEngine;

namespace Puppet2D
{
    public class Puppet2D_GlobalControl : MonoBehaviour
    {
    }

    public class Puppet2D_SortingLayer : MonoBehaviour
    {
    }
}
