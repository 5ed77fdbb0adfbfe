/*
 * Waits a delay before each follow, then sends the camera back toward its start x while the lure
 * is not empty and follows the hook again while it is empty.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public class ReturningCamera : GameCamera
	{
		private float _time;
		private float _delayTime        = 0.6f;
		protected bool _isEmptyHook     = true;

		protected void SetDelayToBackTime(float delay)
		{
			_delayTime = delay;
		}

		protected override void UpdatePosition()
		{
			_time += Time.deltaTime;

			if (_time > _delayTime)
			{
				UpdateCameraPositionWithComeback();
			}
		}

		private void UpdateCameraPositionWithComeback()
		{
			if (ChangeState())
			{
				return;
			}

			if (!ActiveLure.IsEmpty)
			{
				ComeBack();
			}
			else
			{
				FollowToHook();
			}
		}

		private void ComeBack()
		{
			var lerp = Mathf.Clamp(Time.deltaTime, 0, 1);
			transform.position = new Vector3(Mathf.Lerp(transform.position.x, startCameraPosition.x, lerp),
				transform.position.y, transform.position.z);
		}

		protected bool ChangeState()
		{
			if (_isEmptyHook != ActiveLure.IsEmpty)
			{
				_isEmptyHook = ActiveLure.IsEmpty;
				// Becoming empty sets the timer to the delay so following resumes on the next
				// frame, while becoming non-empty restarts the delay before the return begins.
				// Resetting xPosition and cameraPosition makes the next follow start from where
				// the camera is.
				_time = _isEmptyHook ? _delayTime : 0;
				xPosition = 0;
				cameraPosition = transform.position;
				return true;
			}

			return false;
		}
	}
}
