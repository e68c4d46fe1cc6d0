using AvatarPoser.Menu_Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarPoser.Tests
{
    [Collection("Game")]
    public class MenuJobTests
    {
        readonly GameFixture f;

        public MenuJobTests(GameFixture fixture)
        {
            f = fixture;
        }

        // Jobs 1 and 2: the logos run after boot, A skips them to the title, and Start on a pad
        // there makes that pad player one and opens the main menu.
        [Fact]
        public void SplashSkipsToTitleAndStartOpensMainMenu()
        {
            Assert.True(f.StepUntil(() => Game1.splashScreens != null, 600));
            f.Step(30);
            f.Press(Buttons.A);
            Assert.True(f.StepUntil(() => Game1.titleScreen != null, 600));
            Assert.Null(Game1.splashScreens);

            f.Press(Buttons.Start, PlayerIndex.Two);
            Assert.Null(Game1.titleScreen);
            Assert.NotNull(Game1.menuScreen);
            Assert.Equal(PlayerIndex.Two, Game1.playerIndex[0]);
        }
    }
}
