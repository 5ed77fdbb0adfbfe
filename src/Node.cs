/*
 * Rope segment that follows the lure in water. Awake adds a water detector, caches its Rigidbody2D
 * and DistanceJoint2D, and disables the joint until ConnectTo links it to a body. On entering
 * water its velocity is scaled by the lure's SinkDownSpeed, and while in water each physics step
 * copies the lure's gravity scale.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public sealed class Node : MonoBehaviour
	{
		public Rigidbody2D Rigidbody {
			get;
			private set;
		}

		public DistanceJoint2D Joint {
			get;
			private set;
		}

		LureBehaviourBase _activeLure;
		WaterDetector _waterDetector;
		float _defaultGravity;
		bool _inWater;

		public bool IsConnected {
            get {
				return Joint.connectedBody != null;
			}
		}

		LureBehaviourBase ActiveLure {
			get {
				if (_activeLure == null) {
					_activeLure = Main.Instance.ActiveLure;
				}
				return _activeLure;
			}
		}

        void Awake ()
        {
			_waterDetector = gameObject.AddComponent<WaterDetector> ();
			_waterDetector.OnEnterEventHandler.AddListener (OnEnterWater);
			_waterDetector.OnExitEventHandler.AddListener (OnExitWater);
			
			Rigidbody = GetComponent<Rigidbody2D> ();
			_defaultGravity = Rigidbody.gravityScale;
			Joint = GetComponent<DistanceJoint2D> ();
            Joint.enabled = false;
		}

		void OnEnterWater ()
		{
			_inWater = true;
			// A SinkDownSpeed of 0.5, for example, halves the speed at entry.
			Rigidbody.velocity *= ActiveLure.SinkDownSpeed;
		}

		void OnExitWater ()
		{
			_inWater = false;
		}

		public void ConnectTo (Rigidbody2D rigidbody)
		{
            Joint.enabled = true;
			Joint.connectedBody = rigidbody;
		}

		public void Disconnect ()
		{
			Joint.connectedBody = null;
			Joint.enabled = false;
		}

        void FixedUpdate ()
		{
			if (Main.Instance != null && !Main.Instance.IsGame) {
				return;
			}
			// Out of water, the segment returns to the gravity scale it had at Awake.
			Rigidbody.gravityScale = _inWater ? ActiveLure.Rigidbody.gravityScale : _defaultGravity;
        }
	}
}
