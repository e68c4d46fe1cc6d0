// Stands in for the Xbox 360 controller, Microsoft.Xna.Framework.Input.GamePad of XNA 4.0. Compiled
// into the game, it takes the place of MonoGame's GamePad (warning CS0436). A connected controller
// is read through MonoGame's own GamePad; without one the keyboard drives player one and player
// two (keys listed in README.md); a test may set a pad's state.
extern alias MonoGameFramework;

using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        // Player one's keys, then player two's, in this order: left stick and D-pad up, down,
        // left, right; right stick up, down, left, right; left trigger, right trigger; then the
        // buttons in the order of keyButtons.
        static readonly Keys[][] playerKeys =
        {
            new Keys[]
            {
                Keys.Up, Keys.Down, Keys.Left, Keys.Right,
                Keys.I, Keys.K, Keys.J, Keys.L,
                Keys.Q, Keys.R,
                Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Enter, Keys.Escape,
                Keys.W, Keys.E, Keys.C, Keys.V,
            },
            new Keys[]
            {
                Keys.NumPad8, Keys.NumPad2, Keys.NumPad4, Keys.NumPad6,
                Keys.Home, Keys.End, Keys.Delete, Keys.PageDown,
                Keys.NumPad1, Keys.NumPad3,
                Keys.NumPad0, Keys.Decimal, Keys.NumPad7, Keys.NumPad9, Keys.Add, Keys.Subtract,
                Keys.Divide, Keys.Multiply, Keys.NumPad5, Keys.Insert,
            },
        };

        static readonly Buttons[] keyButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftStick, Buttons.RightStick,
        };

        static readonly GamePadState?[] statesForTests = new GamePadState?[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState? stateForTests = statesForTests[(int)playerIndex];
            if (stateForTests.HasValue)
                return stateForTests.Value;

            GamePadState state = MonoGameFramework::Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (state.IsConnected || (int)playerIndex >= playerKeys.Length)
                return state;

            return FromKeyboard(Keyboard.GetState(), playerKeys[(int)playerIndex]);
        }

        /// <summary>
        /// For tests only: GetState answers this state for the pad; null gives the pad back to the
        /// controller and keyboard.
        /// </summary>
        internal static void SetStateForTests(PlayerIndex playerIndex, GamePadState? state)
        {
            statesForTests[(int)playerIndex] = state;
        }

        /// <summary>
        /// A held key gives a full stick, trigger or button; a pulled trigger also presses
        /// Buttons.LeftTrigger or RightTrigger, which the game reads, and the left stick keys
        /// also press the D-pad. Two stick keys at once give a diagonal of length 1, as a real stick would.
        /// </summary>
        static GamePadState FromKeyboard(KeyboardState keyboard, Keys[] keys)
        {
            Vector2 left = Stick(keyboard, keys[0], keys[1], keys[2], keys[3]);
            Vector2 right = Stick(keyboard, keys[4], keys[5], keys[6], keys[7]);
            float leftTrigger = keyboard.IsKeyDown(keys[8]) ? 1.0f : 0.0f;
            float rightTrigger = keyboard.IsKeyDown(keys[9]) ? 1.0f : 0.0f;

            Buttons buttons = 0;
            if (leftTrigger > 0.0f)
                buttons |= Buttons.LeftTrigger;
            if (rightTrigger > 0.0f)
                buttons |= Buttons.RightTrigger;
            if (keyboard.IsKeyDown(keys[0]))
                buttons |= Buttons.DPadUp;
            if (keyboard.IsKeyDown(keys[1]))
                buttons |= Buttons.DPadDown;
            if (keyboard.IsKeyDown(keys[2]))
                buttons |= Buttons.DPadLeft;
            if (keyboard.IsKeyDown(keys[3]))
                buttons |= Buttons.DPadRight;
            for (int i = 0; i < keyButtons.Length; i++)
            {
                if (keyboard.IsKeyDown(keys[10 + i]))
                    buttons |= keyButtons[i];
            }

            return new GamePadState(left, right, leftTrigger, rightTrigger, buttons);
        }

        static Vector2 Stick(KeyboardState keyboard, Keys up, Keys down, Keys left, Keys right)
        {
            Vector2 stick = Vector2.Zero;
            if (keyboard.IsKeyDown(up))
                stick.Y += 1.0f;
            if (keyboard.IsKeyDown(down))
                stick.Y -= 1.0f;
            if (keyboard.IsKeyDown(left))
                stick.X -= 1.0f;
            if (keyboard.IsKeyDown(right))
                stick.X += 1.0f;
            if (stick.LengthSquared() > 1.0f)
                stick.Normalize();
            return stick;
        }
    }
}
