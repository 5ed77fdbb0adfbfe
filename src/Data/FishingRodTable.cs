/*
 * Balance table of FishingRodSettings rows, using the base lookup and parsing.
 */
namespace UltimateFishmaster.Data
{
    public sealed class FishingRodTable : BalanceTableBase<FishingRodSettings> { }
}
