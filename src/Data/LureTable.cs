/*
 * Balance table of LureSettings rows, using the base lookup and parsing.
 */
namespace UltimateFishmaster.Data
{
    public sealed class LureTable : BalanceTableBase<LureSettings> { }
}
