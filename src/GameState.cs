/*
 * Holds the current game mode (pause, game or dialog) as a plain settable value.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public sealed class GameState
	{

		public enum State
		{
			Pause,
			Game,
			Dialog
		}

		private State _currentState;

		public State Current
		{
			get { return _currentState; }
			set { _currentState = value; }
		}
	}
}
