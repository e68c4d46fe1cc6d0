extern alias AvatarPoserGame;
using System;
using System.Reflection;
using AvatarPoser.Menu_Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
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
            // One Update per RunOneFrame, however slow the machine: a fixed-step game otherwise
            // runs extra Updates to catch up with the wall clock, and a frame count would mean a
            // different game time from run to run.
            Game.MaxElapsedTime = Game.TargetElapsedTime;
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

        /// <summary>The pad the game reads as player one (chosen on the title screen).</summary>
        public PlayerIndex Pad
        {
            get { return Game1.playerIndex[0]; }
        }

        /// <summary>
        /// Brings the game from any state (boot, logos, title, menus, a level) to the main menu
        /// through the game's own flows: skip, Start, B, or pause and "Exit to main menu".
        /// </summary>
        public void ToMainMenuFromAnywhere()
        {
            for (int tries = 0; tries < 40; tries++)
            {
                if (Game1.menuScreen != null && !Game1.menuDone)
                    return;
                if (Game1.menuDone)
                    ExitLevelToMainMenu();
                else if (Game1.splashScreens != null)
                {
                    Press(Buttons.A, PlayerIndex.One);
                    StepUntil(() => Game1.splashScreens == null, 600);
                }
                else if (Game1.titleScreen != null)
                {
                    Press(Buttons.Start, PlayerIndex.One);
                    Step(2);
                }
                else if (Game1.levelSelectScreen != null || Game1.controlsScreen != null || Game1.exitScreen != null)
                {
                    Press(Buttons.B, Pad);
                    Step(20);
                }
                else
                    Step(10);
            }
            throw new InvalidOperationException("The main menu did not come up.");
        }

        /// <summary>From a level (loading, intro, riding, paused): pause → "Exit to main menu".</summary>
        public void ExitLevelToMainMenu()
        {
            if (!StepUntil(() => Game1.gameTerrain != null && Game1.gameTerrain.isTerrainLoaded && Game1.player[0] != null, 3000))
                throw new InvalidOperationException("The level did not load.");
            if (Game1.introCamera != null)
                Press(Buttons.A, Pad);
            if (Game1.ps == null)
                Press(Buttons.Start, Pad);
            for (int i = 0; i < 8 && Game1.ps != null && Game1.ps.currentOptionSelection != 3; i++)
                Press(Buttons.DPadDown, Pad);
            Press(Buttons.A, Pad);
            if (!StepUntil(() => Game1.menuScreen != null && !Game1.menuDone, 600))
                throw new InvalidOperationException("Exit to main menu did not reach the menu.");
        }

        /// <summary>
        /// Main menu → Single player → level select → Start, stepping until the level select has
        /// handed over to the level build (menuDone). A seed other than -1 is stored as the level
        /// select's seed first (the bought game keeps it; trial uses its own).
        /// </summary>
        public void LaunchLevel(int seed = -1)
        {
            ToMainMenuFromAnywhere();
            if (seed != -1)
                Game1.terrainSeed = seed;
            FieldInfo selection = typeof(MainMenuScreen).GetField("currentSelection", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 60 && Game1.levelSelectScreen == null; i++)
            {
                if (Game1.menuScreen != null && (int)selection.GetValue(Game1.menuScreen) != 0)
                    Press(Buttons.DPadUp, Pad);
                else
                    Press(Buttons.A, Pad);
            }
            if (!StepUntil(() => Game1.avatars[(int)Pad] != null && Game1.avatars[(int)Pad].isAvatarLoaded, 600))
                throw new InvalidOperationException("The level select's avatar did not load.");
            for (int i = 0; i < 60 && !Game1.menuDone; i++)
            {
                Press(Buttons.Start, Pad);
                StepUntil(() => Game1.menuDone, 20);
            }
            if (!Game1.menuDone)
                throw new InvalidOperationException("Start on the level select did not launch the level.");
        }

        public static bool IsLevelLoaded
        {
            get { return Game1.menuDone && Game1.gameTerrain != null && Game1.gameTerrain.isTerrainLoaded && Game1.player[0] != null; }
        }

        /// <summary>LaunchLevel, then steps until the terrain and the rider are loaded (the intro is running).</summary>
        public void LoadLevel(int seed = -1)
        {
            LaunchLevel(seed);
            if (!StepUntil(() => IsLevelLoaded, 3000))
                throw new InvalidOperationException("The level did not load.");
        }

        /// <summary>
        /// The rider on the starting spot, not ready (after the intro). A level already loaded
        /// (with that seed, unless -1) is reused through pause → "Restart level"; otherwise one
        /// is loaded and its intro skipped.
        /// </summary>
        public void ToStartSpot(int seed = -1)
        {
            if (IsLevelLoaded && Game1.numPlayers == 1 && (seed == -1 || Game1.gameTerrain.currentSeed == (Guide.IsTrialMode ? Game1.trialSeed1 : seed)))
            {
                if (Game1.introCamera != null)
                    Press(Buttons.A, Pad);
                StepUntil(() => !Game1.hasStartedCountdown, 120);
                if (Game1.ps == null)
                    Press(Buttons.Start, Pad);
                for (int i = 0; i < 8 && Game1.ps != null && Game1.ps.currentOptionSelection != 1; i++)
                    Press(Buttons.DPadDown, Pad);
                Press(Buttons.A, Pad);
            }
            else
            {
                LoadLevel(seed);
                Press(Buttons.A, Pad);
            }
            if (Game1.introCamera != null || Game1.isPaused || Game1.hasStartedLevel[0] || Game1.isReadyToStart[0])
                throw new InvalidOperationException("The rider is not on the starting spot.");
        }

        /// <summary>From the starting spot: ready (A) and run the countdown until Go.</summary>
        public void StartLevel()
        {
            Press(Buttons.A, Pad);
            if (!StepUntil(() => Game1.hasStartedLevel[0], 300))
                throw new InvalidOperationException("The countdown did not start the level.");
        }

        /// <summary>A started level (after Go), with the given seed (-1: whichever is loaded).</summary>
        public void EnterLevel(int seed = -1)
        {
            ToStartSpot(seed);
            StartLevel();
        }

        public void Dispose()
        {
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                GamePad.SetStateForTests(p, null);
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
