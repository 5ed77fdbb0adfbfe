/*
 * Inspector-tuned values for rod motion, which other code reads through read-only properties.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	[System.Serializable]
	public sealed class RodSettings
    {
        [SerializeField]
        private float _upperAngle = 0;
        [SerializeField]
        private float _lowerAngle = 180f;
		[SerializeField]
		private float _castSpeed = 500f;
		[SerializeField]
		private float _swingSpeed = 100f;
        [SerializeField]
        private float _freeSpeed = 70f;
        [SerializeField]
		private float _endFreeAngle = 230f;
		[SerializeField]
		private float _freeReelSpeedRatio= 3f;
        [SerializeField]
		private float _reelSpeedRatio = 6f;

		#region Properties
		/// <summary>
		/// MinAngle returns the field named _upperAngle and MaxAngle the one named _lowerAngle.
		/// FishingRod uses MaxAngle as the main joint's upper limit, so with the defaults the joint
		/// ranges from 0 to 180.
		/// </summary>
		public float MinAngle {
            get {
                return _upperAngle;
            }
        }

        public float MaxAngle {
            get {
                return _lowerAngle;
            }
        }

        public float CastSpeed {
            get {
                return _castSpeed;
            }
        }

		public float SwingSpeed {
            get {
                return _swingSpeed;
            }
        }

		public float FreeSpeed{
			get{
				return _freeSpeed;
			}
		}

        public float EndFreeAngle {
            get {
                return _endFreeAngle;
            }
        }

        public float ReelSpeedRatio {
            get {
                return _reelSpeedRatio;
            }
        }

        public float FreeReelSpeedRatio {
            get {
                return _freeReelSpeedRatio;
            }
        }
        #endregion
    }
}
