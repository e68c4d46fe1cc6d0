extern alias AvatarPoserGame;
using System;
using System.Collections.Generic;
using System.Reflection;
using AvatarPoser.TerrainBuilder;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;
using GamePad = AvatarPoserGame::Microsoft.Xna.Framework.Input.GamePad;

namespace AvatarPoser.Tests
{
    public partial class JobTests
    {
        static Actor Rider
        {
            get { return Game1.player[0]; }
        }

        static Vector3 RiderPosition
        {
            get { return Game1.player[0].Bones[0].bEntity.Position; }
        }

        // Height of the snow under a point, through the physics terrain.
        static float Ground(Vector3 p)
        {
            RayCastResult hit;
            Assert.True(Game1.bepu.Space.RayCast(new Ray(p + Vector3.Up * 10000, Vector3.Down), 100000, e => e.CollisionRules.Group == Game1.gameTerrain.gTerrain, out hit));
            return hit.HitData.Location.Y;
        }

        // Heading of a direction on the ground plane, in degrees.
        static float Heading(Vector3 v)
        {
            return MathHelper.ToDegrees((float)Math.Atan2(v.X, v.Z));
        }

        static float Turned(float from, float to)
        {
            return MathHelper.ToDegrees(MathHelper.WrapAngle(MathHelper.ToRadians(to - from)));
        }

        static int StagesDone()
        {
            GameTerrain t = Game1.gameTerrain;
            bool[] stages = { t.isGenerated1, t.isGenerated2, t.isGenerated3, t.isGenerated4, t.isShaped1, t.isShaped2, t.isShaped3, t.isShaped4,
                t.isAdded, t.isMeshed1, t.isMeshed2, t.isMeshed3, t.isMeshed4, t.isMeshed5 };
            int n = 0;
            foreach (bool done in stages)
                if (done)
                    n++;
            return n;
        }

        // Where the next particle of a particle system will go: it moves on when particles are added.
        static int NextParticle(ParticleSystem system)
        {
            return (int)typeof(ParticleSystem).GetField("firstFreeParticle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
        }

        void SetPad(GamePadState state)
        {
            GamePad.SetStateForTests(f.Pad, state);
        }

        static GamePadState Stick(float x, float y)
        {
            return new GamePadState(new Vector2(x, y), Vector2.Zero, 0, 0, (Buttons)0);
        }

        // Job 13: Start on the level select hands over to the level build; the loading panel counts
        // the 14 stages one a frame up to the full bar, and the level that comes up is the trial
        // seed's terrain in the physics, with trees, a sky and the rider, while the music fades.
        [Fact]
        public void LaunchGeneratesTheTerrainInFourteenStepsAndBuildsTheLevel()
        {
            Assert.True(Guide.IsTrialMode);
            f.LaunchLevel();
            Assert.Null(Game1.levelSelectScreen);

            List<int> stages = new List<int>();
            Assert.True(f.StepUntil(() =>
            {
                if (Game1.gameTerrain != null)
                    stages.Add(StagesDone());
                return GameFixture.IsLevelLoaded;
            }, 3000));
            Assert.Equal(14, stages[stages.Count - 1]);
            for (int i = 1; i < stages.Count; i++)
                Assert.InRange(stages[i] - stages[i - 1], 0, 1);

            Assert.Equal(Game1.trialSeed1, Game1.gameTerrain.currentSeed);
            Assert.True(Game1.gameTerrain.vTrees.Count > 0);
            Assert.InRange(Game1.dSky, 1, 10);
            Assert.NotNull(Game1.introCamera);
            // The rider stands on the snow near the summit.
            Assert.InRange(RiderPosition.Y - Ground(RiderPosition), 0, 20);
            Assert.True(Ground(RiderPosition) > Ground(Vector3.Zero) + 1000);
            // The head turns about the top of the neck.
            Bone neck = Rider.Bones[3], head = Rider.Bones[4];
            Assert.Equal(neck.bPosition.Y + neck.bScale.Y / 2, head.bJointPosition.Y, 2);
        }

        // Job 14: the intro camera flies in toward the rider; A cuts to the chase camera behind
        // the rider.
        [Fact]
        public void IntroFliesTowardTheRiderAndASkipsToTheChaseCamera()
        {
            if (Game1.introCamera == null || !GameFixture.IsLevelLoaded)
                f.LoadLevel();
            f.Step(2);
            Vector3 start = Game1.introCamera.Position;
            float before = Vector3.Distance(start, RiderPosition);
            f.Step(20);
            Assert.NotNull(Game1.introCamera);
            Assert.True(Game1.introCamera.isRunning);
            Assert.True(Vector3.Distance(Game1.introCamera.Position, start) > 10);
            Assert.True(Vector3.Distance(Game1.introCamera.Position, RiderPosition) < before);
            o.WriteLine($"intro {before} -> {Vector3.Distance(Game1.introCamera.Position, RiderPosition)}");

            f.Press(Buttons.A, f.Pad);
            Assert.Null(Game1.introCamera);
            Camera chase = Game1.bepu.Camera[0];
            Assert.True(chase.isChaseCameraMode);
            Assert.Same(Rider.Bones[0].bEntity, chase.entityToChase);
            Assert.InRange(Vector3.Distance(chase.Position, RiderPosition), 5, 80);
            Assert.False(Game1.hasStartedLevel[0]);
        }

        // Job 15: on the starting spot the left stick moves the board over the snow and the
        // right stick turns it; A readies and starts the countdown.
        [Fact]
        public void StartSpotMovesWithTheLeftStickTurnsWithTheRightAndAReadies()
        {
            f.ToStartSpot(Game1.trialSeed1);
            Vector3 spot = Rider.startingPosition;
            Vector3 board = Rider.eBoard1.Position;
            f.Hold(Stick(0, 1), 60, f.Pad);
            f.Step(30);
            o.WriteLine($"spot moved {Vector3.Distance(Rider.startingPosition, spot)} board moved {Vector3.Distance(Rider.eBoard1.Position, board)} above ground {Rider.eBoard1.Position.Y - Ground(Rider.eBoard1.Position)}");
            Assert.True(Vector3.Distance(Rider.startingPosition, spot) > 20);
            Assert.True(Vector3.Distance(Rider.eBoard1.Position, board) > 20);
            Assert.InRange(Rider.eBoard1.Position.Y - Ground(Rider.eBoard1.Position), 0, 20);

            float heading = Heading(Rider.eBoard1.OrientationMatrix.Forward);
            f.Hold(new GamePadState(Vector2.Zero, new Vector2(1, 0), 0, 0, (Buttons)0), 60, f.Pad);
            f.Step(30);
            o.WriteLine($"turned {Turned(heading, Heading(Rider.eBoard1.OrientationMatrix.Forward))}");
            Assert.True(Math.Abs(Turned(heading, Heading(Rider.eBoard1.OrientationMatrix.Forward))) > 45);

            Assert.False(Game1.hasStartedCountdown);
            f.Press(Buttons.A, f.Pad);
            Assert.True(Game1.hasStartedCountdown);
        }

        // Job 16: ready → "Ready" (tick 1) with the rider held on the spot, 0.75 s later "Go":
        // the rider is released and slides off downhill.
        [Fact]
        public void CountdownHoldsTheRiderThenGoReleasesItDownhill()
        {
            f.ToStartSpot(Game1.trialSeed1);
            f.Press(Buttons.A, f.Pad);
            Assert.True(Game1.hasStartedCountdown);
            Vector3 held = RiderPosition;
            f.Step(20);
            Assert.False(Game1.hasStartedLevel[0]);
            Assert.True(Vector3.Distance(RiderPosition, held) < 3);

            int frames = 0;
            Assert.True(f.StepUntil(() => { frames++; return Game1.hasStartedLevel[0]; }, 120));
            o.WriteLine($"go after {frames + 22} frames");
            Assert.False(Rider.sl.IsActive);
            f.Step(60);
            Assert.True(RiderPosition.Y < held.Y - 10);
        }

        // Job 17: after Go the rider slides down the mountain with the chase camera behind and
        // above it, the shadow under it, the board sound up; carving sprays snow; the stick
        // steers one way or the other.
        [Fact]
        public void RiderSlidesDownhillFollowedByTheCameraAndTheStickSteers()
        {
            f.EnterLevel(Game1.trialSeed1);
            Vector3 start = RiderPosition;
            int spray = NextParticle(Game1.TrailParticles[0]);
            f.Step(60);
            Vector3 p = RiderPosition;
            Vector3 v = Rider.eBoard1.LinearVelocity;
            Camera chase = Game1.bepu.Camera[0];
            o.WriteLine($"drop {start.Y - p.Y} run {Vector3.Distance(new Vector3(p.X, 0, p.Z), new Vector3(start.X, 0, start.Z))} speed {v.Length()} cam {Vector3.Distance(chase.Position, p)} camAbove {chase.Position.Y - Ground(chase.Position)} shadow {Rider.shadowDistance} board {Game1.sndBoardI[0].Volume}");
            Assert.False(Rider.isDead);
            Assert.True(start.Y - p.Y > 10);
            Assert.True(v.Length() > 30);
            Assert.InRange(Vector3.Distance(chase.Position, p), 10, 120);
            Assert.True(Vector3.Dot(p - chase.Position, v) > 0);
            Assert.True(chase.Position.Y > Ground(chase.Position));
            Assert.InRange(Rider.shadowDistance, 0, 20);
            Assert.True(Game1.sndBoardI[0].Volume > 0);

            // Steering: the stick to the right turns the travel to the right (clockwise seen
            // from above), then to the left turns it back the other way.
            float right = SteerFor(1);
            float left = SteerFor(-1);
            o.WriteLine($"right {right} left {left} spray {spray}->{NextParticle(Game1.TrailParticles[0])}");
            Assert.True(right < -10);
            Assert.True(left > 10);
            Assert.NotEqual(spray, NextParticle(Game1.TrailParticles[0]));
            Assert.False(Rider.isDead);
        }

        // Holds the stick to one side for 40 frames: the change of heading of the travel.
        float SteerFor(float x)
        {
            float before = Heading(Rider.eBoard1.LinearVelocity);
            f.Hold(Stick(x, 0), 40, f.Pad);
            return Turned(before, Heading(Rider.eBoard1.LinearVelocity));
        }

        // Job 18: holding A pushes the board on faster than coasting from the same start, with
        // the fire exhaust and the rocket sound; letting go stops both.
        [Fact]
        public void BoosterSpeedsTheBoardUpWithFireAndStopsOnRelease()
        {
            f.EnterLevel(Game1.trialSeed1);
            f.Step(30);
            float speed = Rider.eBoard1.LinearVelocity.Length();
            f.Step(30);
            float coasting = Rider.eBoard1.LinearVelocity.Length() - speed;

            speed = Rider.eBoard1.LinearVelocity.Length();
            int fire = NextParticle(Game1.FireParticles[0]);
            SetPad(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
            f.Step(30);
            float boosted = Rider.eBoard1.LinearVelocity.Length() - speed;
            o.WriteLine($"coast +{coasting} boost +{boosted} fire {fire}->{NextParticle(Game1.FireParticles[0])} sound {Game1.sndBoosterI[0].Volume}");
            Assert.True(Rider.isBoosting);
            Assert.NotEqual(fire, NextParticle(Game1.FireParticles[0]));
            Assert.True(Game1.sndBoosterI[0].Volume > 0);
            Assert.True(boosted > coasting + 20);

            SetPad(Stick(0, 0));
            f.Step(2);
            Assert.False(Rider.isBoosting);
            Assert.Equal(0, Game1.sndBoosterI[0].Volume);
            fire = NextParticle(Game1.FireParticles[0]);
            f.Step(10);
            Assert.Equal(fire, NextParticle(Game1.FireParticles[0]));
        }

        // Job 19: a tap of LT whips the board round one way, a tap of RT the other way.
        [Fact]
        public void TriggerTapsSpinTheBoardOneWayOrTheOther()
        {
            f.EnterLevel(Game1.trialSeed1);
            f.Step(30);
            float left = SpinFor(Buttons.LeftTrigger);
            f.Step(20);
            float right = SpinFor(Buttons.RightTrigger);
            o.WriteLine($"LT {left} RT {right}");
            Assert.True(left > 60);
            Assert.True(right < -60);

            // Once the right trigger's second has run out, the trick ends and the stick steers.
            f.Step(50);
            Assert.Equal(0.0f, Get<float>(Rider, "trBoostDirection"));
        }

        // Taps the trigger: how far the board turns in the next 20 frames (counterclockwise seen
        // from above is positive).
        float SpinFor(Buttons trigger)
        {
            float before = Heading(Rider.eBoard1.OrientationMatrix.Forward);
            float turned = 0;
            f.Press(trigger, f.Pad);
            for (int i = 0; i < 18; i++)
            {
                float now = Heading(Rider.eBoard1.OrientationMatrix.Forward);
                turned += Turned(before, now);
                before = now;
                f.Step(1);
            }
            return turned;
        }

        static float[] Heights(GameTerrain terrain)
        {
            List<float> heights = new List<float>();
            for (int x = 0; x < 800; x += 37)
                for (int z = 0; z < 800; z += 41)
                    heights.Add(terrain.heightData[x, z]);
            return heights.ToArray();
        }

        // Job 9 (bought game, chosen seed): the level built from a seed, left and built again
        // from the same seed, has the same mountain, trees and sky; the generation from another
        // seed gives another mountain, and from the same seed the same one.
        [Fact]
        public void SameSeedGivesTheSameWorldAndAnotherSeedAnother()
        {
            Guide.MarkBoughtForTests(true);
            try
            {
                f.LoadLevel(13579);
                Assert.Equal(13579, Game1.gameTerrain.currentSeed);
                float[] heights = Heights(Game1.gameTerrain);
                List<Vector3> trees = new List<Vector3>(Game1.gameTerrain.vTrees);
                int sky = Game1.dSky;
                Vector3 spawn = RiderPosition;

                f.LoadLevel(13579);
                Assert.Equal(heights, Heights(Game1.gameTerrain));
                Assert.Equal(trees, Game1.gameTerrain.vTrees);
                Assert.Equal(sky, Game1.dSky);
                Assert.True(Vector3.Distance(spawn, RiderPosition) < 5);

                Assert.Equal(heights, Heights(Generate(13579)));
                Assert.NotEqual(heights, Heights(Generate(24680)));
            }
            finally
            {
                Guide.MarkBoughtForTests(false);
            }
        }

        // The loading stages that shape the heights, run on a terrain of their own.
        GameTerrain Generate(int seed)
        {
            GameTerrain t = new GameTerrain(f.Game.GraphicsDevice, f.Game.Content, 800, 800, 32.0f, 32.0f, 32.0f, 1, 4, seed);
            t.tGenerate1(); t.tGenerate2(); t.tGenerate3(); t.tGenerate4();
            t.tShape1(); t.tShape2(); t.tShape3(); t.tShape4();
            return t;
        }
    }
}
