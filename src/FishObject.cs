/*
 * Holds serialized transforms for a fish's animator and mesh parts and exposes the animator and
 * body parts. Each part resolves its typed component from its transform lazily and caches it.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
	public class FishObject : MonoBehaviour
	{
		[SerializeField]
		private AnimatorPart _animator;

        [SerializeField]
        private MeshRendererPart _body;

		[SerializeField]
		private MeshRendererPart _tail;

		[SerializeField]
		private MeshRendererPart _leftFin;

		[SerializeField]
		private MeshRendererPart _rightFin;

		[SerializeField]
		private MeshRendererPart _upFin;

        [SerializeField]
        private MeshRendererPart _mouth;

	    public AnimatorPart Animator
	    {
	        get { return _animator; }
	    }
        
        public MeshRendererPart Body
	    {
	        get { return _body; }
	    }

		[Serializable]
		public sealed class AnimatorPart : Part<Animator>
		{
		}
        
        [Serializable]
        public sealed class MeshRendererPart : Part<MeshRenderer>
		{
		}

		/// <summary>
		/// Pairs a serialized Transform with a typed component lookup; the sealed subclasses fix T
		/// to Animator or MeshRenderer.
		/// </summary>
		[Serializable]
		public abstract class Part<T> where T : Component
        {
		    [SerializeField]
            private Transform _transform;

            private T _component;

            public T Component
            {
                get
                {
                    // Retries the lookup on each access while the result is still null, for
                    // example when the transform has no T; a missing transform yields null.
                    if (_transform != null && _component == null)
                    {
                        _component = _transform.GetComponent<T>();
                    }
                    
                    return _component;
                }
            }
        }
	}
}
