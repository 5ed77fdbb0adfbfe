/*
 * Turns Unity's visibility callbacks for this object's renderer into two event handlers that other
 * code can subscribe to.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public class InvisibleRenderer : MonoBehaviour
	{
		private Renderer      _renderer;
		private EventHandler  _onInvisibleEventHandler = new EventHandler();
		private EventHandler  _onVisibleEventHandler = new EventHandler();

		public EventHandler OnInvisibleEventHandler
		{
			get { return _onInvisibleEventHandler; }
		}

		public EventHandler OnVisibleEventHandler
		{
			get { return _onVisibleEventHandler; }
		}

		private void Start()
		{
			_renderer = GetComponent<Renderer>();

			// Raises the event matching the current visibility so listeners learn the initial
			// state; without a Renderer no initial event is raised.
			if (_renderer != null)
			{
				if (_renderer.isVisible)
				{
					OnBecameVisible();
				}
				else
				{
					OnBecameInvisible();
				}
			}
		}

		private void OnBecameInvisible()
		{
			_onInvisibleEventHandler.Invoke();
		}

		private void OnBecameVisible()
		{
			_onVisibleEventHandler.Invoke();
		}
	}
}
