/*
 * Lowers the sun during the night: nothing moves by day, and at night the sun's y is interpolated
 * from the start height to the end height while its x stays put.
 */
using UnityEngine;

namespace UltimateFishmaster
{
	public class Sky : MonoBehaviour
	{
		[SerializeField] private GameObject _sun   = null;
		[SerializeField] private float      _startPositionY;
		[SerializeField] private float      _endPositionY;

		private DayTimer _dayTimer;

		private DayTimer DayTimer
		{
			get
			{
				if (_dayTimer == null && Main.Instance != null)
				{
					_dayTimer = Main.Instance.DayTimer;
				}

				return _dayTimer;
			}
		}

		private void Update()
		{
			if (Main.Instance != null && !Main.Instance.IsGame)
				return;

			if (DayTimer == null)
				return;

			if (!DayTimer.IsDay)
			{
				var nightTime = DayTimer.CurrentTime - DayTimer.LengthOfDay;
				var maxNightTime = DayTimer.LengthOfNight / 2;
				// Example: a night length of 120 gives maxNightTime 60, so the sun starts moving
				// 40 into the night and reaches the end height at 100.
				var t = Mathf.Clamp(nightTime - maxNightTime / 1.5f, 0, maxNightTime);
				var sunX = _sun.transform.position.x;
				_sun.transform.position = Vector2.Lerp(new Vector2(sunX, _startPositionY),
					new Vector2(sunX, _endPositionY), t / maxNightTime);
			}
		}
	}
}
