/*
 * Fades a star sprite in, twinkles its alpha and fades it out through a state machine driven by
 * Update, which pauses while Main reports the game is not running. Initialize must run first to
 * fetch the renderer, make it transparent and pick a random twinkle speed. FadeIn works only from
 * None, FadeOut only from Show or PingPong, and Hide returns to None so the star can fade in
 * again.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Star : MonoBehaviour
	{
		private const float MinSpeed = 0.5f;
		private const float MaxSpeed = 1f;
		private const float MinAlpha = 0.4f;
		private const float FadeSpeed = 0.3f;

		private enum State
		{
			None,
			Show,
			PingPong,
			Hide
		}

		private SpriteRenderer _spriteRenderer;
		private float _alpha;
		private float _time;
		private State _currentState;
		private float _pingPongSpeed = 1;

		public void Initialize()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_spriteRenderer.color = new Color(1, 1, 1, 0.0f);
			InitializeSpeed();
		}

		public void FadeIn()
		{
			if (_currentState == State.None)
			{
				SetState(State.Show);
			}
		}

		public void FadeOut()
		{
			if (_currentState != State.Hide && _currentState != State.None)
			{
				SetState(State.Hide);
			}
		}

		private void SetState(State state)
		{
			_currentState = state;
			_time = 0;
		}

		private void Show()
		{
			_time += Time.deltaTime * FadeSpeed;
			var alpha = Mathf.Lerp(0, 1, _time);
			_spriteRenderer.color = new Color(1, 1, 1, alpha);
			// At a fade speed of 0.3 alpha passes 0.4 after about 1.3 seconds; the state is set
			// directly, so _time is not reset.
			if (alpha > MinAlpha)
			{
				_currentState = State.PingPong;
			}
		}

		private void Hide()
		{
			_time += Time.deltaTime * FadeSpeed;
			var alpha = Mathf.Lerp(1, 0, _time);
			_spriteRenderer.color = new Color(1, 1, 1, alpha);
			// Ends once alpha drops below one frame's step, about 3.3 seconds after the fade
			// starts.
			if (alpha < Time.deltaTime * FadeSpeed)
			{
				_currentState = State.None;
			}
		}

		private void PingPong()
		{
			// Alpha oscillates between 0.4 and 1.0, driven by Time.time rather than the state
			// timer.
			_alpha = Mathf.PingPong(Time.time * _pingPongSpeed, 0.6f) + MinAlpha;
			_spriteRenderer.color = new Color(1, 1, 1, _alpha);
		}

		private void InitializeSpeed()
		{
			_pingPongSpeed = Random.Range(MinSpeed, MaxSpeed);
		}

		private void Update()
		{
			if (Main.Instance != null && !Main.Instance.IsGame)
				return;

			switch (_currentState)
			{
				case State.Show:
					Show();
					break;
				case State.PingPong:
					PingPong();
					break;
				case State.Hide:
					Hide();
					break;
			}
		}
	}
}
