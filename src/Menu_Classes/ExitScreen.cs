/*
 * Runs the quit confirmation each frame. Update fades the screen in, darkens the background and
 * pulses the selected answer. It also compares the first gamepad's input with its state on the
 * previous frame, so each press acts only once. Choosing No, or pressing B, builds a new main menu
 * from the current background alpha and clears Game1.exitScreen; choosing Yes calls
 * Game1.ExitGame. Draw reads the same fields (fade alpha, pulse scale and selection), so it shows
 * what the last Update left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarPoser.Menu_Classes
{
    /// <summary>
    /// Quit confirmation opened from the main menu: Yes quits the game, No or B goes back to the
    /// main menu with "Quit game" selected.
    /// </summary>
    public class ExitScreen
    {
        /// <summary>
        /// Fade of every element but the background; it starts at 0 and rises to 1 in Update.
        /// </summary>
        public float alpha;
        public float bgAlpha = 1;
        public float scale = 1;
        public float scaleDir = -1;

        // 0 - Yes, 1 - No. No is selected first, so a second press of A does not quit.
        public int currentSelection = 1;

        /// <summary>
        /// BGAlpha carries over the background's current alpha, so its fade goes on without a jump;
        /// the same value is handed back to MainMenuScreen on leaving.
        /// </summary>
        public ExitScreen(float BGAlpha)
        {
            bgAlpha = BGAlpha;
        }

        public void Update(GameTime gameTime)
        {
            // The target is 1.1, not 1, so alpha passes 1 after a fixed number of frames and is
            // then clamped. Each step keeps 0.75 of the gap: from 0 the values run 0.275, 0.481,
            // and so on, and after eight updates the gap is 0.110 (alpha 0.99). The ninth update
            // gives about 1.017, which is clamped to 1.
            alpha = MathHelper.Lerp(alpha, 1.1f, 0.25f);
            if (alpha > 1)
            {
                alpha = 1;
            }

            // The background darkens toward menuDarkness, as behind the controls screen.
            bgAlpha = MathHelper.SmoothStep(bgAlpha, Game1.menuDarkness, .15f);

            // The selected answer pulses between 0.95 and 1, as on the main menu.
            if (scaleDir == 1)
            {
                scale = MathHelper.SmoothStep(scale, 1f, 0.2f);
            }
            if (scaleDir == -1)
            {
                scale = MathHelper.SmoothStep(scale, 0.95f, 0.2f);
            }
            // The direction flips at 0.99 and 0.96, just short of the targets 1 and 0.95, because
            // each SmoothStep only covers part of the remaining gap and never reaches the target
            // itself.
            if (scaleDir == 1 && scale >= 0.99f)
            {
                scaleDir = -1;
            }
            if (scaleDir == -1 && scale <= 0.96f)
            {
                scaleDir = 1;
            }

            // Left stick (on the frame it first passes 0.5) or D-pad, up or down, switches between
            // the two answers.
            bool move = (Game1.gps[0].ThumbSticks.Left.Y < -0.5f || Game1.gps[0].ThumbSticks.Left.Y > 0.5f) &&
                !(Game1.lastGPS[0].ThumbSticks.Left.Y < -0.5f || Game1.lastGPS[0].ThumbSticks.Left.Y > 0.5f);

            if ((Game1.gps[0].IsButtonDown(Buttons.DPadUp) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadUp)) ||
                (Game1.gps[0].IsButtonDown(Buttons.DPadDown) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadDown)))
            {
                move = true;
            }

            if (move)
            {
                // With only two answers, up and down both just swap 0 and 1.
                currentSelection = 1 - currentSelection;
                // The newly selected answer starts at full size and begins shrinking, so the pulse
                // restarts with each move.
                scale = 1;
                scaleDir = -1;
                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0f);
            }

            // A and Start are checked before B and Back, and the else means a frame with both
            // kinds of press acts on the selection only.
            if ((Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                (Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)))
            {
                if (currentSelection == 0)
                {
                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                    Game1.ExitGame();
                }
                else
                {
                    Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0f);
                    // bgAlpha goes back to the main menu, so the background keeps its current
                    // darkness instead of resetting.
                    Game1.menuScreen = new MainMenuScreen(3, bgAlpha);
                    Game1.exitScreen = null;
                }
            }
            else if ((Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
            {
                Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0f);
                Game1.menuScreen = new MainMenuScreen(3, bgAlpha);
                Game1.exitScreen = null;
            }
        }

        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Vector2 ctr = Game1.vScreen / 2;

            // The background is drawn and its batch ended before bloom.Draw runs; the text and
            // buttons are drawn in a second batch after it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Game1.texMenuBG, ctr, null, Color.White * bgAlpha, 0f, Game1.texMenuBGO, 1f, SpriteEffects.None, 0f);
            spriteBatch.End();

            Game1.bloom.Draw(gameTime);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // The header sits where the controls screen puts its own.
            spriteBatch.Draw(Game1.texQuitHeader, ctr + new Vector2(0, -Game1.rTitleSafe.Height / 2f + 45), null, Color.White * alpha, 0f, Game1.texQuitHeaderO, 1f, SpriteEffects.None, 0f);
            // The question sits 60 px above the centre, Yes 30 px below it and No 110 px below it.
            spriteBatch.Draw(Game1.texQuitConfirmation, ctr + new Vector2(0, -60), null, Color.White * alpha, 0f, Game1.texQuitConfirmationO, 1f, SpriteEffects.None, 0f);

            // The selected answer is drawn at the pulsing scale, the other at 0.85 and half alpha.
            if (currentSelection == 0)
            {
                spriteBatch.Draw(Game1.texYes, ctr + new Vector2(0, 30), null, Color.White * alpha, 0f, Game1.texYesO, scale, SpriteEffects.None, 0f);
                spriteBatch.Draw(Game1.texNo, ctr + new Vector2(0, 110), null, Color.White * alpha * 0.5f, 0f, Game1.texNoO, 0.85f, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texYes, ctr + new Vector2(0, 30), null, Color.White * alpha * 0.5f, 0f, Game1.texYesO, 0.85f, SpriteEffects.None, 0f);
                spriteBatch.Draw(Game1.texNo, ctr + new Vector2(0, 110), null, Color.White * alpha, 0f, Game1.texNoO, scale, SpriteEffects.None, 0f);
            }

            // The button hints are placed from the bottom-right corner of the title-safe area, so
            // they stay inside it on any screen size.
            spriteBatch.Draw(Game1.texButtonA, new Vector2(Game1.rTitleSafe.Right - 283, Game1.rTitleSafe.Bottom - 25), null, Color.White * alpha, 0f, Game1.texButtonAO, 0.4f, SpriteEffects.None, 0);
            spriteBatch.Draw(Game1.texSelect, new Vector2(Game1.rTitleSafe.Right - 215, Game1.rTitleSafe.Bottom - 25), null, Color.White * alpha, 0f, Game1.texSelectO, 1, SpriteEffects.None, 0);
            spriteBatch.Draw(Game1.texButtonB, new Vector2(Game1.rTitleSafe.Right - 120, Game1.rTitleSafe.Bottom - 25), null, Color.White * alpha, 0f, Game1.texButtonBO, 0.4f, SpriteEffects.None, 0);
            spriteBatch.Draw(Game1.texBack, new Vector2(Game1.rTitleSafe.Right - 60, Game1.rTitleSafe.Bottom - 25), null, Color.White * alpha, 0f, Game1.texBackO, 1, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
