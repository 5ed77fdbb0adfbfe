/*
 * A serialized RectArea that carries its own collider, a fish count and area and distance
 * categories; Initialize builds the rectangle from that collider through the base Initialize.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
	[Serializable]
	public sealed class SpawnArea : RectArea
	{
		public enum AreaType
		{
			Top,
			Middle,
			Down,
			Bottom
		}

		public enum DistanceType
		{
			Close,
			Far
		}

		[SerializeField] private BoxCollider2D _spawnRect;
		[SerializeField] private int           _countFish;
		[SerializeField] private AreaType      _type;
		[SerializeField] private DistanceType  _distanceType;

		public int CountFish
		{
			get { return _countFish; }
			set { _countFish = value; }
		}

		public AreaType Type
		{
			get { return _type; }
		}

		public DistanceType Distance
		{
			get { return _distanceType; }
		}

		public void Initialize()
		{
			Initialize(_spawnRect);
		}
	}
}
