extern alias AvatarPoserGame;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using GamePad = AvatarPoserGame::Microsoft.Xna.Framework.Input.GamePad;

namespace AvatarPoser.Tests
{
    /// <summary>
    /// One Game1 for the whole run, started as Program starts it and stepped frame by frame:
    /// Game1 keeps its state in statics, so a second game in the same process would not start
    /// afresh. Input goes in through the controller stand-in.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly Game1 Game;

        public GameFixture()
        {
            Game = new Game1();
            Program.PrepareDevice();
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        /// <summary>Steps until the condition holds; false if it never did within the frames.</summary>
        public bool StepUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Game.RunOneFrame();
            }
            return condition();
        }

        /// <summary>Holds a pad's state for some frames, then lets go and steps once more.</summary>
        public void Hold(GamePadState state, int frames, PlayerIndex pad = PlayerIndex.One)
        {
            GamePad.SetStateForTests(pad, state);
            Step(frames);
            GamePad.SetStateForTests(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0));
            Step(2);
        }

        /// <summary>Presses and releases buttons on a pad.</summary>
        public void Press(Buttons buttons, PlayerIndex pad = PlayerIndex.One)
        {
            Hold(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons), 2, pad);
        }

        /// <summary>
        /// Brings the game from boot, the logos, the title or any menu screen to a fresh main menu
        /// through the game's own flows, pressing on player one's pad (pad one at boot): B backs
        /// out of every menu, and the quit confirmation's B opens the menu on "Quit game" (3).
        /// </summary>
        public void ToMainMenu()
        {
            for (int i = 0; i < 20; i++)
            {
                PlayerIndex p1 = Game1.playerIndex[0];
                if (Game1.splashScreens != null)
                {
                    Press(Buttons.A);
                    StepUntil(() => Game1.titleScreen != null, 900);
                }
                else if (Game1.titleScreen != null)
                    Press(Buttons.Start);
                else if (Game1.exitScreen != null)
                {
                    Press(Buttons.B, p1);
                    if (Game1.menuScreen != null)
                        return;
                }
                else if (Game1.menuScreen != null || Game1.controlsScreen != null || Game1.levelSelectScreen != null)
                {
                    Press(Buttons.B, p1);
                    StepUntil(() => Game1.levelSelectScreen == null, 5);
                }
                else if (!Game1.menuDone)
                    StepUntil(() => Game1.splashScreens != null || Game1.menuScreen != null, 900);
                else
                    break;
            }
            throw new InvalidOperationException("The game did not come back to the main menu.");
        }

        public void Dispose()
        {
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                GamePad.SetStateForTests(p, null);
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    [TestCaseOrderer("AvatarPoser.Tests.BootFirstOrderer", "AvatarPoser.Tests")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Runs a class's tests with the trait "Boot" first: only a cold boot shows the logos. The
    /// other tests keep xunit's order.
    /// </summary>
    public class BootFirstOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(testCase => testCase.Traits.ContainsKey("Boot") ? 0 : 1);
        }
    }
}
