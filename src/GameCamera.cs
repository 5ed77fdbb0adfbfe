/*
 * Moves an orthographic camera horizontally to follow the active lure within clamps derived from
 * the location length and the screen width, and can animate its size and position toward a focus
 * target. Initialize, run from Start, computes the clamps, places the camera at the right clamp
 * and records a view to return to. Each Update then calls the virtual UpdatePosition, which
 * subclasses replace, unless the game is not running, no lure exists or a focus animation is
 * running. SetFocusPlayer and SetLastFocus share one coroutine slot, so starting one stops the
 * other.
 */
using System.Collections;
using UnityEngine;

namespace UltimateFishmaster
{
	public class GameCamera : MonoBehaviour
	{
		private const float StartClampLimit = 0.6f;
		private const float LerpTime        = 0.1f;

		protected       float   xPosition           = 0;
		protected       Vector2 cameraPosition      = Vector2.zero;
		protected       Vector3 startCameraPosition = Vector3.zero;
		protected       float   halfScreenLength    = 0;
		protected       float   locationLength      = 0;


		private float _leftCameraClamp;
		private float _rightCameraClamp;

		private Camera        _camera;
		private LureBehaviourBase _activeLure;
		private Vector3       _lastPosition;
		private float         _lastScale;
		private bool          _isFocusing    = false;
		private float         _cameraSizeOnStart;
		private Coroutine     _focusing;

		protected const float CastingOffset = 3f;
		protected const float Speed = 5f;

		/// <summary>
		/// Measures the half width lazily while the cached value is zero; Initialize also sets it,
		/// so after Start this returns the cached width.
		/// </summary>
		public float HalfScreenLength
		{
			get
			{
				if (halfScreenLength == 0)
				{
					halfScreenLength = GetHalfScreenWidth();
				}

				return halfScreenLength;
			}
		}

		protected Camera targetCamera
		{
			get
			{
				if (_camera == null)
				{
					_camera = GetComponent<Camera>();
				}

				return _camera;
			}
		}

		/// <summary>
		/// Once a non-null lure has been read from Main it stays cached, so a later change of
		/// Main's active lure is not picked up here.
		/// </summary>
		protected LureBehaviourBase ActiveLure
		{
			get
			{
				if (_activeLure == null)
				{
					_activeLure = Main.Instance.ActiveLure;
				}

				return _activeLure;
			}
		}

		private void Start()
		{
			Initialize();
		}

		public virtual void Initialize()
		{
			locationLength = Main.Instance.ActiveLocation.Length;

			// Example: a location 40 long with a half screen width of 10 gives a pathway half
			// length of 10, so the clamps become 7 and -7 after subtracting the casting offset of
			// 3.
			_rightCameraClamp = GetHalfLengthOfCameraPathway() - CastingOffset;
			halfScreenLength = GetHalfScreenWidth();
			_leftCameraClamp = -_rightCameraClamp;

			startCameraPosition = GetCameraStartPosition();
			transform.position = startCameraPosition;
			cameraPosition = transform.position;
			_cameraSizeOnStart = targetCamera.orthographicSize;
			SaveFocus();
		}

		/// <summary>
		/// Records the current view as the one SetLastFocus returns to, but only when the camera is
		/// not zoomed in past its starting size, so the close-up from SetFocusPlayer is not saved
		/// as the return view.
		/// </summary>
		private void SaveFocus()
		{
			if (targetCamera.orthographicSize >= _cameraSizeOnStart)
			{
				_lastPosition = transform.position;
				_lastScale = targetCamera.orthographicSize;
			}
		}

		protected void RecalculateClamps()
		{
			_rightCameraClamp = GetHalfLengthOfCameraPathway() - CastingOffset;
			_leftCameraClamp = -_rightCameraClamp;
		}

		protected float GetHalfLengthOfCameraPathway()
		{
			return locationLength / 2 - GetHalfScreenWidth();
		}

		/// <summary>
		/// World-space distance from the screen's left edge to its centre along the bottom row of
		/// pixels; it grows with the orthographic size.
		/// </summary>
		protected float GetHalfScreenWidth()
		{
			var pointA = targetCamera.ScreenToWorldPoint(Vector3.zero);
			var pointB = targetCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 0, 0));
			return (pointB - pointA).x;
		}

		/// <summary>
		/// The camera starts at the right clamp, the rightmost point it normally follows to.
		/// </summary>
		private Vector3 GetCameraStartPosition()
		{
			return new Vector3(_rightCameraClamp, transform.position.y, transform.position.z);
		}

		private void Update()
		{
			// When Main has not been created the camera still updates.
			if (Main.Instance != null && !Main.Instance.IsGame)
			{
				return;
			}

			if (ActiveLure == null)
			{
				return;
			}
			
			if (_isFocusing)
			{
				return;
			}

			UpdatePosition();
		}

		protected virtual void UpdatePosition()
		{
			FollowToHook();
		}

		/// <summary>
		/// Eases xPosition toward the lure's overshoot past the right clamp, letting the right
		/// clamp widen by up to CastingOffset, then eases the camera x toward a target near the
		/// lure and clamps it. The lerp factor is capped at 1 so a long frame snaps to the target
		/// instead of overshooting.
		/// </summary>
		protected virtual void FollowToHook()
		{
			var offset = GetHookOutOffset();
			var position = ActiveLure.Position;
			var lerp = Mathf.Clamp(Time.deltaTime * Speed, 0, 1);
			xPosition = Mathf.Lerp(xPosition, offset, lerp);
			// With the lure exactly at the start x, location is 1, so the target becomes lure x
			// plus half the screen width minus 1 plus the offset.
			var location = ((halfScreenLength * 2 - 2) * (startCameraPosition.x - position.x)) / (locationLength - halfScreenLength) + 1;
			cameraPosition = new Vector3(Mathf.Lerp(cameraPosition.x,
				position.x + halfScreenLength - location + offset,
				lerp), cameraPosition.y);

			// y is reset to the start height here, so this following is horizontal only.
			cameraPosition = new Vector2(Mathf.Clamp(cameraPosition.x, _leftCameraClamp, _rightCameraClamp + xPosition), startCameraPosition.y);

			transform.position = new Vector3(cameraPosition.x, cameraPosition.y, startCameraPosition.z);
		}

		/// <summary>
		/// How far the lure is right of the right clamp, limited to 0..CastingOffset; a lure 1.5
		/// past the clamp gives 1.5, one 5 past gives 3.
		/// </summary>
		protected float GetHookOutOffset()
		{
			return Mathf.Clamp(ActiveLure.Position.x - _rightCameraClamp, 0, CastingOffset);
		}

		public void SetFocusPlayer()
		{
			SaveFocus();
			if (_focusing != null)
			{
				StopCoroutine(_focusing);
			}
			_focusing = StartCoroutine(Focusing(4.5f, new Vector3(13.5f, 3.5f, -10f)));
		}

		public void SetLastFocus()
		{
			if (_focusing != null)
			{
				StopCoroutine(_focusing);
			}
			_focusing = StartCoroutine(Focusing(_lastScale, _lastPosition));
		}

		/// <summary>
		/// Holds _isFocusing for the whole animation plus one extra frame so Update does not move
		/// the camera meanwhile; t grows by deltaTime times speed, so the default speed of 2 takes
		/// about half a second.
		/// </summary>
		public IEnumerator Focusing(float scale, Vector3 position, float speed = 2f)
		{
			_isFocusing = true;
			float t = 0;
			var startScale = targetCamera.orthographicSize;
			var startPosition = targetCamera.transform.position;
			while (t < 1)
			{
				t += Time.deltaTime * speed;

				targetCamera.orthographicSize =
					FloatSmoothLerp(startScale, scale, t);
				targetCamera.transform.position =
					VectorSmoothLerp(startPosition, position, t);

				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForEndOfFrame();
			_isFocusing = false;
		}
		
		/// <summary>
		/// Eases out along a quarter sine: at t 0.5 the result is about 71% of the way from start
		/// to end.
		/// </summary>
		private Vector3 VectorSmoothLerp(Vector3 start, Vector3 end, float currentLerpTime)
		{
			float lerpTime = currentLerpTime / 1f;
			lerpTime = Mathf.Sin(lerpTime * Mathf.PI * 0.5f);
			return Vector3.Lerp(start, end, lerpTime);
		}
		
		private float FloatSmoothLerp(float start, float end, float currentLerpTime)
		{
			float lerpTime = currentLerpTime / 1f;
			lerpTime = Mathf.Sin(lerpTime * Mathf.PI * 0.5f);
			return Mathf.Lerp(start, end, lerpTime);
		}
	}
}
