/*
 * Drives the options menu: each Update fades the screen's alpha in and out, eases the shared
 * background darkness, reads edge-triggered gamepad input to open the controls screen or go back
 * to the main menu, and animates per-option scale and opacity. The constructor must run first,
 * because it fills the five-entry scale lists that Update indexes. Update does nothing while the
 * system Guide is visible. Draw only renders the shared bloom pass. Switching screens works by
 * replacing the screen objects held on Game1, not by returning a value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
namespace AvatarPoser.Menu_Classes
{
    public class OptionsScreen
    {
        public bool isDone;
        /// <summary>
        /// Fade state: +1 fades in, -1 fades out (ending in isDone), and 0 holds. The screen starts
        /// at +1 with alpha 0, so it fades in on its first frames.
        /// </summary>
        public float fadeDir = +1;
        public bool isSelectingOption = true;
        public float lifetime, alpha, bgAlpha;
        public int currentOptionSelection = 0;
        public List<float> scaleOption, scaleOptionAlpha;
        float containerScaleX = 475;
        float containerScaleY = 500;
        /// <summary>
        /// Selection picks the highlighted option. BGAlpha carries the previous screen's background
        /// darkness over, so the backdrop does not jump.
        /// </summary>
        public OptionsScreen(int Selection, float BGAlpha)
        {
            // Switches the global bloom preset to index 12 as soon as this screen is created.
            Game1.bloomSettingsIndex = 12;
            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
            bgAlpha = BGAlpha;
            currentOptionSelection = Selection;
            scaleOption = new List<float>();
            // Five entries each, matching the fixed loop bound in Update.
            for (int i = 0; i < 5; i++)
                scaleOption.Add(0.7f);
            scaleOptionAlpha = new List<float>();
            for (int i = 0; i < 5; i++)
                scaleOptionAlpha.Add(0.5f);
        }
        public void Update(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (!Guide.IsVisible)
            {
                // Lerping toward 1.1 rather than 1 lets alpha actually pass the 0.99 threshold
                // that ends the fade-in, since each step covers only a quarter of the remaining
                // gap.
                if (fadeDir == +1)
                    alpha = MathHelper.Lerp(alpha, +1.1f, 0.25f);
                else if (fadeDir == -1)
                    alpha = MathHelper.Lerp(alpha, +0, 0.25f);
                // While holding at alpha exactly 0, the screen waits about one second of game time
                // and then starts fading in again.
                if (fadeDir == 0 && alpha == 0 && lifetime <= 1)
                    lifetime += delta;
                else if (fadeDir == 0 && alpha == 0 && lifetime >= 1)
                {
                    fadeDir = +1;
                    lifetime = 0;
                }
                else if (fadeDir == +1 && alpha >= 0.99f)
                    fadeDir = 0;
                else if (fadeDir == -1 && alpha <= 0.025f)
                    isDone = true;

                // Eases the carried-over darkness toward the game-wide menu darkness level.
                bgAlpha = MathHelper.SmoothStep(bgAlpha, Game1.menuDarkness, 0.15f);
                // Compares current and previous gamepad states, so holding A fires only once per
                // press.
                if (Game1.gps[0].IsButtonDown(Buttons.A))
                    if (((Game1.lastGPS[0].IsButtonUp(Buttons.A)) && (isSelectingOption)))
                        if (currentOptionSelection == 0)
                        {
                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                            Game1.controlsScreen = new ControlsScreen(bgAlpha, 1, 0);
                        }
                // B and Back both return to the main menu, which is created with entry 3 selected
                // and the current darkness.
                if (((Game1.gps[0].IsButtonDown(Buttons.B)) && (Game1.lastGPS[0].IsButtonUp(Buttons.B))) || ((Game1.gps[0].IsButtonDown(Buttons.Back)) && (Game1.lastGPS[0].IsButtonUp(Buttons.Back))))
                {
                    if (isSelectingOption)
                    {
                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                        Game1.menuScreen = new MainMenuScreen(3, bgAlpha);
                    }
                }
                if (isSelectingOption)
                {
                    int selectOffset = 0;
                    // A move registers only when the stick crosses out of the ±0.5 dead band.
                    // Pushing down (negative Y) moves the selection forward.
                    if ((Game1.gps[0].ThumbSticks.Left.Y < -0.5f) ||
                        (Game1.gps[0].ThumbSticks.Left.Y > +0.5f))
                        if ((Game1.lastGPS[0].ThumbSticks.Left.Y >= -0.5f) &&
                        (Game1.lastGPS[0].ThumbSticks.Left.Y <= +0.5f))
                        {
                            if (Game1.gps[0].ThumbSticks.Left.Y < 0)
                                selectOffset = +1;
                            if (Game1.gps[0].ThumbSticks.Left.Y > 0)
                                selectOffset = -1;
                        }
                    // The D-pad is checked after the stick, so in the same frame it overrides the
                    // stick's offset.
                    if (Game1.gps[0].IsButtonDown(Buttons.DPadUp))
                        if (Game1.lastGPS[0].IsButtonUp(Buttons.DPadUp))
                            selectOffset = -1;
                    if (Game1.gps[0].IsButtonDown(Buttons.DPadDown))
                        if (Game1.lastGPS[0].IsButtonUp(Buttons.DPadDown))
                            selectOffset = +1;

                    if (selectOffset != 0)
                    {
                        if (selectOffset == +1)
                        {
                            // The clamps in both directions keep the selection at 0, but the slide
                            // sound still plays on each move.
                            currentOptionSelection++;
                            if (currentOptionSelection > 0)
                                currentOptionSelection = 0;
                            Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);
                        }
                        if (selectOffset == -1)
                        {
                            currentOptionSelection--;
                            if (currentOptionSelection < 0)
                                currentOptionSelection = 0;
                            Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);
                        }
                    }
                }
                // The selected entry eases toward scale 1.0 and full opacity. The others ease
                // toward 0.7 and 0.5, the same values the constructor starts them at.
                for (int i = 0; i < 5; i++)
                {
                    if (currentOptionSelection == i)
                        scaleOption[i] = MathHelper.SmoothStep(scaleOption[i], +1.0f, 0.25f);
                    else
                        scaleOption[i] = MathHelper.SmoothStep(scaleOption[i], +0.7f, 0.25f);

                    if (currentOptionSelection == i)
                        scaleOptionAlpha[i] = MathHelper.SmoothStep(scaleOptionAlpha[i], +1.0f, 0.25f);
                    else
                        scaleOptionAlpha[i] = MathHelper.SmoothStep(scaleOptionAlpha[i], +0.5f, 0.25f);
                }
                if (isSelectingOption)
                {
                    containerScaleX = MathHelper.Lerp(containerScaleX, 475, 0.2f);
                    containerScaleY = MathHelper.Lerp(containerScaleY, 500, 0.2f);
                }
            }
        }
        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The bloom pass is drawn between the SpriteBatch Begin and End calls.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            Game1.bloom.Draw(gameTime);
            spriteBatch.End();
        }
    }
}
