// Stand-in for the UnbiasedTime plugin: Now() is the machine's clock at start-up moved on by the engine's time since
// start-up, so the clock goes with the frames the host runs, as a device's clock goes with its frames.
using System;
using UnityEngine;

public class UnbiasedTime
{
    private static DateTime _startUp;

    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now()
    {
        if (_startUp == default(DateTime))
        {
            _startUp = DateTime.Now - TimeSpan.FromSeconds(Time.realtimeSinceStartup);
        }
        return _startUp + TimeSpan.FromSeconds(Time.realtimeSinceStartup);
    }
}
