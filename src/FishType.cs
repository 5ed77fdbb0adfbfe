/*
 * Kinds of fish; Simple is the only one.
 */
namespace UltimateFishmaster
{
    public enum FishType
    {
        Simple
    }
}
