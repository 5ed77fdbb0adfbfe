/*
 * Holds five fixed constants for bonus fish costs, ad bonuses and a minimum bonus fish weight.
 */
namespace UltimateFishmaster
{
    public class GameBonus
    {
        public const int OneDayBonusFishCost = 5;

        public const int OneWeekBonusFishCost = 20;

        public const int AdBonus = 2;

        public const int AdResultBonus = 2;

        public const float BonusFishMinWeight = 4f;
    }
}
