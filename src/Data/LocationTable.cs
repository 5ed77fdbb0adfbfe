/*
 * Balance table of LocationSettings rows, using the base lookup and parsing.
 */
namespace UltimateFishmaster.Data
{
    public sealed class LocationTable : BalanceTableBase<LocationSettings> { }
}
