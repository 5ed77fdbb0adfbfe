/*
 * Names the UI panels, with None meaning no panel is chosen.
 */
namespace UltimateFishmaster.UI
{
    public enum PanelType
    {
        None,
        Pause,
        BonusTimePanel,
        FishDex,
        Hatchers,
        Result,
        DailyReward,
        Shop,
        Map,
        WatchVideo,
        Quit,
        Settings,
        Incubate,
        EndIncubate
    }
}
