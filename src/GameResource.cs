/*
 * Pairs a serialized string id with a prefab reference and orders instances by id, so collections
 * of resources can be sorted.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
	[Serializable]
	public class GameResource : IComparable
	{
		[SerializeField] private string     _id;
		[SerializeField] private GameObject _gameObject;

		public string Id
		{
			get { return _id; }
		}

		public GameObject Prefab
		{
			get { return _gameObject; }
		}

		public GameResource()
		{
		}

		public GameResource(string id)
		{
			_id = id;
		}

		#region Implementation of IComparable

		/// <summary>
		/// Null sorts before any resource; any object that is not a GameResource throws
		/// ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			else
			{
				var other = obj as GameResource;
				if (other != null)
				{
					return Id.CompareTo(other.Id);
				}
				else
				{
					throw new ArgumentException("Object is not a GameItem");
				}
			}
		}

		#endregion
	}
}
