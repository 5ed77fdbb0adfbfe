/*
 * Switches off a fish's animator, puppet rig and behaviour when its InvisibleRenderer reports it
 * off-screen, and switches them back on when it becomes visible. Unhooked fish are also stopped
 * and put to sleep while invisible, while hooked fish keep their physics running. Sorting order
 * and layer changes are applied to every child sprite renderer and Puppet2D sorting renderer,
 * which are collected on first use.
 */
using Puppet2D;
using UnityEngine;
using UltimateFishmaster;

namespace UltimateFishmaster
{
	public class FishRenderer : MonoBehaviour
	{
		[SerializeField]
        private Puppet2D_GlobalControl _puppetController;

        [SerializeField]
		private Animator _animator;

        [SerializeField]
        private Rigidbody2D _rigidbody;

        [SerializeField]
        private FishBehaviourBase _behaviour;

        [SerializeField]
        private InvisibleRenderer _renderer;

		private SpriteRenderer[] _childComponents;
		private MonoBehaviour[] _otherComponents;

		public bool IsVisible { get; private set;}

		private void Awake()
		{
			_renderer.OnInvisibleEventHandler.AddListener(OnInvisible);
			_renderer.OnVisibleEventHandler.AddListener(OnVisible);
		}

		private void OnInvisible()
		{
			_animator.enabled = false;
			_puppetController.enabled = false;
			// Disabling the behaviour stops its Update, including the upward nudge below water
			// depth.
			_behaviour.enabled = false;
			if (!_behaviour.IsOnHook)
			{
				_rigidbody.velocity = Vector2.zero;
				_rigidbody.Sleep();
			}

			IsVisible = false;
		}

		private void OnVisible()
		{
			_animator.enabled = true;
			_puppetController.enabled = true;
			_behaviour.enabled = true;
			_rigidbody.WakeUp();
			IsVisible = true;
		}

		private void OnDestroy()
		{
			if (_renderer != null)
			{
				_renderer.OnInvisibleEventHandler.RemoveListener(OnInvisible);
				_renderer.OnVisibleEventHandler.RemoveListener(OnVisible);
			}
		}

		/// <summary>
		/// The offset is scaled by 10, so an offset of 2 adds 20 to each renderer's current order;
		/// repeated calls accumulate.
		/// </summary>
		public void SetSortingOrderOffset(int offset)
		{
			InitializeComponents();
			for (int i = 0; i < _childComponents.Length; i++)
			{
				_childComponents[i].sortingOrder += offset * 10;
			}

			for (int i = 0; i < _otherComponents.Length; i++)
			{
				if (_otherComponents[i] as Puppet2D_SortingLayer != null)
				{
					(_otherComponents[i] as Puppet2D_SortingLayer).gameObject.GetComponent<Renderer>().sortingOrder += offset * 10;
				}
			}
		}

		/// <summary>
		/// Looks up the layer ID once per renderer and applies it to sprites and Puppet2D renderers
		/// alike.
		/// </summary>
		public void SetSortingLayer(string layerName)
		{
			InitializeComponents();
			for (int i = 0; i < _childComponents.Length; i++)
			{
				_childComponents[i].sortingLayerID = SortingLayer.NameToID(layerName);
			}

			for (int i = 0; i < _otherComponents.Length; i++)
			{
				if (_otherComponents[i] as Puppet2D_SortingLayer != null)
				{
					(_otherComponents[i] as Puppet2D_SortingLayer).gameObject.GetComponent<Renderer>().sortingLayerID = SortingLayer.NameToID(layerName);
				}
			}
		}

		private void InitializeComponents()
		{
			if (_childComponents == null)
			{
				// Collected once, inactive children included; children added later are not picked
				// up.
				_childComponents = transform.GetComponentsInChildren<SpriteRenderer>(true);
				_otherComponents = transform.GetComponentsInChildren<Puppet2D_SortingLayer>(true);
            }
        }
	}
}
