/*
 * Once Start has run, every three seconds compares each saved incubator's start time with the
 * current time from UnbiasedTime and opens the end-of-incubation window for any fish whose
 * incubation time has passed, but only outside a game and while the menu is not on the result,
 * incubate or bonus time panel.
 */
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UnityEngine;

namespace UltimateFishmaster
{
	public class IncubatorsTimer
	{
		private float _dt;
		private bool  _isReady;

		private const float TimeStep = 3f;

		private GameSave _gameSave;

		private GameSave Save
		{
			get
			{
				if (_gameSave == null)
				{
					_gameSave = Main.Instance.Save;
				}

				return _gameSave;
			}
		}

		public void Start()
		{
			_isReady = true;
		}

		public void Update()
		{
			_dt += Time.deltaTime;
			if (_dt > TimeStep && _isReady)
			{
				_dt = 0;
				var curTime = UnbiasedTime.Instance.Now();
				
				List<GameSave.IncubatorData> incubators = Save.GetIncubators();
				for (var i = 0; i < incubators.Count; i++)
				{
					var delta = curTime - incubators[i].time;
					var fishSettings = GameBalance.Instance.GetFish(incubators[i].id);
					// Elapsed time is truncated to whole seconds; an incubation time of 600 with
					// 610.4 seconds elapsed leaves -10, which counts as finished.
					var remainingTime = fishSettings.GetIncubationTime() - (int)delta.TotalSeconds;
					
					if (remainingTime <= 0 && !Main.Instance.IsGame && Main.Instance.Data.GameGui.Menu.CurrentPanelType != PanelType.Result &&
					    Main.Instance.Data.GameGui.Menu.CurrentPanelType != PanelType.Incubate && Main.Instance.Data.GameGui.Menu.CurrentPanelType != PanelType.BonusTimePanel)
					{
						Main.Instance.Data.GameGui.Menu.ShowEndIncubateWindow(fishSettings.id);
					}
				}
			}
		}
	}
}
