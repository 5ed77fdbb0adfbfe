/*
 * Counts a game session down from a fixed length and raises OnEndTimeEventHandler when it reaches
 * zero. Start resets and runs it, Pause and Unpause keep the remaining time, and Stop zeroes it.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public sealed class GameTimer
	{
		private const float SecondsInMinute = 60f;

		private float _fullGameTime;
		private float _time;
		private bool  _isPlaying;

		private string _timeMessage;

		private EventHandler _onEndTimeEventHandler = new EventHandler();

		public EventHandler OnEndTimeEventHandler
		{
			get { return _onEndTimeEventHandler; }
		}

		public GameTimer(float time)
		{
			_fullGameTime = time;
			_time = _fullGameTime;
		}

		public void Initialize()
		{
			_timeMessage = Main.Instance.Localization.Get("Time");
		}

		public void Start()
		{
			_isPlaying = true;
			_time = _fullGameTime;
		}

		public void Pause()
		{
			_isPlaying = false;
		}

		public void Unpause()
		{
			Debug.Log("Game timer Unpause");
			_isPlaying = true;
		}

		public void Stop()
		{
			Pause();
			_time = 0;
		}

		public void Update(float deltaTime)
		{
			if (!_isPlaying)
			{
				return;
			}

			_time -= Time.deltaTime;

			// Stop pauses before the event fires, so later updates return early and the event is
			// not raised again until Start.
			if (_time <= 0)
			{
				Stop();
				_onEndTimeEventHandler.Invoke();
			}
		}

		/// <summary>
		/// Example: 125.7 seconds left gives 2 minutes and 5 seconds, shown as the localized label
		/// followed by 2:05; before Initialize the label part is empty.
		/// </summary>
		public string GetStringValue()
		{
			var minutes = (int) (_time / SecondsInMinute);
			var seconds = (int) (_time % SecondsInMinute);
			return $"{_timeMessage}: {minutes}:{seconds:00}";
		}

		public float GetTime()
		{
			return _time;
		}

		public void AddTime(float value)
		{
			_time += value;
		}
	}
}
