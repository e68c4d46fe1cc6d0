using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarPoser.Menu_Classes
{
    /// <summary>
    /// "Press Start" screen shown after the splash screens. The first of the four pads to press
    /// Start or A becomes player one, and the main menu opens.
    /// </summary>
    public class TitleScreen
    {
        public float alpha;
        public float bgAlpha;
        public float psScale = 0.9f;
        public float psScaleDir = 1;

        // The screen keeps its own last state for all four pads, as the splash screens do, since
        // Game1 reads only the pads of the player slots.
        private GamePadState[] lastGPS = new GamePadState[4];

        public TitleScreen()
        {
            // A button still held from the splash screens does not count as a press.
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                lastGPS[(int)playerIndex] = GamePad.GetState(playerIndex);
            }
        }

        public void Update(GameTime gameTime)
        {
            // The splash screens end on black, so the text and the background both fade in. The
            // background eases toward 1.1 as the main menu's does, so the menu takes it over with
            // no jump.
            alpha = MathHelper.Lerp(alpha, 1.1f, 0.1f);
            if (alpha > 1)
            {
                alpha = 1;
            }
            bgAlpha = MathHelper.SmoothStep(bgAlpha, 1.1f, 0.15f);

            // "Press Start" pulses between 0.92 and 1.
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

            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                GamePadState gps = GamePad.GetState(playerIndex);
                if ((gps.IsButtonDown(Buttons.Start) && lastGPS[(int)playerIndex].IsButtonUp(Buttons.Start)) ||
                    (gps.IsButtonDown(Buttons.A) && lastGPS[(int)playerIndex].IsButtonUp(Buttons.A)))
                {
                    Game1.playerIndex[0] = playerIndex;
                    // Player one's state is this pad's from now on; Game1 stores it as last
                    // frame's, so the same press does not also select in the main menu.
                    Game1.gps[0] = gps;
                    Game1.avatars[(int)playerIndex].SetPlayerNumber(0);

                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                    Game1.menuScreen = new MainMenuScreen(0, bgAlpha);
                    Game1.titleScreen = null;
                    break;
                }
                lastGPS[(int)playerIndex] = gps;
            }
        }

        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Game1.texMenuBG, Game1.vScreen / 2, null, Color.White * bgAlpha, 0f, Game1.texMenuBGO, 1f, SpriteEffects.None, 0f);
            spriteBatch.End();

            Game1.bloom.Draw(gameTime);

            // The logo sits where the main menu draws it, so it stays put when the menu opens.
            Vector2 helpStringPosition = Game1.vScreen * 0.5f + new Vector2(250, -180);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(Game1.texSnowboarding, helpStringPosition + new Vector2(-260f, 0), null, Color.White * alpha, -0.1f, Game1.texSnowboardingO, 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(Game1.texAvatar, helpStringPosition + new Vector2(-570f, -50), null, Color.White * alpha, 0f, Game1.texAvatarO, 1f, SpriteEffects.None, 0f);

            spriteBatch.Draw(Game1.texPressStart, Game1.vScreen * 0.5f + new Vector2(0, 150), null, Color.White * alpha, 0f, Game1.texPressStartO, psScale, SpriteEffects.None, 0f);

            // "Powered by" and the BEPU logo stay inside the bottom right of the title-safe area.
            spriteBatch.Draw(Game1.texPoweredBy, new Vector2(Game1.rTitleSafe.Right - 100, Game1.rTitleSafe.Bottom - 70), null, Color.White * alpha, 0f, Game1.texPoweredByO, 0.5f, SpriteEffects.None, 0f);
            spriteBatch.Draw(Game1.texBepu, new Vector2(Game1.rTitleSafe.Right - 100, Game1.rTitleSafe.Bottom - 30), null, Color.White * alpha, 0f, Game1.texBepuO, 0.25f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }
    }
}
