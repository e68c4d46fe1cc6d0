extern alias AvatarPoserGame;
using System;
using System.Globalization;
using System.Reflection;
using AvatarPoser.Menu_Classes;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using GamePad = AvatarPoserGame::Microsoft.Xna.Framework.Input.GamePad;

namespace AvatarPoser.Tests
{
    /// <summary>
    /// Jobs 20-26: crash, out of bounds, finish, restart, the two-player race and votes, the pause
    /// menu and leaving a level, played through Game1 as Program starts it. Trial tests ride the
    /// trial level; bought tests mark the game bought and choose a seed. Long waits on physics
    /// step Update without Draw; every state the player sees is also drawn for some frames.
    /// Places that take long to reach by riding (the valley floor, the edge, a tree) are reached
    /// by moving the rider's bones and board together, as ResetPlayer moves them.
    /// </summary>
    public partial class JobTests
    {
        const int BoughtSeed = 123456789;

        // Job 20: X while riding bails: the rider goes limp off the board (the board welds
        // let go), the same press does not leave the level, the sticks flail the limbs and
        // letting go leaves them limp; the ragdoll settles and the restart/exit hints show.
        [Fact]
        public void BailWithXRagdollsOffTheBoardAndTheSticksFlailTheLimbs()
        {
            f.EnterLevel(Game1.trialSeed1);
            Assert.Equal(Game1.trialSeed1, Game1.gameTerrain.currentSeed);
            Actor a = Game1.player[0];
            StepFast(30);
            Assert.False(a.isDead);

            f.Press(Buttons.X, f.Pad);
            Assert.True(a.isDead);
            Assert.True(Game1.menuDone);
            Assert.False(a.jBoard1.IsActive);
            Assert.False(a.jBoard2.IsActive);
            Assert.False(a.Bones[1].bMotor.IsActive);

            GamePad.SetStateForTests(f.Pad, new GamePadState(new Vector2(1, 0), new Vector2(0, 1), 0, 0, (Buttons)0));
            f.Step(2);
            Assert.True(a.Bones[1].bMotor.IsActive);
            Assert.True(a.Bones[10].bMotor.IsActive);
            GamePad.SetStateForTests(f.Pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0));
            f.Step(2);
            Assert.False(a.Bones[1].bMotor.IsActive);

            // Off the board, limp, the body comes to rest on the snow.
            StepFast(300);
            Assert.True(a.Bones[0].bEntity.LinearVelocity.Length() < 5);
            Assert.True(Vector3.Distance(a.Bones[0].bEntity.Position, a.eBoard1.Position) > 4);
            StepFast(20);
            f.Step(1);
            Assert.True(a.hintFade > 0.5f);
            Assert.True(a.isDead);
        }

        // Job 20: the board or a body bone running into a tree kills the rider, and the tree
        // stops them.
        [Fact]
        public void RunningIntoATreeCrashesTheRider()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            Vector3 tree = Game1.gameTerrain.vTrees[0];
            float half = Game1.gameTerrain.sTrees[0] / 6;
            Vector3 ahead = a.eBoard1.OrientationMatrix.Forward;
            ahead.Y = 0;
            ahead.Normalize();
            Vector3 at = tree - ahead * (half + 16);
            Place(a, new Vector3(at.X, Ground(at.X, at.Z) + 3, at.Z), ahead * 90);

            Assert.True(StepFastUntil(() => a.isDead, 60));
            StepFast(30);
            Assert.True(Vector3.Dot(a.eBoard1.Position - tree, ahead) < half);
            f.Step(2);
        }

        // Job 20: landing hard (root faster than fallSpeed, a strained joint) kills the rider; a
        // soft landing does not.
        [Fact]
        public void HardLandingCrashesTheRiderAndASoftOneDoesNot()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            Place(a, new Vector3(-9000, Ground(-9000, -9000) + 10, -9000), new Vector3(0, -30, 0));
            StepFast(40);
            Assert.False(a.isDead);

            // Whether a strained joint and a fast root meet in one step depends on the fall, so
            // drop harder until one kills; a landing of 600 always does.
            foreach (float speed in new[] { 250f, 350f, 600f })
            {
                Place(a, new Vector3(-9000, Ground(-9000, -9000) + 40, -9000), new Vector3(0, -speed, 0));
                if (StepFastUntil(() => a.isDead, 30))
                    break;
            }
            Assert.True(a.isDead);
            Assert.False(a.jBoard1.IsActive);
            f.Step(2);
        }

        // Job 21 and its rules: inside 20 cells of the edge, heading out, the HUD number is the
        // gap to the kill line (one cell in) over 60; turning away clears it; past the kill line
        // the rider dies and is pushed back in.
        [Fact]
        public void OutOfBoundsWarnsWithTheGapNearTheEdgeAndKillsPastTheLastCell()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            float kill = Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing;
            float zone = Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * 20;
            Assert.Equal(12768f, kill);
            Assert.Equal(12160f, zone);

            // The warning shows only after 4 s of riding: hold the rider in the air outside the
            // zone meanwhile.
            float z = -9000;
            for (int i = 0; i < 250; i++)
            {
                Place(a, new Vector3(zone - 100, Ground(zone - 100, z) + 50, z), Vector3.Zero);
                StepFast(1);
            }
            Assert.False(a.isHeadingOutOfBounds);
            Assert.Equal("0.0", a.OutOfBoundsDistance);
            Assert.True(a.totalTime > 4);

            float lastGap = float.MaxValue;
            for (float x = kill - 300; x < kill - 60; x += 40)
            {
                Place(a, new Vector3(x, Ground(x, z) + 30, z), new Vector3(100, 0, 0));
                float rootX = a.Bones[0].bEntity.Position.X;
                f.Step(1);
                // A drawn frame may run more than one update: the gap is from a root position
                // between the placed one and the current one.
                float gap = float.Parse(a.OutOfBoundsDistance, CultureInfo.InvariantCulture);
                Assert.True(a.isHeadingOutOfBounds);
                Assert.InRange(gap, (kill - a.Bones[0].bEntity.Position.X) / 60 - 0.051f, (kill - rootX) / 60 + 0.051f);
                Assert.True(gap < lastGap);
                lastGap = gap;
            }
            Assert.InRange(lastGap, 0.5f, 2.0f);

            Place(a, new Vector3(kill - 200, Ground(kill - 200, z) + 30, z), new Vector3(-100, 0, 0));
            f.Step(2);
            Assert.False(a.isHeadingOutOfBounds);
            Assert.False(a.isDead);

            Place(a, new Vector3(kill + 10, Ground(kill - 30, z) + 5, z), new Vector3(50, 0, 0));
            f.Step(1);
            Assert.True(a.isDead);
            Assert.False(a.jBoard1.IsActive);
            StepFast(20);
            Assert.True(a.Bones[0].bEntity.LinearVelocity.X < 0);
        }

        // Job 22 and its rule: only the valley floor (board below height 2, a wheel down) for
        // more than 1 s finishes; the slope does not. Then "Level complete" pulses and X leaves
        // for the main menu (job 26).
        [Fact]
        public void StayingOnTheValleyFloorForASecondFinishesTheLevel()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            StepFast(60);
            Assert.True(a.eBoard1.Position.Y > 2);
            Assert.False(a.isFinished);
            Assert.Equal(0f, a.finishTime);

            Place(a, new Vector3(-9000, Ground(-9000, -9000) + 3, -9000), Vector3.Zero);
            Assert.True(StepFastUntil(() => a.finishTime > 0, 30));
            Assert.True(a.eBoard1.Position.Y < 2);
            Assert.True(a.numWheelsOnGround >= 1);
            Assert.False(a.isFinished);
            StepFast(40);
            Assert.False(a.isFinished);
            Assert.True(StepFastUntil(() => a.isFinished, 60));
            Assert.True(a.finishTime > 1);
            Assert.False(a.isDead);

            // "Level complete" grows in and pulses.
            float scale = a.texScale;
            f.Step(10);
            Assert.True(a.texScale > scale + 0.2f);
        }

        // Job 23: Y after a crash and after a finish puts the rider back at the start spot to
        // ready again; holding Y for 2 s while riding does the same, tapping it does not.
        [Fact]
        public void YRestartsAfterACrashOrAFinishAndHoldingYRestartsWhileRiding()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            Vector3 start = a.Bones[0].startingPosition;
            Vector3 boardStart = a.eBoard1SP;
            StepFast(90);
            Assert.True(Vector3.Distance(start, a.Bones[0].bEntity.Position) > 20);

            f.Press(Buttons.X, f.Pad);
            Assert.True(a.isDead);
            f.Press(Buttons.Y, f.Pad);
            AssertBackAtStart(a, start, boardStart);

            f.StartLevel();
            Place(a, new Vector3(-9000, Ground(-9000, -9000) + 3, -9000), Vector3.Zero);
            Assert.True(StepFastUntil(() => a.isFinished, 150));
            f.Press(Buttons.Y, f.Pad);
            AssertBackAtStart(a, start, boardStart);

            f.StartLevel();
            f.Press(Buttons.Y, f.Pad);
            Assert.True(Game1.hasStartedLevel[0]);
            GamePad.SetStateForTests(f.Pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Y));
            StepFast(30);
            Assert.InRange(Game1.downTimeY, 0.3f, 1.9f);
            Assert.True(Game1.hasStartedLevel[0]);
            f.Step(1);
            Assert.True(StepFastUntil(() => !Game1.hasStartedLevel[0], 120));
            GamePad.SetStateForTests(f.Pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0));
            f.Step(2);
            AssertBackAtStart(a, start, boardStart);
        }

        // Job 25: Start pauses (the riders stop); B resumes; "Restart level" puts the rider back
        // at the start; "View controls" opens the diagram and B closes it; "Exit to main menu"
        // leaves the level (job 26).
        [Fact]
        public void PauseMenuResumesRestartsShowsControlsAndExits()
        {
            f.EnterLevel(Game1.trialSeed1);
            Actor a = Game1.player[0];
            Vector3 start = a.Bones[0].startingPosition;
            StepFast(30);

            f.Press(Buttons.Start, f.Pad);
            Assert.True(Game1.isPaused);
            Assert.NotNull(Game1.ps);
            Assert.Equal(0, Game1.ps.currentOptionSelection);
            Vector3 held = a.Bones[0].bEntity.Position;
            StepFast(10);
            Assert.Equal(held, a.Bones[0].bEntity.Position);
            f.Press(Buttons.B, f.Pad);
            Assert.False(Game1.isPaused);
            Assert.Null(Game1.ps);
            StepFast(10);
            Assert.NotEqual(held, a.Bones[0].bEntity.Position);

            f.Press(Buttons.Start, f.Pad);
            f.Press(Buttons.DPadDown, f.Pad);
            Assert.Equal(1, Game1.ps.currentOptionSelection);
            f.Press(Buttons.A, f.Pad);
            Assert.False(Game1.isPaused);
            AssertBackAtStart(a, start, a.eBoard1SP);

            f.Press(Buttons.Start, f.Pad);
            f.Press(Buttons.DPadDown, f.Pad);
            f.Press(Buttons.DPadDown, f.Pad);
            Assert.Equal(2, Game1.ps.currentOptionSelection);
            f.Press(Buttons.A, f.Pad);
            Assert.True(ShowingControls(Game1.ps));
            f.Press(Buttons.B, f.Pad);
            Assert.NotNull(Game1.ps);
            Assert.False(ShowingControls(Game1.ps));
            Assert.True(Game1.isPaused);

            f.Press(Buttons.DPadDown, f.Pad);
            Assert.Equal(3, Game1.ps.currentOptionSelection);
            f.Press(Buttons.A, f.Pad);
            AssertAtMainMenu();
        }

        // Job 26 in the bought game with a chosen seed: X after a finish and X after a crash
        // both return to the main menu, and the seed is kept for the next level select.
        [Fact]
        public void XAfterAFinishOrACrashExitsToTheMainMenuKeepingTheSeed()
        {
            try
            {
                Guide.MarkBoughtForTests(true);
                f.EnterLevel(BoughtSeed);
                Assert.Equal(BoughtSeed, Game1.gameTerrain.currentSeed);
                Actor a = Game1.player[0];
                Place(a, new Vector3(-9000, Ground(-9000, -9000) + 3, -9000), Vector3.Zero);
                Assert.True(StepFastUntil(() => a.isFinished, 150));
                f.Press(Buttons.X, f.Pad);
                AssertAtMainMenu();
                Assert.Equal(BoughtSeed, Game1.terrainSeed);

                f.EnterLevel(BoughtSeed);
                Assert.Equal(BoughtSeed, Game1.gameTerrain.currentSeed);
                f.Press(Buttons.X, f.Pad);
                Assert.True(Game1.player[0].isDead);
                Assert.True(Game1.menuDone);
                f.Press(Buttons.X, f.Pad);
                AssertAtMainMenu();
                Assert.Equal(BoughtSeed, Game1.terrainSeed);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // Job 24 and the vote rule: the first rider to stay on the valley floor wins; the other
        // cannot win after; a Y held by one and pressed by the other resets both riders.
        [Fact]
        public void TwoPlayerFirstOnTheValleyFloorWinsAndTheYVoteResetsBoth()
        {
            try
            {
                Guide.MarkBoughtForTests(true);
                EnterTwoPlayerLevel();
                Actor a = Game1.player[0], b = Game1.player[1];
                Assert.Equal(-1, Game1.winner);

                Place(b, new Vector3(-9000, Ground(-9000, -9000) + 3, -9000), Vector3.Zero);
                Assert.True(StepFastUntil(() => Game1.winner != -1, 150));
                Assert.Equal(1, Game1.winner);
                Assert.True(b.isFinished);
                Place(a, new Vector3(-8900, Ground(-8900, -8900) + 3, -8900), Vector3.Zero);
                StepFast(120);
                Assert.Equal(1, Game1.winner);
                Assert.False(a.isFinished);
                f.Step(5);

                // A lone Y changes nothing; held by one and pressed by the other, it passes.
                GamePad.SetStateForTests(Game1.playerIndex[0], new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Y));
                StepFast(10);
                f.Step(1);
                Assert.Equal(0, Game1.downYPlayer);
                Assert.True(a.yFade > 0.5f);
                Assert.Equal(1, Game1.winner);
                f.Press(Buttons.Y, Game1.playerIndex[1]);
                GamePad.SetStateForTests(Game1.playerIndex[0], new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0));
                f.Step(2);
                Assert.Equal(-1, Game1.winner);
                Assert.False(Game1.hasStartedLevel[0]);
                Assert.False(Game1.hasStartedLevel[1]);
                Assert.False(b.isFinished);
                Assert.True(Vector3.Distance(a.eBoard1SP, a.eBoard1.Position) < 5);
                Assert.True(Vector3.Distance(b.eBoard1SP, b.eBoard1.Position) < 5);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // Jobs 24-26 in two-player: Start on pad 2 opens its own pause menu (Resume / View
        // controls only); an X held by one and pressed by the other leaves for the main menu
        // with the seed kept.
        [Fact]
        public void TwoPlayerPadTwoPausesAndTheXVoteExitsToTheMainMenu()
        {
            try
            {
                Guide.MarkBoughtForTests(true);
                EnterTwoPlayerLevel();
                PlayerIndex pad2 = Game1.playerIndex[1];

                f.Press(Buttons.Start, pad2);
                Assert.True(Game1.isPaused);
                f.Press(Buttons.DPadDown, f.Pad);
                Assert.Equal(0, Game1.ps.currentOptionSelection);
                f.Press(Buttons.DPadDown, pad2);
                Assert.Equal(1, Game1.ps.currentOptionSelection);
                f.Press(Buttons.DPadDown, pad2);
                Assert.Equal(0, Game1.ps.currentOptionSelection);
                f.Press(Buttons.DPadUp, pad2);
                f.Press(Buttons.A, pad2);
                Assert.True(ShowingControls(Game1.ps));
                f.Press(Buttons.B, pad2);
                f.Press(Buttons.B, pad2);
                Assert.False(Game1.isPaused);
                Assert.Null(Game1.ps);

                GamePad.SetStateForTests(pad2, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.X));
                f.Step(5);
                Assert.Equal(1, Game1.downXPlayer);
                Assert.True(Game1.menuDone);
                // Player one's first X bails them (that press is kept from the vote); the next
                // one passes it.
                f.Press(Buttons.X, f.Pad);
                Assert.True(Game1.player[0].isDead);
                Assert.True(Game1.menuDone);
                f.Press(Buttons.X, f.Pad);
                GamePad.SetStateForTests(pad2, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0));
                AssertAtMainMenu();
                Assert.Equal(BoughtSeed, Game1.terrainSeed);
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        void AssertBackAtStart(Actor a, Vector3 start, Vector3 boardStart)
        {
            f.Step(1);
            Assert.False(a.isDead);
            Assert.False(a.isFinished);
            Assert.False(Game1.hasStartedLevel[0]);
            Assert.True(a.jBoard1.IsActive);
            Assert.True(Vector3.Distance(start, a.Bones[0].bEntity.Position) < 5);
            Assert.True(Vector3.Distance(boardStart, a.eBoard1.Position) < 5);
        }

        void AssertAtMainMenu()
        {
            Assert.True(f.StepUntil(() => Game1.menuScreen != null, 30));
            Assert.IsType<MainMenuScreen>(Game1.menuScreen);
            Assert.False(Game1.menuDone);
            Assert.Null(Game1.player[0]);
            Assert.Null(Game1.ps);
            Assert.False(Game1.isPaused);
        }

        static bool ShowingControls(PauseScreen ps)
        {
            return (bool)typeof(PauseScreen).GetField("isShowingControls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ps);
        }

        /// <summary>
        /// A started two-player level with BoughtSeed: main menu → Multiplayer → a second pad
        /// joins and readies → Start; both skip the intro and ready. A loaded one is reused
        /// through pause → "Restart level".
        /// </summary>
        void EnterTwoPlayerLevel()
        {
            if (!(Game1.menuDone && Game1.numPlayers == 2 && Game1.player[1] != null && Game1.gameTerrain != null
                && Game1.gameTerrain.isTerrainLoaded && Game1.gameTerrain.currentSeed == BoughtSeed))
            {
                // ToMainMenu leaves "Quit game" (3) selected; down wraps to 0, then 1 (Multiplayer).
                f.ToMainMenu();
                Game1.terrainSeed = BoughtSeed;
                f.Press(Buttons.DPadDown, f.Pad);
                f.Press(Buttons.DPadDown, f.Pad);
                f.Press(Buttons.A, f.Pad);
                Assert.NotNull(Game1.levelSelectScreen);
                Assert.Equal(2, Game1.numPlayers);
                PlayerIndex pad2 = f.Pad == PlayerIndex.One ? PlayerIndex.Two : PlayerIndex.One;
                f.Press(Buttons.A, pad2);
                Assert.True(StepFastUntil(() => Game1.player[1] != null, 600));
                f.Press(Buttons.A, pad2);
                Assert.True(StepFastUntil(() => Game1.avatars[(int)f.Pad] != null && Game1.avatars[(int)f.Pad].isAvatarLoaded, 600));
                for (int i = 0; i < 30 && !Game1.menuDone; i++)
                {
                    f.Press(Buttons.Start, f.Pad);
                    StepFastUntil(() => Game1.menuDone, 600);
                }
                Assert.True(f.StepUntil(() => Game1.gameTerrain != null && Game1.gameTerrain.isTerrainLoaded && Game1.player[1] != null, 3000));
            }
            else
            {
                // Pause → "Restart level" resets both riders.
                if (Game1.ps == null)
                    f.Press(Buttons.Start, f.Pad);
                f.Press(Buttons.DPadDown, f.Pad);
                Assert.Equal(1, Game1.ps.currentOptionSelection);
                f.Press(Buttons.A, f.Pad);
            }
            if (Game1.introCamera != null)
                f.Press(Buttons.A, f.Pad);
            f.Press(Buttons.A, f.Pad);
            f.Press(Buttons.A, Game1.playerIndex[1]);
            Assert.True(StepFastUntil(() => Game1.hasStartedLevel[0] && Game1.hasStartedLevel[1], 300));
        }

        /// <summary>Steps Update only (no Draw), for waits on the physics and the countdown.</summary>
        void StepFast(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                f.Game.SuppressDraw();
                f.Game.RunOneFrame();
            }
        }

        bool StepFastUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                StepFast(1);
            }
            return condition();
        }

        /// <summary>
        /// Moves the rider's bones and board together so the board is at the given point, all
        /// moving with one velocity (as ResetPlayer moves them).
        /// </summary>
        static void Place(Actor a, Vector3 boardAt, Vector3 velocity)
        {
            Vector3 d = boardAt - a.eBoard1.Position;
            foreach (Bone b in a.Bones)
            {
                b.bEntity.Position += d;
                b.bEntity.AngularVelocity = Vector3.Zero;
                b.bEntity.LinearVelocity = velocity;
            }
            a.eBoard1.Position += d;
            a.eBoard1.AngularVelocity = Vector3.Zero;
            a.eBoard1.LinearVelocity = velocity;
        }

        /// <summary>The terrain's height under a point, by the game's terrain ray.</summary>
        static float Ground(float x, float z)
        {
            RayCastResult hit;
            Assert.True(Game1.bepu.Space.RayCast(new Ray(new Vector3(x, 100000, z), Vector3.Down), 1000000, e => e.CollisionRules.Group == Game1.gameTerrain.gTerrain, out hit));
            return hit.HitData.Location.Y;
        }
    }
}
