/*
 * Declares an empty component with no fields or behaviour of its own.
 */
namespace UltimateFishmaster
{
    using UnityEngine;

	public sealed class DieTrigger : MonoBehaviour
	{
	}
}
