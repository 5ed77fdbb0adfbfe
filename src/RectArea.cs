/*
 * Builds a world-space Rect from a BoxCollider2D by adding the collider's size and offset to its
 * transform position, and picks random points inside such a rect.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
	[Serializable]
	public class RectArea
	{
		private Rect _area;

		public Rect Value
		{
			get { return _area; }
		}

		public RectArea()
		{
		}

		public void Initialize(BoxCollider2D rect)
		{
			_area = Calculate(rect);
		}

		private static Rect Calculate(BoxCollider2D collider)
		{
			if (collider != null)
			{
				var transformPosition = collider.transform.position;
				// Example: position (2,0), size (4,2) and offset (1,0) give xMin 1 and yMin -1, a
				// rect spanning x 1..5 and y -1..1.
				float xMin = transformPosition.x - collider.size.x / 2 + collider.offset.x;
				float yMin = transformPosition.y - collider.size.y / 2 + collider.offset.y;

				return new Rect(xMin,
					yMin,
					collider.size.x, collider.size.y);
			}

			// A null collider yields Rect.zero.
			return Rect.zero;
		}

		public static Vector2 GetRandomPosition(BoxCollider2D collider)
		{
			var rect = Calculate(collider);
			return new Vector2(UnityEngine.Random.Range(rect.xMin, rect.xMax), UnityEngine.Random.Range(rect.yMin, rect.yMax));
		}
	}
}
