/*
 * Stops the hand's animation by clearing the animator's IsPlaying flag on the frame the left mouse
 * button is pressed or released, whichever the inspector-set type selects.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster.UI
{
	public class TutorialHand : MonoBehaviour
	{
		[SerializeField]
		private Type _currentType;

		private Animator _animator;

		private void Awake()
		{
			_animator = GetComponent<Animator>();
		}

		private void Update()
		{
			// This class only ever sets IsPlaying to false.
			if (Input.GetMouseButtonDown(0) && _currentType == Type.Pressed)
			{
				_animator.SetBool("IsPlaying", false);
			}
			if (Input.GetMouseButtonUp(0) && _currentType == Type.Unpressed)
			{
				_animator.SetBool("IsPlaying", false);
			}
		}

		public enum Type
		{
			Pressed,
			Unpressed
		}
	}
}
