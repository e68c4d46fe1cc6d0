/*
 * Shows the controls screen over a darkened background and returns to the main menu when its
 * player presses A or B. The constructor switches the bloom preset and stores the caller's
 * background opacity, the screen it came from and the player who opened it. Update fades the
 * content in, eases the background toward Game1.menuDarkness and detects button presses against
 * last frame's pad state. Draw first draws the background, then runs the bloom pass, then draws
 * the header, controls image and OK prompt using the current fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using BEPUphysics.CollisionShapes;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Constraints.TwoEntity.Joints;
using BEPUphysics.Constraints.TwoEntity.Motors;

namespace AvatarPoser.Menu_Classes
{
    public class ControlsScreen
    {
        public bool isDone;
        public float lifetime;
        public float alpha;
        /// <summary>
        /// 1 fades the content in, -1 fades it out and 0 holds it.
        /// </summary>
        public float fadeDir = 1;
        public int lastScreen;
        public bool oControl;
        public int playerNumber;
        /// <summary>
        /// Opacity of the background, handed in by the previous screen and passed on to the next
        /// one so its darkness carries over.
        /// </summary>
        public float bgAlpha = 1;
        public float psScale = 0.9f;
        public float psScaleDir = 1;

        /// <summary>
        /// Controls screen constructor
        /// </summary>
        /// <param name="LastScreen">0 - MainMenu 1-GameMenu 2-ControlsMenu</param>
        /// <param name="PlayerNumber">Which player pressed to enter menu</param>
        public ControlsScreen(float BGAlpha, int LastScreen, int PlayerNumber)
        {
            // The index is set first and the matching preset is then assigned to bloom.Settings,
            // keeping the two in step.
            Game1.bloomSettingsIndex = 12;


            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

            bgAlpha = BGAlpha;
            lastScreen = LastScreen;
            playerNumber = PlayerNumber;
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (fadeDir == 1)
            {
               // The target overshoots 1 so the 0.99 check below is reached in a fixed number of
               // frames; from 0 the gap to 1.1 shrinks by a quarter each frame, giving about 0.99
               // after eight frames and 1.02 after nine.
               alpha = MathHelper.Lerp(alpha, 1.1f, 0.25f);
            }
            else if (fadeDir == -1)
            {
               alpha = MathHelper.Lerp(alpha, 0, 0.25f);
            }

            // The fade changes above run before these checks, so each check sees this frame's
            // alpha; while holding at exactly zero alpha, the elapsed seconds are added up and
            // after one second the fade-in restarts.
            if (fadeDir == 0 && alpha == 0 && lifetime <= 1)
            {
                lifetime += elapsed;
            }
            else if (fadeDir == 0 && alpha == 0 && lifetime >= 1)
            {
                fadeDir = 1;
                lifetime = 0;
            }
            else if (fadeDir == 1 && alpha >= .99F)
            {
                fadeDir = 0;
            }
            else if (fadeDir == -1 && alpha <= 0.025F)
            {
                // The fade-out finishes once alpha falls to 0.025 or below.
                isDone = true;
            }


            // SmoothStep with amount 0.15 moves about 6% of the remaining distance each frame:
            // from 1 toward 0.5 the first step gives about 0.97.
            bgAlpha = MathHelper.SmoothStep(bgAlpha, Game1.menuDarkness, .15f);

            // The targets 1.01 and 0.9 lie beyond the turn points 1 and 0.92, so the pulse always
            // reaches them and reverses.
            if (psScaleDir == 1)
            {
                psScale = MathHelper.SmoothStep(psScale, 1.01f, 0.1f);
            }
            else if (psScaleDir == -1)
            {
                psScale = MathHelper.SmoothStep(psScale, 0.9f, 0.1f);
            }

            if (psScaleDir == 1 && psScale >= 1)
            {
                psScaleDir = -1;
            }
            else if (psScaleDir == -1 && psScale <= 0.92f)
            {
                psScaleDir = 1;
            }


            // A press counts only on the frame the button goes down; the screen leaves only when
            // it was opened from the main menu (lastScreen 0).
            if (Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A))
            {
                if (lastScreen == 0)
                {
                    Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                    // The current bgAlpha is handed on so the main menu starts at the same
                    // background darkness.
                    Game1.menuScreen = new MainMenuScreen(2, bgAlpha);
                    Game1.controlsScreen = null;
                }
            }

            if (Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B))
            {
                if (lastScreen == 0)
                {
                    Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                    Game1.menuScreen = new MainMenuScreen(2, bgAlpha);
                    Game1.controlsScreen = null;
                }
            }
        }

        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Centre of the screen, moved 5 pixels down, used to place the controls image.
            Vector2 ctr = Game1.vScreen / 2 + new Vector2(0, 5);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Game1.texMenuBG, Game1.vScreen / 2, null, Color.White * bgAlpha, 0, Game1.texMenuBGO, 1, SpriteEffects.None, 0);
            spriteBatch.End();
    
            // The background batch ends before the bloom pass, and the header, controls image and
            // prompt are drawn in a new batch after it.
            Game1.bloom.Draw(gameTime);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Half the title-safe height above the screen centre, then 45 pixels down.
            spriteBatch.Draw(Game1.texControlsHeader, Game1.vScreen / 2 + new Vector2(0, -Game1.rTitleSafe.Height / 2f + 45), null, Color.White * alpha, 0, Game1.texControlsHeaderO, 1, SpriteEffects.None, 0);

            spriteBatch.Draw(Game1.texControls1, ctr + new Vector2(0,35), null, Color.White * alpha, 0, Game1.texControls1O, 0.85f, SpriteEffects.None, 0);


            // The A button and OK label sit 30 pixels above the title-safe bottom, 105 and 60
            // pixels in from its right edge.
            spriteBatch.Draw(Game1.texButtonA, new Vector2(Game1.rTitleSafe.Right - 105, Game1.rTitleSafe.Bottom - 30), null, Color.White * alpha, 0, Game1.texButtonAO, 0.4f, SpriteEffects.None, 0);
            spriteBatch.Draw(Game1.texOK, new Vector2(Game1.rTitleSafe.Right - 60, Game1.rTitleSafe.Bottom - 30), null, Color.White * alpha, 0, Game1.texOKO, 1, SpriteEffects.None, 0);


            spriteBatch.End();
        }
    }
}
