/*
 * Extends the returning camera with vertical following and zoom. With an empty lure it follows in
 * x as GameCamera does and eases y toward the lure between a water depth limit and the starting
 * top edge. With a non-empty lure it keeps that behaviour while the lure is right of the start x
 * and within the default view height; otherwise it eases the orthographic size out so the lure
 * fits, shifting the camera so its right and top edges stay where they started. Initialize must
 * run first, since it records the default sizes and position.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public class ScaleCamera : ReturningCamera
	{
		private const float DefaultOrtoSize = 7.68f;
		
		private float _defaultHalfScreenWidth;
		private float _defaultHalfScreenHeight;
		private float _defaultPositionY;
		private float _ortoWidth;
		private float _ortoHeight;
		
		public override void Initialize()
		{
			base.Initialize();
			_defaultHalfScreenWidth = GetHalfScreenWidth();
			_defaultHalfScreenHeight = GetHalfScreenHeight();
			_defaultPositionY = targetCamera.transform.position.y;
			// Half screen width per unit of orthographic size; if the default half width is 7.68
			// this is 1, so a lure 20 units away asks for a size of 20.
			_ortoWidth = _defaultHalfScreenWidth / DefaultOrtoSize;
			_ortoHeight = _defaultHalfScreenHeight / DefaultOrtoSize;
			SetDelayToBackTime(0);
		}

		protected float GetHalfScreenHeight()
		{
			var pointA = targetCamera.ScreenToWorldPoint(Vector3.zero);
			var pointB = targetCamera.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 0));
			return (pointB - pointA).y;
		}

		protected override void UpdatePosition()
		{
			if (ChangeState())
			{
				return;
			}

			if (ActiveLure.IsEmpty)
			{
				SimpleMove();
				return;
			}

			MovingWithScale();
		}

		private void MovingWithScale()
		{
			var activeLurePosition = ActiveLure.Position;
			
			var height = Mathf.Abs(startCameraPosition.y - activeLurePosition.y);
			var ortoInHeight = height / _ortoHeight;

			if (activeLurePosition.x > startCameraPosition.x && ortoInHeight <= DefaultOrtoSize)
			{
				base.UpdatePosition();

				var currentHalfScreenHeight = GetHalfScreenHeight();
				// playingHeight lowers the centre as the view grows so the top edge stays at the
				// default top, and lowerHeight keeps the bottom edge no lower than the location's
				// water depth.
				var playingHeight = _defaultPositionY - (currentHalfScreenHeight - _defaultHalfScreenHeight);
				var lowerHeight = Main.Instance.ActiveLocation.WaterDepth + currentHalfScreenHeight;

				var yPosition = Mathf.Clamp(
					Mathf.Lerp(targetCamera.transform.position.y, ActiveLure.Position.y, Time.deltaTime * Speed),
					lowerHeight, playingHeight);

				transform.position = new Vector3(cameraPosition.x, yPosition, startCameraPosition.z);
			}
			else if (!ActiveLure.IsEmpty)
			{
				var width = Mathf.Abs(startCameraPosition.x - activeLurePosition.x);
				var ortoInWidth = width / _ortoWidth;
				// The larger of the two needs wins, and the size is clamped between the default
				// and 15.36, twice the default.
				var decision = Mathf.Max(ortoInWidth, ortoInHeight);
				targetCamera.orthographicSize = Mathf.Lerp(targetCamera.orthographicSize
					, Mathf.Clamp(decision, DefaultOrtoSize, 15.36f), Time.deltaTime * Speed / 4);
				// x is start x minus the extra half width, so the right edge stays at start x plus
				// the default half width; y keeps the top edge in place the same way.
				targetCamera.transform.position = Vector3.Lerp(targetCamera.transform.position, new Vector3(
					startCameraPosition.x - (GetHalfScreenWidth() - _defaultHalfScreenWidth),
					_defaultPositionY - (GetHalfScreenHeight() - _defaultHalfScreenHeight),
					targetCamera.transform.position.z), Time.deltaTime * Speed / 3);
			}
		}

		private void SimpleMove()
		{
			float currentHalfScreenHeight = GetHalfScreenHeight();
			float playingHeight = _defaultPositionY - (currentHalfScreenHeight - _defaultHalfScreenHeight);
			float lowerHeight = Main.Instance.ActiveLocation.WaterDepth + currentHalfScreenHeight;
			// The clamps are recomputed from the current half width each frame, so a wider view
			// narrows the range the camera can move in.
			float cameraClampRight = GetHalfLengthOfCameraPathway() - CastingOffset;
			float cameraClampLeft = -cameraClampRight;

			var offset = GetHookOutOffset();
			var position = ActiveLure.Position;
			var lerp = Mathf.Clamp(Time.deltaTime * Speed, 0, 1);
			xPosition = Mathf.Lerp(xPosition, offset, lerp);
			var location = ((halfScreenLength * 2 - 2) * (startCameraPosition.x - position.x)) / (locationLength - halfScreenLength) + 1;
			cameraPosition = new Vector3(Mathf.Lerp(cameraPosition.x,
				position.x + halfScreenLength - location + offset,
				lerp), cameraPosition.y);

			cameraPosition = new Vector2(Mathf.Clamp(cameraPosition.x, cameraClampLeft, cameraClampRight + xPosition), startCameraPosition.y);

			var yPosition = Mathf.Clamp(
				Mathf.Lerp(targetCamera.transform.position.y, ActiveLure.Position.y, Time.deltaTime * Speed),
				lowerHeight, playingHeight);

			transform.position = new Vector3(cameraPosition.x, yPosition, startCameraPosition.z);
		}
	}
}
