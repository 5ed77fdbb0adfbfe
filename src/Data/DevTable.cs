/*
 * Balance table of DevSettings rows, using the base lookup and parsing unchanged.
 */
namespace UltimateFishmaster.Data
{
    public sealed class DevTable : BalanceTableBase<DevSettings> { }
}
