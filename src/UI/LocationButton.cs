namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A lake tile on the map.
    /// </summary>
    public class LocationButton : ShopButtonBase
    {
    }
}
