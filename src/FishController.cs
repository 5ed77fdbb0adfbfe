/*
 * Wraps a FishStateManager: SetState forwards to it, and Update advances it only during a game or
 * when no Main instance exists.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public class FishController
	{
		private FishStateManager _stateManager;
		public FishController(FishStateManager stateManager)
		{
			_stateManager = stateManager;
		}

		public FishStateManager StateManager
		{
			get { return _stateManager; }
		}

		public void SetState(FishStateBase state)
		{
			_stateManager.SetState(state);
		}

		public virtual void Update()
		{
			if (Main.Instance != null && !Main.Instance.IsGame)
				return;

			if (_stateManager != null)
				_stateManager.Update();
		}
	}
}
