extern alias AvatarPoserGame;
using System;
using Microsoft.Xna.Framework;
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
