/*
 * Shop and map purchases are checked by driving a Play instance with text commands and searching
 * the state dump each Do call returns. Each test starts from a fresh save, and most first add
 * money through the dev menu. Purchases are then confirmed or declined, and equipped items are
 * switched. Restart or a quit plus a new Play on the same save directory then shows what was
 * persisted.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// This opens settings and then the dev panel, adds money, and backs out through both
        /// panels.
        /// </summary>
        private static readonly string[] AddMoney =
        {
            "click SettingsButton", "click DevButton", "click AddMoney", "click DevBack", "click Settings/BackButton"
        };

        /// <summary>
        /// A fresh run given money, so that purchases here never hit the no-money window.
        /// </summary>
        private static Play Rich()
        {
            Play play = new Play();
            play.Do(AddMoney);
            return play;
        }

        [Fact]
        public void ShopBuysTheConfirmedTileOnlyAndKeepsItEquipped()
        {
            Play play = Rich();

            // Clicking an unowned tile asks before buying, and the question names the item and its
            // price.
            string asked = play.Do("click ShopButton", "click Lure2");
            Assert.Contains("BuyWindow/Description: BUY <COLOR=#0087EF>SILVER SPOON</COLOR> FOR <COLOR=#FDBB00>150</COLOR> COINS?", asked);
            // No declines Lure2, so its price stays shown. Only Lure3, confirmed with Yes, is paid
            // for and put in use, which moves Lure1 from in use to owned.
            string bought = play.Do("click No", "click Lure3", "click Yes");
            Assert.Contains("money: 27600", bought);
            Assert.Contains("Lure3/InUse: in use", bought);
            Assert.Contains("Lure1/Owned: owned", bought);
            Assert.Contains("Lure2/Price: 150", bought);
            Assert.Contains("panels: Pause", play.Do("click Shop/BackButton", "wait 1"));

            // Restart reopens the same save, so the balance and the equipped lure must have been
            // written to it.
            play = play.Restart();
            string shop = play.Do("click ShopButton");
            Assert.Contains("money: 27600", shop);
            Assert.Contains("Lure3/InUse: in use", shop);
        }

        [Fact]
        public void OwnedTileIsEquippedForFreeAndTheHighlightMovesOn()
        {
            Play play = Rich();

            play.Do("click ShopButton", "click Rod2", "click Yes");
            Assert.Contains("<color=green>Show</color> CARBON ROD", play.Log);
            // Rod1 is already owned, so clicking it equips it without a question and the balance
            // stays at 27700.
            string shown = play.Do("click Rod1");
            Assert.Contains("money: 27700", shown);
            Assert.Contains("Rod1/InUse: in use", shown);
            Assert.Contains("Rod2/Owned: owned", shown);
            play.Do("click Shop/BackButton", "wait 1");

            play = play.Restart();
            Assert.Contains("ActiveRod\\u0022:\\u0022id_0001", play.SaveText);
            Assert.Contains("AvaliableRodsList\\u0022:\\u0022id_0001 id_0002", play.SaveText);
        }

        [Fact]
        public void TooLittleMoneyShowsTheWarningAndBuysNothing()
        {
            Play play = new Play();

            // A fresh run has no money, so choosing Head2 opens the warning on top of the shop.
            Assert.Contains("panels: Shop, NoMoneyWindow", play.Do("click ShopButton", "click Head2"));
            string shop = play.Do("click Ok");
            Assert.Contains("panels: Shop", shop);
            Assert.DoesNotContain("NoMoneyWindow", shop);
            // Head2's price is still shown, which means nothing was bought.
            Assert.Contains("Head2/Price: 200", shop);
            Assert.Contains("panels: Map, NoMoneyWindow", play.Do("click Shop/BackButton", "wait 1", "click MapButton", "click Lake2"));
            Assert.Contains("money: 0", play.Do("click Ok"));
        }

        [Fact]
        public void MapBuysAndChoosesALakeThatTheNextSessionFishes()
        {
            Play play = Rich();

            string bought = play.Do("click MapButton", "click Lake2", "click No", "click Lake3", "click Yes");
            Assert.Contains("money: 26500", bought);
            Assert.Contains("Lake3/Owned: owned", bought);
            Assert.Contains("Lake1/InUse: in use", bought);
            string chosen = play.Do("click Lake3");
            Assert.Contains("Lake3/InUse: in use", chosen);
            Assert.Contains("Lake1/Owned: owned", chosen);
            Assert.Contains("panels: Pause", play.Do("click Map/BackButton", "wait 1"));

            // The next run, past the tutorial, names the lake it fishes in.
            play.Host.Execute("quit");
            // This is a plain text replace on the escaped field. It marks the tutorial as done
            // (status 6), and nothing changes if that exact text is missing.
            string save = Path.Combine(play.SaveDir, "PlayerPrefs.json");
            File.WriteAllText(save, File.ReadAllText(save).Replace("TutorialStatus\\u0022:0", "TutorialStatus\\u0022:6"));
            play = new Play(play.SaveDir);
            // With the tutorial done, the daily reward opens first and has to be closed before
            // Start.
            string fishing = play.Do("click DailyReward/BackButton", "click StartButton", "wait 1");
            // Lake3 was chosen, so it sets the session's location, and starting costs nothing.
            Assert.Contains("Gui/LocationName: Deep Lake", fishing);
            Assert.Contains("money: 26500", fishing);
        }
    }
}
