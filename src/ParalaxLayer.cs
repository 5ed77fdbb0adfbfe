/*
 * Moves a background layer horizontally each LateUpdate to a point between its start and the
 * camera's shifted position, chosen by _speed.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public sealed class ParalaxLayer : MonoBehaviour
	{
		[SerializeField][Range(0, 1)] private float        _speed;
		[SerializeField]              private GameLocation _gameLocation;

		private float      _locationLength;
		private GameCamera _gameCamera;
		private Vector2    _startPosition;

		private void Start()
		{
			_gameCamera = FindObjectOfType<GameCamera>();
			_startPosition = transform.position;
			_locationLength = _gameLocation.Length;
		}

		private void LateUpdate()
		{
			if (_gameCamera == null)
				return;

			// Example: length 40, half screen 10 and camera x 7 give a target of -3; speed 0.5 and
			// start x 0 put the layer at -1.5.
			var delta = new Vector3(_locationLength / 2 - _gameCamera.HalfScreenLength, 0, 0);
			var position = Vector2.Lerp(_startPosition, _gameCamera.transform.position - delta, _speed);
			transform.position = new Vector2(position.x, _startPosition.y);
		}
	}
}
