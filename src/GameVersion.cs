/*
 * ScriptableObject asset holding inspector-set version numbers, exposed as a dotted string and a
 * single integer code.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	[CreateAssetMenu(fileName = "GameVersion", menuName = "UF/GameVersion")]
	public class GameVersion : ScriptableObject
	{
		[SerializeField]
		private int _version;
		[SerializeField]
		private int _subVersion;
		[SerializeField]
		private int _build;

		public string Value
		{
			get
			{
				return string.Format("{0}.{1}.{2}", _version, _subVersion, _build);
			}
		}

		public int VersionCode
		{
			// Version 1, subversion 2, build 3 give 10020003; parts stay separate while the
			// subversion is below 1000 and the build below 10000.
			get { return _version * 10000000 + _subVersion * 10000 + _build; }
		}
	}
}
