namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// Install attribution service; the game only waits for it to exist.
    /// </summary>
    public class TenjinManager : Singleton<TenjinManager>
    {
    }
}
