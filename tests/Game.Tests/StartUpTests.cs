using Xunit;

namespace Game.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void FreshSaveShowsThePausePanel()
        {
            string shown = new Play().Do("show");

            Assert.Contains("panels: Pause", shown);
            Assert.Contains("StartButton/Text: Start", shown);
        }
    }
}
