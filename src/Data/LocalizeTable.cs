/*
 * Balance table of LocalizeValue rows, using the base lookup and parsing.
 */
namespace UltimateFishmaster.Data
{
    public sealed class LocalizeTable : BalanceTableBase<LocalizeValue> { }
}
