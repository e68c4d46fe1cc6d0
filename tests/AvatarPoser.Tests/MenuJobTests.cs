using System.Reflection;
using AvatarPoser.Menu_Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace AvatarPoser.Tests
{
    /// <summary>
    /// Every job test drives the one shared game, so they are one class, split by file (menus,
    /// level, level end), whose boot test runs first (BootFirstOrderer).
    /// </summary>
    [Collection("Game")]
    public partial class JobTests
    {
        readonly GameFixture f;
        readonly ITestOutputHelper o;

        public JobTests(GameFixture fixture, ITestOutputHelper output)
        {
            f = fixture;
            o = output;
        }

        // Jobs 1 and 2: the logos run after boot, A skips them to the title, and Start on a pad
        // there makes that pad player one and opens the main menu. Only a cold boot shows the
        // logos, so this test runs first in its class (BootFirstOrderer).
        [Fact]
        [Trait("Boot", "first")]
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

        // Job 3: D-pad and left stick move the highlight with wrap; a random rider is thrown
        // across every 7 s, and L3+R3 makes it go limp.
        [Fact]
        public void MainMenuSelectionWrapsAndRiderRespawnsAndGoesLimp()
        {
            f.ToMainMenu();
            MainMenuScreen menu = Game1.menuScreen;
            Assert.Equal(3, Selection());
            Hold(new GamePadState(new Vector2(0, -1), Vector2.Zero, 0, 0, 0));
            Assert.Equal(0, Selection());
            Press(Buttons.DPadUp);
            Assert.Equal(3, Selection());
            Press(Buttons.DPadUp);
            Assert.Equal(2, Selection());
            Assert.Same(menu, Game1.menuScreen);

            Assert.True(f.StepUntil(() => Game1.player[2] != null, 300));
            Actor rider = Game1.player[2];
            AvatarDescription look = Game1.menuAvatar.avatarDescription;
            Assert.True(f.StepUntil(() => Game1.player[2] != null && Game1.player[2] != rider, 600));
            Assert.NotSame(look, Game1.menuAvatar.avatarDescription);

            // The rider may also go limp by itself (1 in 3000 a frame): wait for one whose limb
            // motors still drive it, past its first second, when the sticks may knock it over.
            // Going limp switches the motors of all bones but the root off.
            Assert.True(f.StepUntil(() => Game1.player[2] != null && Game1.player[2].Bones[1].bMotor.IsActive && Game1.tActor > 1.1f, 900));
            Press(Buttons.LeftStick | Buttons.RightStick);
            Assert.False(Game1.player[2].Bones[1].bMotor.IsActive);
        }

        // Jobs 4 and 12: Single player opens the level select with the player's avatar on its
        // stand; B there goes back to the main menu with Single player selected.
        [Fact]
        public void SinglePlayerOpensLevelSelectAndBGoesBack()
        {
            ToLevelSelect(0);
            Assert.Null(Game1.menuScreen);
            Assert.Equal(1, Game1.numPlayers);
            Assert.True(f.StepUntil(() => Game1.player[0] != null, 300));

            Press(Buttons.B);
            Assert.Null(Game1.levelSelectScreen);
            Assert.NotNull(Game1.menuScreen);
            Assert.Equal(0, Selection());
            Assert.Null(Game1.player[0]);
        }

        // Jobs 5 and 29 (trial): Multiplayer shows the split-screen notice instead of the level
        // select; B closes it, and X on it swaps it for the "woops" notice (nobody can buy).
        [Fact]
        public void TrialMultiplayerShowsSplitScreenNoticeAndXShowsWoops()
        {
            f.ToMainMenu();
            MainMenuScreen menu = Game1.menuScreen;
            Press(Buttons.DPadDown);
            Press(Buttons.DPadDown);
            Assert.Equal(1, Selection());

            Press(Buttons.A);
            Assert.True(Get<bool>(menu, "isSplitScreenVisible"));
            Assert.Same(menu, Game1.menuScreen);
            Assert.Null(Game1.levelSelectScreen);
            Press(Buttons.B);
            Assert.False(Get<bool>(menu, "isSplitScreenVisible"));
            Assert.Null(Game1.exitScreen);

            Press(Buttons.A);
            Press(Buttons.X);
            Assert.False(Get<bool>(menu, "isSplitScreenVisible"));
            Assert.True(Get<bool>(menu, "isErrorVisible"));
            Press(Buttons.A);
            Assert.False(Get<bool>(menu, "isErrorVisible"));
            Assert.Same(menu, Game1.menuScreen);
        }

        // Jobs 5 and 6 (full game): Multiplayer opens the level select for two; a second pad's
        // Start joins player two, who browses boards, rolls an avatar and readies or un-readies.
        // Player one's Start before player two is ready starts nothing; B backs out to Multiplayer.
        [Fact]
        public void MultiplayerLetsPlayerTwoJoinBrowseAndReady()
        {
            Guide.MarkBoughtForTests(true);
            try
            {
                ToLevelSelect(1);
                LevelSelectScreen screen = Game1.levelSelectScreen;
                Assert.Equal(2, Game1.numPlayers);
                Assert.False(Get<bool>(screen, "isPlayer2Here"));

                PlayerIndex p2 = Game1.playerIndex[0] == PlayerIndex.Three ? PlayerIndex.Four : PlayerIndex.Three;
                f.Press(Buttons.Start, p2);
                Assert.True(Get<bool>(screen, "isPlayer2Here"));
                Assert.Equal(p2, Game1.playerIndex[1]);
                Assert.True(f.StepUntil(() => Game1.player[0] != null && Game1.player[1] != null, 300));

                Press(Buttons.Start);
                f.Step(30);
                Assert.Same(screen, Game1.levelSelectScreen);
                Assert.NotEqual(-1.0f, Get<float>(screen, "fadeDir"));

                int board = Game1.playerSnowboard[1];
                f.Hold(new GamePadState(new Vector2(1, 0), Vector2.Zero, 0, 0, 0), 2, p2);
                Assert.Equal((board + 1) % Game1.texSnowboard.Count, Game1.playerSnowboard[1]);
                AvatarDescription look = Game1.avatars[(int)p2].avatarDescription;
                f.Press(Buttons.Y, p2);
                Assert.NotSame(look, Game1.avatars[(int)p2].avatarDescription);
                Assert.True(f.StepUntil(() => Game1.avatars[(int)p2].isAvatarLoaded, 300));

                f.Press(Buttons.A, p2);
                Assert.True(Get<bool>(screen, "isPlayer2Ready"));
                f.Press(Buttons.B, p2);
                Assert.False(Get<bool>(screen, "isPlayer2Ready"));

                Press(Buttons.B);
                Assert.NotNull(Game1.menuScreen);
                Assert.Equal(1, Selection());
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // Job 7 and the keypad's rules (full game): backspace empties the entry and is refused
        // on an empty one, a leading 0 and an empty save are refused, at most 9 digits go in, B
        // discards the edits, and the check mark saves the digits as the level seed.
        [Fact]
        public void SeedKeypadEditsWithinItsRulesAndSavesOrDiscards()
        {
            Guide.MarkBoughtForTests(true);
            try
            {
                ToLevelSelect(0);
                LevelSelectScreen screen = Game1.levelSelectScreen;
                int stored = Game1.terrainSeed;
                Press(Buttons.A);
                Assert.True(Get<bool>(screen, "isSelectingSeed"));
                Assert.Equal(stored, Get<int>(screen, "currentDisplay"));
                KeyTo(screen, 10, Buttons.DPadLeft);

                for (int i = 0; i < 10; i++)
                    Press(Buttons.A);
                Assert.Equal(-1, Get<int>(screen, "currentDisplay"));
                KeyTo(screen, 0, Buttons.DPadRight);
                Press(Buttons.A);
                Assert.Equal(-1, Get<int>(screen, "currentDisplay"));
                KeyTo(screen, 11, Buttons.DPadRight);
                Press(Buttons.A);
                Assert.True(Get<bool>(screen, "isSelectingSeed"));
                Assert.Equal(stored, Game1.terrainSeed);

                KeyTo(screen, 9, Buttons.DPadUp);
                for (int i = 0; i < 10; i++)
                    Press(Buttons.A);
                Assert.Equal(999999999, Get<int>(screen, "currentDisplay"));
                KeyTo(screen, 11, Buttons.DPadDown);
                KeyTo(screen, 10, Buttons.DPadLeft);
                Press(Buttons.A);
                Assert.Equal(99999999, Get<int>(screen, "currentDisplay"));

                Press(Buttons.B);
                Assert.False(Get<bool>(screen, "isSelectingSeed"));
                Assert.Equal(stored, Get<int>(screen, "currentDisplay"));
                Assert.Equal(stored, Game1.terrainSeed);

                Press(Buttons.A);
                Press(Buttons.A);
                KeyTo(screen, 7, Buttons.DPadUp);
                Press(Buttons.A);
                KeyTo(screen, 10, Buttons.DPadDown);
                KeyTo(screen, 11, Buttons.DPadRight);
                Press(Buttons.A);
                Assert.False(Get<bool>(screen, "isSelectingSeed"));
                Assert.Equal(stored / 10 * 10 + 7, Game1.terrainSeed);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // Job 8 (full game): X rolls a seed of at most 9 digits with no leading 0, shown at once
        // but not stored; the cursor is on the check mark, so A stores it.
        [Fact]
        public void RandomSeedShowsAtOnceAndASavesIt()
        {
            Guide.MarkBoughtForTests(true);
            try
            {
                ToLevelSelect(0);
                LevelSelectScreen screen = Game1.levelSelectScreen;
                int stored = Game1.terrainSeed;
                Press(Buttons.A);
                Press(Buttons.X);
                int rolled = Get<int>(screen, "currentDisplay");
                Assert.InRange(rolled, 1, 999999998);
                Assert.NotEqual(stored, rolled);
                Assert.Equal(stored, Game1.terrainSeed);
                Assert.Equal(11, Get<int>(screen, "currentKPSelection"));

                Press(Buttons.A);
                Assert.False(Get<bool>(screen, "isSelectingSeed"));
                Assert.Equal(rolled, Game1.terrainSeed);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // Job 10 (trial): the board panel cycles all boards with wrap, B falls back to board 0,
        // only board 0 can be confirmed, and A on a locked board shows the snowboards notice.
        // Then in the full game B after browsing puts back the board confirmed before.
        [Fact]
        public void TrialBoardPanelCyclesBoardsAndLocksAllButTheFirst()
        {
            ToLevelSelect(0);
            LevelSelectScreen screen = Game1.levelSelectScreen;
            int last = Game1.texSnowboard.Count - 1;
            Press(Buttons.DPadRight);
            Press(Buttons.A);
            Assert.True(Get<bool>(screen, "isSelectingSnowboard"));
            Press(Buttons.DPadRight);
            Press(Buttons.B);
            Assert.False(Get<bool>(screen, "isSelectingSnowboard"));
            Assert.Equal(0, Game1.playerSnowboard[0]);

            Press(Buttons.A);
            Press(Buttons.DPadLeft);
            Assert.Equal(last, Game1.playerSnowboard[0]);
            Hold(new GamePadState(new Vector2(1, 0), Vector2.Zero, 0, 0, 0));
            Press(Buttons.DPadRight);
            Assert.Equal(1, Game1.playerSnowboard[0]);
            Press(Buttons.A);
            Assert.True(Get<bool>(screen, "isSnowboardsVisible"));
            Assert.True(Get<bool>(screen, "isSelectingSnowboard"));
            Press(Buttons.B);
            Assert.False(Get<bool>(screen, "isSnowboardsVisible"));
            Assert.Equal(1, Game1.playerSnowboard[0]);

            Press(Buttons.DPadLeft);
            Press(Buttons.A);
            Assert.False(Get<bool>(screen, "isSelectingSnowboard"));
            Assert.Equal(0, Game1.playerSnowboard[0]);

            Guide.MarkBoughtForTests(true);
            try
            {
                Press(Buttons.A);
                Press(Buttons.DPadRight);
                Press(Buttons.A);
                Assert.False(Get<bool>(screen, "isSelectingSnowboard"));
                Press(Buttons.A);
                Press(Buttons.DPadRight);
                Assert.Equal(2, Game1.playerSnowboard[0]);
                Press(Buttons.B);
                Assert.False(Get<bool>(screen, "isSelectingSnowboard"));
                Assert.Equal(1, Game1.playerSnowboard[0]);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
                Game1.playerSnowboard[0] = 0;
            }
        }

        // Job 11: Y in the board panel gives player one a new random avatar.
        [Fact]
        public void YInBoardPanelGivesANewRandomAvatar()
        {
            ToLevelSelect(0);
            Press(Buttons.DPadRight);
            Press(Buttons.A);
            AvatarHandler avatar = Game1.avatars[(int)Game1.playerIndex[0]];
            Assert.True(f.StepUntil(() => avatar.isAvatarLoaded, 300));
            AvatarDescription look = avatar.avatarDescription;

            Press(Buttons.Y);
            Assert.NotSame(look, avatar.avatarDescription);
            Assert.True(f.StepUntil(() => avatar.isAvatarLoaded, 300));
        }

        // Job 27: Controls opens the controls screen; A or B there goes back to the main menu
        // with Controls selected.
        [Fact]
        public void ControlsOpensAndAOrBGoesBackToControls()
        {
            f.ToMainMenu();
            Press(Buttons.DPadUp);
            Press(Buttons.A);
            Assert.NotNull(Game1.controlsScreen);
            Assert.Null(Game1.menuScreen);
            Press(Buttons.B);
            Assert.Null(Game1.controlsScreen);
            Assert.Equal(2, Selection());

            Press(Buttons.A);
            Assert.NotNull(Game1.controlsScreen);
            Press(Buttons.A);
            Assert.Null(Game1.controlsScreen);
            Assert.Equal(2, Selection());
        }

        // Job 28: Quit game (or B) asks for confirmation with No selected; No or B goes back to
        // Quit game, and Yes sets the request that makes Game1.Update call Exit. That runs last:
        // ExitGame also disposes the physics space, so the request and the space are reset
        // afterwards, as a fresh start would have them, to keep the shared game usable.
        [Fact]
        public void QuitAsksConfirmationAndYesExits()
        {
            f.ToMainMenu();
            Press(Buttons.A);
            Assert.NotNull(Game1.exitScreen);
            Assert.Null(Game1.menuScreen);
            Assert.Equal(1, Game1.exitScreen.currentSelection);
            Press(Buttons.A);
            Assert.Null(Game1.exitScreen);
            Assert.Equal(3, Selection());

            Press(Buttons.B);
            Assert.NotNull(Game1.exitScreen);
            Press(Buttons.B);
            Assert.NotNull(Game1.menuScreen);
            Press(Buttons.B);
            Press(Buttons.DPadUp);
            Assert.Equal(0, Game1.exitScreen.currentSelection);
            Assert.False(Game1.doExit);
            try
            {
                Press(Buttons.A);
                Assert.True(Game1.doExit);
            }
            finally
            {
                Game1.doExit = false;
                Game1.bepu = null;
            }
        }

        // Job 29 (trial): X on the main menu shows the "woops" notice (nobody can buy); in the
        // level select the seed is the trial seed and A on it shows the seeds notice instead of
        // the keypad, and X there swaps it for "woops".
        [Fact]
        public void TrialLocksSeedAndXShowsWoops()
        {
            f.ToMainMenu();
            MainMenuScreen menu = Game1.menuScreen;
            Press(Buttons.X);
            Assert.True(Get<bool>(menu, "isErrorVisible"));
            Press(Buttons.B);
            Assert.False(Get<bool>(menu, "isErrorVisible"));
            Assert.Same(menu, Game1.menuScreen);

            ToLevelSelect(0);
            LevelSelectScreen screen = Game1.levelSelectScreen;
            Assert.Equal(Game1.trialSeed1, Game1.terrainSeed);
            Assert.Equal(Game1.trialSeed1, Get<int>(screen, "currentDisplay"));
            Press(Buttons.A);
            Assert.True(Get<bool>(screen, "isSeedsVisible"));
            Assert.False(Get<bool>(screen, "isSelectingSeed"));
            Press(Buttons.X);
            Assert.False(Get<bool>(screen, "isSeedsVisible"));
            Assert.True(Get<bool>(screen, "isErrorVisible"));
            Press(Buttons.B);
            Assert.False(Get<bool>(screen, "isErrorVisible"));
            Assert.Same(screen, Game1.levelSelectScreen);
        }

        void Press(Buttons buttons)
        {
            f.Press(buttons, Game1.playerIndex[0]);
        }

        void Hold(GamePadState state)
        {
            f.Hold(state, 2, Game1.playerIndex[0]);
        }

        int Selection()
        {
            return Get<int>(Game1.menuScreen, "currentSelection");
        }

        // From a fresh main menu (on Quit game) down to the entry, then A.
        void ToLevelSelect(int entry)
        {
            f.ToMainMenu();
            while (Selection() != entry)
                Press(Buttons.DPadDown);
            Press(Buttons.A);
            Assert.NotNull(Game1.levelSelectScreen);
        }

        // Moves the keypad cursor in one direction until it is on the key.
        void KeyTo(LevelSelectScreen screen, int key, Buttons direction)
        {
            for (int i = 0; i < 4 && Get<int>(screen, "currentKPSelection") != key; i++)
                Press(direction);
            Assert.Equal(key, Get<int>(screen, "currentKPSelection"));
        }

        static T Get<T>(object screen, string field)
        {
            return (T)screen.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }
    }
}
