/*
 * Runs the level-select menu. Player one moves between a terrain-seed panel with an on-screen
 * keypad and a snowboard panel, and a second pad can join and pick its own board; each loaded
 * avatar is shown as an Actor drawn through the Game1.bepu cameras. The constructor sets bloom,
 * the animation lists, the digit list taken from Game1.terrainSeed and Game1.bepu. Update then
 * runs the fade and transition, gamepad input, animation, the digit-to-number step and the
 * Game1.bepu update, in that order, and Draw renders the frame from the same fields. Choices are
 * written straight into Game1 statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace AvatarPoser.Menu_Classes
{
    /// <summary>
    /// An instance is held in Game1.levelSelectScreen, and Update ends the screen by setting that
    /// field to null. It does so either after handing over through Game1.menuDone or after placing
    /// a new MainMenuScreen in Game1.menuScreen. Draw reads what Update leaves, apart from
    /// fadePlay, which Draw eases itself on each call.
    /// </summary>
    public class LevelSelectScreen
    {
        /// <summary>
        /// Set only by B on the main panel. From then on menu input, the digit join and the physics
        /// and camera step are skipped, and fadeDir is forced to -1 at the end of every Update. On
        /// the next Update the transition branch disposes the actors and returns to the main menu.
        /// </summary>
        private bool isExiting;
        /// <summary>
        /// Fade state, compared with exact equality: 1 fades alpha in, 0 holds it, -1 fades it out.
        /// It starts at 1 so the screen fades in. The start and exit paths both set it to -1, and
        /// that also shuts off all menu input, because the input sections test fadeDir != -1.
        /// </summary>
        private float fadeDir = 1.0f;

        /// <summary>
        /// Seconds counted only while fadeDir is 0 and alpha is exactly 0. Once it passes one
        /// second the fade-in restarts and the counter is zeroed.
        /// </summary>
        private float lifetime;

        /// <summary>
        /// Screen opacity. It starts at 0 and multiplies into almost every colour in Draw. The
        /// fade-in eases it toward 1.1 rather than 1.0, so it crosses the 0.99 switch point sooner
        /// (the numbers are worked in Update).
        /// </summary>
        private float alpha;
        /// <summary>
        /// Background opacity, passed in by the previous screen so its darkness carries over.
        /// Update eases it toward Game1.menuDarkness, or toward menuDarkness / 1.5 while a level is
        /// starting, and hands it on to MainMenuScreen on exit.
        /// </summary>
        private float bgAlpha;

        /// <summary>
        /// One scale per keypad sprite, fourteen entries in all: 0 to 9 are the digits, 10 is
        /// backspace, 11 is accept, and 12 is pulsed by the X randomize. The animation loop in
        /// Update indexes 0 to 13, so the list must keep at least fourteen entries.
        /// </summary>
        private List<float> scaleKP;
        /// <summary>
        /// Pulse direction per key. 1 eases the scale up toward 1.4 and -1 eases it down toward
        /// 1.1; any other value leaves the scale untouched.
        /// </summary>
        private List<float> scaleDirKP;

        /// <summary>
        /// Indices 0 and 1 scale player one's left and right arrows, and 2 and 3 player two's.
        /// Indices 4 and 5 are a separate pulse per player that rests at 1.0, dips to 0.5 on each
        /// board step and jumps to 1.3 on a confirm.
        /// </summary>
        private List<float> scaleSnowboard;
        /// <summary>
        /// Direction for scaleSnowboard. For the arrows (0 to 3), 1 grows toward 1.3 and -1 shrinks
        /// back to 1.0; for 4 and 5, 1 eases toward 1.0 and -1 toward 0.5.
        /// </summary>
        private List<float> scaleDirSnowboard;

        /// <summary>
        /// Header scales. Only index 0 (seed panel) and index 1 (snowboard panel) are animated and
        /// drawn.
        /// </summary>
        private List<float> scaleHeader;
        private List<float> scaleDirHeader;

        /// <summary>
        /// Pulse for the play prompt on the main panel, swinging between about 0.7 and 1.0 under
        /// scaleDirPlay.
        /// </summary>
        private float scalePlay;
        private float scaleDirPlay;

        /// <summary>
        /// Main-panel cursor: 0 is the seed panel, 1 the snowboard panel. Left and right wrap
        /// between the two.
        /// </summary>
        private int currentSelection;

        /// <summary>
        /// True while player one types a seed on the keypad; the stick and D-pad then move
        /// currentKPSelection instead of currentSelection. Trial mode does not set it and shows the
        /// seeds overlay instead.
        /// </summary>
        private bool isSelectingSeed;

        /// <summary>
        /// True while player one steps through boards; left and right then change
        /// currentSnowboardSelection instead of the panel cursor.
        /// </summary>
        private bool isSelectingSnowboard;
        /// <summary>
        /// Player one's board, an index into Game1.texSnowboard that wraps at both ends.
        /// </summary>
        private int currentSnowboardSelection;
        /// <summary>
        /// The board saved when the full-version snowboard panel is entered, so that B or Back can
        /// restore it.
        /// </summary>
        private int lastSnowboardSelection;

        /// <summary>
        /// Keypad cursor, numbered 0 to 11 as in scaleKP. It starts on accept (11), so a seed
        /// filled in from Game1.terrainSeed can be confirmed with a single press.
        /// </summary>
        private int currentKPSelection = 11;
        /// <summary>
        /// The cursor as it stood at the end of the previous Update. A difference from
        /// currentKPSelection marks a move and plays the key-slide sound.
        /// </summary>
        private int lastKPSelection = 11;

        /// <summary>
        /// Seed digits, most significant first. Typing keeps at most nine and refuses a 0 as the
        /// first digit, so the joined number fits an int: 999999999 is below int.MaxValue,
        /// 2147483647.
        /// </summary>
        private List<int> currentDigits;
        /// <summary>
        /// Number shown above the keypad and committed by accept; -1 means no number and hides the
        /// display.
        /// </summary>
        private int currentDisplay = -1;

        /// <summary>
        /// Set true in the constructor and not cleared anywhere in this class. isPlayer1Ready is
        /// recomputed at the end of every Update and drives the ready badge in two-player Draw.
        /// </summary>
        private bool isPlayer1Here;
        private bool isPlayer1Ready;

        /// <summary>
        /// Player two joins by holding Start or A on any pad other than player one's.
        /// isPlayer2Ready then toggles with A or Start, and a two-player start needs it set.
        /// </summary>
        private bool isPlayer2Here;
        private bool isPlayer2Ready;

        /// <summary>
        /// Player two's board index, taken from Game1.playerSnowboard[1] at construction and
        /// wrapping like player one's.
        /// </summary>
        private int currentSnowboardSelection2;

        /// <summary>
        /// Opacity of the expanding highlight border, eased toward fadeBorderMin as scaleBorder
        /// grows.
        /// </summary>
        private float fadeBorder;

        /// <summary>
        /// Only fadeBorderMax has an initializer. fadeBorderMin takes the field default of 0, so
        /// the border fades out completely before it restarts.
        /// </summary>
        private float fadeBorderMin, fadeBorderMax = 1.0f;

        /// <summary>
        /// Thickness in pixels of the highlight border. It grows from scaleBorderMin toward
        /// scaleBorderMax and restarts; menu moves and confirms also restart it.
        /// </summary>
        private float scaleBorder;

        /// <summary>
        /// Border thickness range. The restart happens once scaleBorder passes scaleBorderMax -
        /// 0.5, which is 14.5.
        /// </summary>
        private float scaleBorderMin = 2.0f, scaleBorderMax = 15.0f;

        /// <summary>
        /// Opacity of the play prompt. Unlike the other animated values it is eased inside Draw, so
        /// its speed follows the rate of Draw calls.
        /// </summary>
        private float fadePlay;

        /// <summary>
        /// Opacities for the two layered pulse sprites used by the loading, ready, press-start and
        /// play graphics. a stays at 1 while b fades toward 0, and Update resets both together.
        /// </summary>
        private float fadePlayer2a = 1.0f, fadePlayer2b = 1.0f;

        /// <summary>
        /// Scales for the same pulse: a springs up and settles back, and b grows slowly while its
        /// sprite fades, which gives an expanding echo.
        /// </summary>
        private float scalePlayer2a = 1.0f, scalePlayer2b = 1.0f;

        /// <summary>
        /// 1 makes scalePlayer2a spring toward 1.6 and -1 lets it settle toward 1.0.
        /// </summary>
        private float scalePlayer2aDir = 1.0f;

        /// <summary>
        /// Pop scales for the A and B prompts. A press sets them to 1.5 and Update eases them back
        /// to 1.0.
        /// </summary>
        private float scaleA = 1.0f, scaleB = 1.0f;

        /// <summary>
        /// Pop scales for the X and Y prompts: scaleX is player one's and scaleX2 is player two's.
        /// </summary>
        private float scaleX = 1.0f, scaleX2 = 1.0f;

        /// <summary>
        /// Each actor's servo goal, read right after the actor is created. Later goals are set as
        /// this anchor plus a fixed offset chosen by mode.
        /// </summary>
        private Vector3 p1Pos, p2Pos;

        /// <summary>
        /// Trial-only overlays: a board list, a seeds notice and an error picture. While any of
        /// them is up, most input only dismisses it.
        /// </summary>
        private bool isSnowboardsVisible;
        private bool isSeedsVisible;
        private bool isErrorVisible;

        /// <summary>
        /// The screen starts at alpha 0 with fadeDir 1, so it fades in; BGAlpha continues the
        /// previous screen's background darkness.
        /// </summary>
        public LevelSelectScreen(float BGAlpha)
        {
            // Selects bloom preset 12 and applies it at once by assigning Game1.bloom.Settings.
            Game1.bloomSettingsIndex = 12;
            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

            bgAlpha = BGAlpha;

            scaleKP = new List<float>();
            scaleDirKP = new List<float>();

            // Twelve entries for keys 0 to 11, then two more for 12 and 13. All start at 1.4 with
            // direction -1, so every key shrinks to its resting 1.1 over the first frames.
            for (int i = 0; i < 12; i++)
            {
                scaleKP.Add(1.4f);
                scaleDirKP.Add(-1);
            }

            scaleKP.Add(1.4f);
            scaleDirKP.Add(-1);

            scaleKP.Add(1.4f);
            scaleDirKP.Add(-1);

            scaleSnowboard = new List<float>();
            scaleDirSnowboard = new List<float>();

            // Arrow pulses 0 to 3 start at rest: scale 1.0, direction shrinking.
            for (int i = 0; i < 4; i++)
            {
                scaleSnowboard.Add(1.0f);
                scaleDirSnowboard.Add(-1);
            }

            // Pulses 4 and 5 start with direction 1, which eases toward 1.0, so they sit still
            // until a board step drops them to 0.5.
            for (int i = 4; i < 6; i++)
            {
                scaleSnowboard.Add(1.0f);
                scaleDirSnowboard.Add(1);
            }

            scaleHeader = new List<float>();
            scaleDirHeader = new List<float>();

            // The header scales start at the unselected size 0.75; Update grows the highlighted
            // one to 1.0.
            for (int i = 0; i < 3; i++)
            {
                scaleHeader.Add(0.75f);
                scaleDirHeader.Add(-1);
            }

            // The play prompt starts at the low end of its pulse and growing.
            scalePlay = 0.7f;
            scaleDirPlay = 1.0f;

            // The border starts thin and opaque, at the start of its expanding cycle.
            scaleBorder = scaleBorderMin;
            fadeBorder = fadeBorderMax;
            // In trial mode the stored seed is replaced by Game1.trialSeed1 before the digit list
            // is built, so the keypad display shows that seed.
            if (Guide.IsTrialMode)
            {
                Game1.terrainSeed = Game1.trialSeed1;
            }
            currentDigits = new List<int>();

            // -1 marks "no seed". In that case the digit list stays empty and currentDisplay keeps
            // its initial -1.
            if (Game1.terrainSeed != -1)
            {
                // Splits the seed into one digit per character: 4071 gives [4, 0, 7, 1].
                string currentNumber = Game1.terrainSeed.ToString();
                foreach (char c in currentNumber)
                {
                    currentDigits.Add(int.Parse(c.ToString()));
                }
                currentNumber = "";
                // Joins the digits again and parses them into currentDisplay; 4071 comes back as
                // 4071, and a failed parse leaves -1. Update repeats this join on every frame of
                // typing.
                foreach (int i in currentDigits)
                {
                    currentNumber += i.ToString();
                }
                if (currentNumber != String.Empty)
                {
                    if (!int.TryParse(currentNumber, out currentDisplay))
                    {
                        currentDisplay = -1;
                    }
                }
                else
                {
                    currentDisplay = -1;
                }
            }

            // Both board cursors start on the boards already stored in Game1, so leaving without
            // changes keeps them.
            currentSnowboardSelection = Game1.playerSnowboard[0];
            currentSnowboardSelection2 = Game1.playerSnowboard[1];
            isPlayer1Here = true;
            // An existing Game1.bepu, such as the one the exit path leaves, is reused; otherwise
            // one is created from Game1.myContent. tr is set to 1/240 in both cases.
            if (Game1.bepu == null)
            {
                Game1.bepu = new AvatarPoser.BEPUSystems.BEPUSystem(Game1.myContent);
                Game1.bepu.tr = 1.0f / 240.0f;
            }
            else
            {
                Game1.bepu.tr = 1.0f / 240.0f;
            }
        }
        /// <summary>
        /// Runs once per frame. Nothing below, the physics and camera step included, runs while
        /// Guide.IsVisible is true, so the screen freezes under the guide. Order matters here: the
        /// transition may end the screen early in the frame, input then sets the modes that the
        /// animation and servo goals read, and lastKPSelection is stored last so the next frame can
        /// spot cursor moves.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds. It feeds the idle timer, the board spin and the camera
            // updates.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!Guide.IsVisible)
            {
                if (fadeDir == 1.0f)
                {
                    // Moves 10% of the way toward 1.1 each frame, so alpha = 1.1 · (1 − 0.9ⁿ)
                    // reaches 0.99 after 22 frames. Easing toward 1.0 would need 44 frames. The
                    // transition below then holds alpha there by setting fadeDir to 0.
                    alpha = MathHelper.Lerp(alpha, 1.1f, 0.1f);
                }
                else
                    if (fadeDir == -1.0f)
                    {
                        if (!isExiting)
                        {
                            // Starting a level fades slowly, 2.5% of the remaining alpha per
                            // frame, because the transition waits on bgAlpha anyway. After 160
                            // frames about 1.7% of the opacity is left.
                            alpha = MathHelper.Lerp(alpha, 0.0f, 0.025f);
                        }
                        else
                        {
                            // Exiting fades at 25% per frame. The transition builds the main menu
                            // on the same Update, so only one such step is drawn.
                            alpha = MathHelper.Lerp(alpha, 0.0f, 0.25f);
                        }
                    }
                #region Transition
                // If the screen idles with alpha exactly 0, lifetime counts up to one second and
                // then the fade-in restarts.
                if (fadeDir == 0.0f && alpha == 0.0f && lifetime <= 1.0f)
                {
                    lifetime += dt;
                }
                else if (fadeDir == 0.0f && alpha == 0.0f && lifetime >= 1.0f)
                {
                    fadeDir = 1.0f;
                    lifetime = 0.0f;
                }
                else if (fadeDir == 1.0f && alpha >= 0.99f)
                {
                    // The fade-in is done. Setting fadeDir to 0 freezes alpha where it is, between
                    // 0.99 and 1.1.
                    fadeDir = 0.0f;
                }
                else if (fadeDir == -1.0f && !isExiting && bgAlpha <= Game1.menuDarkness / 1.4f)
                {
                    // Start path. It runs once bgAlpha has eased down to menuDarkness / 1.4, a bar
                    // above the easing target menuDarkness / 1.5, so the bar is reached. The bar
                    // sits one seventh of the gap above the target. Starting from bgAlpha =
                    // menuDarkness, that takes about 160 frames whatever menuDarkness is. With one
                    // player the path also waits for the avatar to finish loading.
                    if (Game1.numPlayers == 1 && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                    {
                        if (Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                        {
                            if (Game1.player[0] != null && Game1.bepu != null)
                            {
                                // An actor is disposed only while Game1.bepu still exists and
                                // before Game1.bepu itself is disposed, and each Game1 slot is set
                                // to null afterwards.
                                Game1.player[0].Dispose();
                                Game1.player[0] = null;
                            }
                            if (Game1.bepu != null)
                            {
                                Game1.bepu.Dispose();
                                Game1.bepu = null;
                            }
                            // Hands control over through Game1.menuDone and drops this screen.
                            // Player one's hasStartedLevel and canUseBooster flags are cleared.
                            Game1.menuDone = true;
                            Game1.levelSelectScreen = null;
                            Game1.hasStartedLevel[0] = false;
                            Game1.canUseBooster[0] = false;
                        }
                    }
                    else if (Game1.numPlayers == 2 && Game1.avatars[(int)(Game1.playerIndex[0])] != null && Game1.avatars[(int)(Game1.playerIndex[1])] != null
                        && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded)
                    {
                        // With two players both avatars must be loaded. Otherwise nothing happens
                        // and the check repeats next frame, with bgAlpha still below the bar.
                        if (Game1.player[0] != null && Game1.bepu != null)
                        {
                            Game1.player[0].Dispose();
                            Game1.player[0] = null;
                        }
                        if (Game1.player[1] != null && Game1.bepu != null)
                        {
                            Game1.player[1].Dispose();
                            Game1.player[1] = null;
                        }
                        if (Game1.bepu != null)
                        {
                            Game1.bepu.Dispose();
                            Game1.bepu = null;
                        }
                        Game1.menuDone = true;
                        Game1.levelSelectScreen = null;

                        Game1.hasStartedLevel[0] = false;
                        Game1.canUseBooster[0] = false;
                        Game1.hasStartedLevel[1] = false;
                        Game1.canUseBooster[1] = false;

                        // Each of the four avatar slots that holds a loaded avatar gets a new
                        // AvatarExpression, not only the two players'. This happens only on the
                        // two-player path.
                        if (Game1.avatars[0] != null)
                        {
                            if (Game1.avatars[0].isAvatarLoaded)
                            {
                                Game1.avatars[0].avatarExpression = new AvatarExpression();
                            }
                        }
                        if (Game1.avatars[1] != null)
                        {
                            if (Game1.avatars[1].isAvatarLoaded)
                            {
                                Game1.avatars[1].avatarExpression = new AvatarExpression();
                            }
                        }
                        if (Game1.avatars[2] != null)
                        {
                            if (Game1.avatars[2].isAvatarLoaded)
                            {
                                Game1.avatars[2].avatarExpression = new AvatarExpression();
                            }
                        }
                        if (Game1.avatars[3] != null)
                        {
                            if (Game1.avatars[3].isAvatarLoaded)
                            {
                                Game1.avatars[3].avatarExpression = new AvatarExpression();
                            }
                        }
                    }
                }
                else if (fadeDir == -1.0f && isExiting)
                {
                    // Exit path. The actors are disposed, but Game1.bepu is kept, and the
                    // constructor reuses a kept instance next time.
                    if (Game1.player[0] != null && Game1.bepu != null)
                    {
                        Game1.player[0].Dispose();
                        Game1.player[0] = null;
                    }
                    if (Game1.player[1] != null && Game1.bepu != null)
                    {
                        Game1.player[1].Dispose();
                        Game1.player[1] = null;
                    }
                    // MainMenuScreen gets numPlayers - 1 and the current bgAlpha, so the
                    // background darkness carries back.
                    Game1.menuScreen = new MainMenuScreen(Game1.numPlayers - 1, bgAlpha);
                    Game1.levelSelectScreen = null;
                }
                #endregion
                // While starting, SmoothStep at 0.065 closes 3·0.065² − 2·0.065³, about 1.2%, of
                // the gap to menuDarkness / 1.5 each frame. Otherwise SmoothStep at 0.15 closes
                // about 6.1% of the gap to menuDarkness.
                if (fadeDir == -1.0f && !isExiting)
                {
                    bgAlpha = MathHelper.SmoothStep(bgAlpha, Game1.menuDarkness / 1.5f, 0.065f);
                }
                else
                {
                    bgAlpha = MathHelper.SmoothStep(bgAlpha, Game1.menuDarkness, 0.15f);
                }

                #region Input
                // No menu input is read once either leave path has begun.
                if (!isExiting && fadeDir != -1.0f)
                {
                    // Keypad navigation. d1 is the column step and d2 the row step, each -1, 0 or
                    // 1, so a diagonal push sets both.
                    if (isSelectingSeed)
                    {
                        int d1 = 0, d2 = 0;

                        // Edge-triggered: a step counts only on the frame the stick leaves the
                        // ±0.5 band after being inside it the frame before. Going from 0.3 to 0.8
                        // gives one step; holding at 0.8 gives none until the stick comes back
                        // inside the band.
                        if (Game1.gps[0].ThumbSticks.Left.X < -0.5f || Game1.gps[0].ThumbSticks.Left.X > 0.5f)
                        {
                            if (Game1.lastGPS[0].ThumbSticks.Left.X >= -0.5f && Game1.lastGPS[0].ThumbSticks.Left.X <= 0.5f)
                            {
                                if (Game1.gps[0].ThumbSticks.Left.X < 0.0f)
                                {
                                    d1 = -1;
                                }
                                if (Game1.gps[0].ThumbSticks.Left.X > 0.0f)
                                {
                                    d1 = 1;
                                }
                            }
                        }
                        // Stick Y is positive upward but rows count downward on screen, so pushing
                        // down (negative Y) gives d2 = 1, the same as DPadDown.
                        if (Game1.gps[0].ThumbSticks.Left.Y < -0.5f || Game1.gps[0].ThumbSticks.Left.Y > 0.5f)
                        {
                            if (Game1.lastGPS[0].ThumbSticks.Left.Y >= -0.5f && Game1.lastGPS[0].ThumbSticks.Left.Y <= 0.5f)
                            {
                                if (Game1.gps[0].ThumbSticks.Left.Y < 0.0f)
                                {
                                    d2 = 1;
                                }
                                if (Game1.gps[0].ThumbSticks.Left.Y > 0.0f)
                                {
                                    d2 = -1;
                                }
                            }
                        }
                        // D-pad presses are edge-triggered too. Because they are read after the
                        // stick, they replace its value on the same axis in the same frame.
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadLeft) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadLeft))
                        {
                            d1 = -1;
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadRight) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadRight))
                        {
                            d1 = 1;
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadUp) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadUp))
                        {
                            d2 = -1;
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadDown) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadDown))
                        {
                            d2 = 1;
                        }
                        // Neighbour table for the grid that Draw lays out: 1 2 3 / 4 5 6 / 7 8 9 /
                        // backspace (10), 0, accept (11). Each key lists its moves, diagonals
                        // included. A push off the edge matches no case and the cursor stays; for
                        // example, from 5 a down-right push goes to 9, and from 8 straight down
                        // goes to 0.
                        if (d1 != 0 || d2 != 0)
                        {

                            // 0 sits bottom centre: left is backspace, right is accept, and the
                            // three upward pushes reach 7, 8 or 9.
                            if (currentKPSelection == 0)
                            {
                                if (d1 == 0 && d2 == -1)
                                {
                                    currentKPSelection = 8;
                                }
                                if (d1 == -1 && d2 == -1)
                                {
                                    currentKPSelection = 7;
                                }
                                if (d1 == 1 && d2 == -1)
                                {
                                    currentKPSelection = 9;
                                }
                                if (d1 == -1 && d2 == 0)
                                {
                                    currentKPSelection = 10;
                                }
                                if (d1 == 1 && d2 == 0)
                                {
                                    currentKPSelection = 11;
                                }
                            }
                            else
                            {
                                if (currentKPSelection == 1)
                                {
                                    if (d1 == 1 && d2 == 0)
                                    {
                                        currentKPSelection = 2;
                                    }
                                    if (d1 == 1 && d2 == 1)
                                    {
                                        currentKPSelection = 5;
                                    }
                                    if (d1 == 0 && d2 == 1)
                                    {
                                        currentKPSelection = 4;
                                    }
                                }
                                else
                                {
                                    if (currentKPSelection == 2)
                                    {
                                        if (d1 == -1 && d2 == 0)
                                        {
                                            currentKPSelection = 1;
                                        }
                                        if (d1 == 1 && d2 == 0)
                                        {
                                            currentKPSelection = 3;
                                        }
                                        if (d1 == -1 && d2 == 1)
                                        {
                                            currentKPSelection = 4;
                                        }
                                        if (d1 == 0 && d2 == 1)
                                        {
                                            currentKPSelection = 5;
                                        }
                                        if (d1 == 1 && d2 == 1)
                                        {
                                            currentKPSelection = 6;
                                        }
                                    }
                                    else
                                    {
                                        if (currentKPSelection == 3)
                                        {
                                            if (d1 == -1 && d2 == 0)
                                            {
                                                currentKPSelection = 2;
                                            }
                                            if (d1 == -1 && d2 == 1)
                                            {
                                                currentKPSelection = 5;
                                            }
                                            if (d1 == 0 && d2 == 1)
                                            {
                                                currentKPSelection = 6;
                                            }
                                        }
                                        else
                                        {
                                            if (currentKPSelection == 4)
                                            {
                                                if (d1 == 0 && d2 == -1)
                                                {
                                                    currentKPSelection = 1;
                                                }
                                                if (d1 == 1 && d2 == -1)
                                                {
                                                    currentKPSelection = 2;
                                                }
                                                if (d1 == 1 && d2 == 0)
                                                {
                                                    currentKPSelection = 5;
                                                }
                                                if (d1 == 1 && d2 == 1)
                                                {
                                                    currentKPSelection = 8;
                                                }
                                                if (d1 == 0 && d2 == 1)
                                                {
                                                    currentKPSelection = 7;
                                                }
                                            }
                                            else
                                            {
                                                if (currentKPSelection == 5)
                                                {
                                                    if (d1 == -1 && d2 == -1)
                                                    {
                                                        currentKPSelection = 1;
                                                    }
                                                    if (d1 == 0 && d2 == -1)
                                                    {
                                                        currentKPSelection = 2;
                                                    }
                                                    if (d1 == 1 && d2 == -1)
                                                    {
                                                        currentKPSelection = 3;
                                                    }
                                                    if (d1 == -1 && d2 == 0)
                                                    {
                                                        currentKPSelection = 4;
                                                    }
                                                    if (d1 == 1 && d2 == 0)
                                                    {
                                                        currentKPSelection = 6;
                                                    }
                                                    if (d1 == -1 && d2 == 1)
                                                    {
                                                        currentKPSelection = 7;
                                                    }
                                                    if (d1 == 0 && d2 == 1)
                                                    {
                                                        currentKPSelection = 8;
                                                    }
                                                    if (d1 == 1 && d2 == 1)
                                                    {
                                                        currentKPSelection = 9;
                                                    }
                                                }
                                                else
                                                {
                                                    if (currentKPSelection == 6)
                                                    {
                                                        if (d1 == 0 && d2 == -1)
                                                        {
                                                            currentKPSelection = 3;
                                                        }
                                                        if (d1 == -1 && d2 == -1)
                                                        {
                                                            currentKPSelection = 2;
                                                        }
                                                        if (d1 == -1 && d2 == 0)
                                                        {
                                                            currentKPSelection = 5;
                                                        }
                                                        if (d1 == -1 && d2 == 1)
                                                        {
                                                            currentKPSelection = 8;
                                                        }
                                                        if (d1 == 0 && d2 == 1)
                                                        {
                                                            currentKPSelection = 9;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (currentKPSelection == 7)
                                                        {
                                                            if (d1 == 0 && d2 == -1)
                                                            {
                                                                currentKPSelection = 4;
                                                            }
                                                            if (d1 == 1 && d2 == -1)
                                                            {
                                                                currentKPSelection = 5;
                                                            }
                                                            if (d1 == 1 && d2 == 0)
                                                            {
                                                                currentKPSelection = 8;
                                                            }
                                                            if (d1 == 1 && d2 == 1)
                                                            {
                                                                currentKPSelection = 0;
                                                            }
                                                            if (d1 == 0 && d2 == 1)
                                                            {
                                                                currentKPSelection = 10;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (currentKPSelection == 8)
                                                            {
                                                                if (d1 == -1 && d2 == -1)
                                                                {
                                                                    currentKPSelection = 4;
                                                                }
                                                                if (d1 == 0 && d2 == -1)
                                                                {
                                                                    currentKPSelection = 5;
                                                                }
                                                                if (d1 == 1 && d2 == -1)
                                                                {
                                                                    currentKPSelection = 6;
                                                                }
                                                                if (d1 == -1 && d2 == 0)
                                                                {
                                                                    currentKPSelection = 7;
                                                                }
                                                                if (d1 == 1 && d2 == 0)
                                                                {
                                                                    currentKPSelection = 9;
                                                                }
                                                                if (d1 == 0 && d2 == 1)
                                                                {
                                                                    currentKPSelection = 0;
                                                                }
                                                                if (d1 == -1 && d2 == 1)
                                                                {
                                                                    currentKPSelection = 10;
                                                                }
                                                                if (d1 == 1 && d2 == 1)
                                                                {
                                                                    currentKPSelection = 11;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (currentKPSelection == 9)
                                                                {
                                                                    if (d1 == 0 && d2 == -1)
                                                                    {
                                                                        currentKPSelection = 6;
                                                                    }
                                                                    if (d1 == -1 && d2 == -1)
                                                                    {
                                                                        currentKPSelection = 5;
                                                                    }
                                                                    if (d1 == -1 && d2 == 0)
                                                                    {
                                                                        currentKPSelection = 8;
                                                                    }
                                                                    if (d1 == -1 && d2 == 1)
                                                                    {
                                                                        currentKPSelection = 0;
                                                                    }
                                                                    if (d1 == 0 && d2 == 1)
                                                                    {
                                                                        currentKPSelection = 11;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Backspace and accept sit on either side of 0 and
                                                                    // can only move up, diagonally up, or inward to 0.
                                                                    if (currentKPSelection == 10)
                                                                    {
                                                                        if (d1 == 0 && d2 == -1)
                                                                        {
                                                                            currentKPSelection = 7;
                                                                        }
                                                                        if (d1 == 1 && d2 == -1)
                                                                        {
                                                                            currentKPSelection = 8;
                                                                        }
                                                                        if (d1 == 1 && d2 == 0)
                                                                        {
                                                                            currentKPSelection = 0;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (currentKPSelection == 11)
                                                                        {
                                                                            if (d1 == 0 && d2 == -1)
                                                                            {
                                                                                currentKPSelection = 9;
                                                                            }
                                                                            if (d1 == -1 && d2 == -1)
                                                                            {
                                                                                currentKPSelection = 8;
                                                                            }
                                                                            if (d1 == -1 && d2 == 0)
                                                                            {
                                                                                currentKPSelection = 0;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A move since last frame. The key just left is set to shrink. The new key
                        // starts its own pulse in the animation loop, because it is now the
                        // current key.
                        if (currentKPSelection != lastKPSelection)
                        {
                            scaleDirKP[lastKPSelection] = -1.0f;
                            Game1.sndMenuKeySlide.Play(Game1.fKeySlideVolume * Game1.soundVolume, Game1.fKeySlidePitch, 0.0f);
                        }
                    }
                    // Player one's board stepping uses the same edge-triggered stick and D-pad
                    // reading, horizontal only. It is blocked while a trial overlay is up.
                    if (isSelectingSnowboard && !isSnowboardsVisible && !isErrorVisible)
                    {
                        int d1 = 0;
                        if (Game1.gps[0].ThumbSticks.Left.X < -0.5f || Game1.gps[0].ThumbSticks.Left.X > 0.5f)
                        {
                            if (Game1.lastGPS[0].ThumbSticks.Left.X >= -0.5f && Game1.lastGPS[0].ThumbSticks.Left.X <= 0.5f)
                            {
                                if (Game1.gps[0].ThumbSticks.Left.X < 0.0f)
                                {
                                    d1 = -1;
                                }
                                if (Game1.gps[0].ThumbSticks.Left.X > 0.0f)
                                {
                                    d1 = 1;
                                }
                            }
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadLeft) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadLeft))
                        {
                            d1 = -1;
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadRight) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadRight))
                        {
                            d1 = 1;
                        }
                        if (d1 != 0)
                        {
                            // Right steps forward and wraps: with five textures, index 4 goes to
                            // 0, and left from 0 goes to 4.
                            if (d1 == 1)
                            {
                                currentSnowboardSelection = currentSnowboardSelection + 1;
                                if (currentSnowboardSelection > Game1.texSnowboard.Count - 1)
                                {
                                    currentSnowboardSelection = 0;
                                }
                                // Pops the right arrow to 1.3 and drops player one's separate
                                // pulse to 0.5; the animation loop eases both back.
                                scaleSnowboard[1] = 1.3f;
                                scaleDirSnowboard[1] = 1;
                                scaleSnowboard[4] = 0.5f;
                                scaleDirSnowboard[4] = 1;
                                // The choice is written to Game1 on every step, not only on
                                // confirm, so the board shows it. B restores the board saved on
                                // entering the panel.
                                Game1.playerSnowboard[0] = currentSnowboardSelection;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                            if (d1 == -1)
                            {
                                currentSnowboardSelection = currentSnowboardSelection - 1;
                                if (currentSnowboardSelection < 0)
                                {
                                    currentSnowboardSelection = Game1.texSnowboard.Count - 1;
                                }
                                scaleSnowboard[0] = 1.3f;
                                scaleDirSnowboard[0] = 1;
                                scaleSnowboard[4] = 0.5f;
                                scaleDirSnowboard[4] = 1;
                                Game1.playerSnowboard[0] = currentSnowboardSelection;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                        }
                    }
                    // Main-panel cursor, moved only when no sub-panel or overlay is active. With
                    // two entries, both directions toggle between 0 and 1.
                    if (!isSelectingSeed && !isSelectingSnowboard && !isSeedsVisible && !isSnowboardsVisible && !isErrorVisible)
                    {
                        int d1 = 0;
                        if (Game1.gps[0].ThumbSticks.Left.X < -0.5f || Game1.gps[0].ThumbSticks.Left.X > 0.5f)
                        {
                            if (Game1.lastGPS[0].ThumbSticks.Left.X >= -0.5f && Game1.lastGPS[0].ThumbSticks.Left.X <= 0.5f)
                            {
                                if (Game1.gps[0].ThumbSticks.Left.X < 0.0f)
                                {
                                    d1 = -1;
                                }
                                if (Game1.gps[0].ThumbSticks.Left.X > 0.0f)
                                {
                                    d1 = 1;
                                }
                            }
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadLeft) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadLeft))
                        {
                            d1 = -1;
                        }
                        if (Game1.gps[0].IsButtonDown(Buttons.DPadRight) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadRight))
                        {
                            d1 = 1;
                        }
                        if (d1 != 0)
                        {
                            if (d1 == 1)
                            {
                                currentSelection = currentSelection + 1;
                                if (currentSelection > 1)
                                {
                                    currentSelection = 0;
                                }
                                // Restarts the highlight border, so it begins thin and bright
                                // around the newly selected panel.
                                scaleBorder = scaleBorderMin;
                                fadeBorder = fadeBorderMax;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                            if (d1 == -1)
                            {
                                currentSelection = currentSelection - 1;
                                if (currentSelection < 0)
                                {
                                    currentSelection = 1;
                                }
                                scaleBorder = scaleBorderMin;
                                fadeBorder = fadeBorderMax;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                        }
                    }
                }
                #endregion
                #region Key Presses
                // Button presses are handled by mode: keypad, then snowboard panel, then the main
                // panel in full or trial form. Player two's join and ready handling follows in
                // every mode.
                if (!isExiting && fadeDir != -1.0f)
                {
                    if (isSelectingSeed && !isSelectingSnowboard)
                    {
                        // A or Start acts on the key under the cursor. scaleA pops for every
                        // outcome, the error cases included.
                        if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) || (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)))
                        {
                            
                            // Adds a digit while fewer than nine are held. A 0 as the first digit
                            // is refused with the error sound, so typing never starts the number
                            // with a zero that the join-and-parse step would drop.
                            if (currentKPSelection >= 0 && currentKPSelection <= 9 && currentDigits.Count < 9)
                            {
                                if (currentKPSelection == 0 && currentDigits.Count == 0)
                                {
                                    scaleA = 1.5f;
                                    Game1.sndMenuError.Play(Game1.fErrorVolume * Game1.soundVolume, Game1.fErrorPitch, 0.0f);
                                }
                                else
                                {
                                    scaleA = 1.5f;
                                    currentDigits.Add(currentKPSelection);
                                    scaleKP[currentKPSelection] = 2.0f;
                                    scaleDirKP[currentKPSelection] = -1.0f;
                                    Game1.sndMenuClick.Play(Game1.fClickVolume * Game1.soundVolume, Game1.fClickPitch, 0.0f);
                                }
                            }
                            else if (currentKPSelection >= 0 && currentKPSelection <= 9 && currentDigits.Count == 9 )
                            {
                                // A tenth digit is refused with the error sound; nine digits is
                                // the cap.
                                scaleA = 1.5f;
                                Game1.sndMenuError.Play(Game1.fErrorVolume * Game1.soundVolume, Game1.fErrorPitch, 0.0f);
                            }
                            // Backspace removes the last digit; with no digits left it only plays
                            // the error sound.
                            if (currentKPSelection == 10)
                            {
                                if (currentDigits.Count > 0)
                                {
                                    scaleA = 1.5f;
                                    currentDigits.RemoveAt(currentDigits.Count - 1);                                    
                                    scaleKP[currentKPSelection] = 2.0f;
                                    scaleDirKP[currentKPSelection] = -1.0f;
                                    Game1.sndMenuBackspace.Play(Game1.fBackspaceVolume * Game1.soundVolume, Game1.fBackspacePitch, 0.0f);
                                }
                                else
                                {
                                    scaleA = 1.5f;
                                    Game1.sndMenuError.Play(Game1.fErrorVolume * Game1.soundVolume, Game1.fErrorPitch, 0.0f);
                                }
                            }
                            // Accept needs at least one digit. It commits currentDisplay, computed
                            // by the digit join at the end of the previous Update, to
                            // Game1.terrainSeed and returns to the main panel. No digit can be
                            // added on an accept frame, so that value matches the list.
                            if (currentKPSelection == 11)
                            {
                                if (currentDigits.Count > 0)
                                {
                                    scaleA = 1.5f;
                                    Game1.terrainSeed = currentDisplay;
                                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                    scaleKP[currentKPSelection] = 2.0f;
                                    scaleDirKP[currentKPSelection] = -1.0f;
                                    scaleBorder = scaleBorderMin;
                                    fadeBorder = fadeBorderMax;
                                    // The border is restarted so the main panel's highlight begins
                                    // fresh around the seed panel.
                                    isSelectingSeed = false;
                                }
                                else
                                {
                                    scaleA = 1.5f;
                                    Game1.sndMenuError.Play(Game1.fErrorVolume * Game1.soundVolume, Game1.fErrorPitch, 0.0f);
                                }
                            }
                        }
                        // X replaces the digits with those of the value returned by
                        // Game1.r.Next(1, 999999999), sets currentDisplay to the same value and
                        // moves the cursor to accept, so the next A commits it.
                        if (Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X))
                        {
                            int r = Game1.r.Next(1, 999999999);
                            // A new list replaces the old digits; for example, 52719 gives [5, 2,
                            // 7, 1, 9] and a display of 52719.
                            currentDigits = new List<int>();
                            foreach (char c in r.ToString())
                            {
                                currentDigits.Add(int.Parse(c.ToString()));
                            }
                            currentDisplay = r;
                            scaleX = 1.5f;
                            scaleKP[12] = 2.0f;
                            scaleDirKP[12] = -1.0f;
                            currentKPSelection = 11;
                            lastKPSelection = 11;
                            Game1.sndMenuRandomize.Play(Game1.fRandomizeVolume * Game1.soundVolume, Game1.fRandomizePitch, 0.0f);
                        }
                        // B abandons the edit. The digits are rebuilt from Game1.terrainSeed, the
                        // last committed seed, and the panel closes. With no seed (-1) the list
                        // stays empty, so Draw hides the display.
                        if (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B))
                        {
                            currentDigits = new List<int>();
                            if (Game1.terrainSeed != -1)
                            {
                                string currentNumber = Game1.terrainSeed.ToString();
                                foreach (char c in currentNumber)
                                {
                                    currentDigits.Add(int.Parse(c.ToString()));
                                }
                                currentNumber = "";
                                foreach (int i in currentDigits)
                                {
                                    currentNumber += i.ToString();
                                }
                                if (currentNumber != String.Empty)
                                {
                                    if (!int.TryParse(currentNumber, out currentDisplay))
                                    {
                                        currentDisplay = -1;
                                    }
                                }
                                else
                                {
                                    currentDisplay = -1;
                                }
                            }
                            scaleBorder = scaleBorderMin;
                            fadeBorder = fadeBorderMax;
                            isSelectingSeed = false;
                            scaleB = 1.5f;
                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0.0f);
                        }
                    }
                    else
                    {
                        // Full-version snowboard panel. Each step already wrote the board into
                        // Game1.playerSnowboard, so A or Start only closes the panel.
                        if (isSelectingSnowboard && !isSelectingSeed)
                        {
                            if (!Guide.IsTrialMode)
                            {
                                if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) || (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)))
                                {
                                    Game1.playerSnowboard[0] = currentSnowboardSelection;
                                    isSelectingSnowboard = false;

                                    scaleBorder = scaleBorderMin;
                                    fadeBorder = fadeBorderMax;

                                    // The confirm pops player one's pulse to 1.3, and the
                                    // animation loop eases it back to 1.0.
                                    scaleSnowboard[4] = 1.3f;
                                    scaleDirSnowboard[4] = 1;
                                    Game1.sndMenuClick.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                                }
                                // Cancel restores the last confirmed board, kept in
                                // lastSnowboardSelection, to both the cursor and Game1.
                                if ((Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) || (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                                {
                                    scaleBorder = scaleBorderMin;
                                    fadeBorder = fadeBorderMax;

                                    currentSnowboardSelection = lastSnowboardSelection;
                                    Game1.playerSnowboard[0] = lastSnowboardSelection;

                                    isSelectingSnowboard = false;
                                    Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0.0f);
                                }
                                // Y swaps a generated avatar for another by clearing
                                // avatarDescriptionRandom and calling LoadRandomAvatar. An avatar
                                // with isUserAvatar set is left alone.
                                if (Game1.gps[0].IsButtonDown(Buttons.Y) && Game1.lastGPS[0].IsButtonUp(Buttons.Y))
                                {
                                    if (Game1.avatars[(int)(Game1.playerIndex[0])] != null && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && !Game1.avatars[(int)(Game1.playerIndex[0])].isUserAvatar)
                                    {
                                        Game1.avatars[(int)(Game1.playerIndex[0])].avatarDescriptionRandom = null;
                                        Game1.avatars[(int)(Game1.playerIndex[0])].LoadRandomAvatar();
                                        scaleX = 1.5f;
                                        Game1.sndMenuRandomize.Play(Game1.fRandomizeVolume * Game1.soundVolume, Game1.fRandomizePitch, 0.0f);
                                    }
                                }
                            }
                            else if (Guide.IsTrialMode)
                            {
                                // Trial version: only board 0 can be chosen. These controls apply
                                // only while neither overlay is up; otherwise the overlay handling
                                // further down runs instead.
                                if (!isSnowboardsVisible && !isErrorVisible)
                                {
                                    if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) || (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)))
                                    {
                                        // Choosing any other board opens the board overlay
                                        // instead.
                                        if (currentSnowboardSelection == 0)
                                        {
                                            Game1.playerSnowboard[0] = currentSnowboardSelection;
                                            isSelectingSnowboard = false;

                                            scaleBorder = scaleBorderMin;
                                            fadeBorder = fadeBorderMax;

                                            scaleSnowboard[4] = 1.3f;
                                            scaleDirSnowboard[4] = 1;
                                            Game1.sndMenuClick.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                                        }
                                        else
                                        {
                                            isSnowboardsVisible = true;
                                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                        }
                                    }
                                    // Cancelling in trial resets the cursor, the saved board and
                                    // Game1 to board 0.
                                    if ((Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) || (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                                    {
                                        scaleBorder = scaleBorderMin;
                                        fadeBorder = fadeBorderMax;

                                        currentSnowboardSelection = 0;
                                        lastSnowboardSelection = 0;
                                        Game1.playerSnowboard[0] = currentSnowboardSelection;
                                        isSelectingSnowboard = false;
                                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0.0f);
                                    }
                                    if (Game1.gps[0].IsButtonDown(Buttons.Y) && Game1.lastGPS[0].IsButtonUp(Buttons.Y))
                                    {
                                        if (Game1.avatars[(int)(Game1.playerIndex[0])] != null && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && !Game1.avatars[(int)(Game1.playerIndex[0])].isUserAvatar)
                                        {
                                            Game1.avatars[(int)(Game1.playerIndex[0])].avatarDescriptionRandom = null;
                                            Game1.avatars[(int)(Game1.playerIndex[0])].LoadRandomAvatar();
                                            scaleX = 1.5f;
                                            Game1.sndMenuRandomize.Play(Game1.fRandomizeVolume * Game1.soundVolume, Game1.fRandomizePitch, 0.0f);
                                        }
                                    }
                                    // X on a locked board calls Guide.ShowMarketplace for player
                                    // one's pad when Game1.CanPurchaseContent allows it and the
                                    // guide is not already up; otherwise it shows the error
                                    // overlay. Exceptions from ShowMarketplace are caught and
                                    // ignored, so the screen carries on as before.
                                    if (Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X))
                                    {
                                        if (Game1.avatars[(int)(Game1.playerIndex[0])] != null && currentSnowboardSelection != 0)
                                        {
                                            if (Game1.CanPurchaseContent(Game1.playerIndex[0]))
                                            {
                                                if (!Guide.IsVisible)
                                                {
                                                    try
                                                    {
                                                        Guide.ShowMarketplace(Game1.playerIndex[0]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                isErrorVisible = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Board overlay. X closes it and then opens the marketplace or
                                    // the error overlay, as above; Start, A, B or Back just close
                                    // it.
                                    if (isSnowboardsVisible)
                                    {
                                        if (Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X))
                                        {
                                            isSnowboardsVisible = false;
                                            if (Game1.CanPurchaseContent(Game1.playerIndex[0]))
                                            {
                                                if (!Guide.IsVisible)
                                                {
                                                    try
                                                    {
                                                        Guide.ShowMarketplace(Game1.playerIndex[0]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                isErrorVisible = true;
                                            }
                                        }
                                        if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) ||
                                            (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                                            (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                                            (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                                        {

                                            isSnowboardsVisible = false;
                                        }
                                    }
                                    else
                                    {
                                        // Error overlay: Start, A, B or Back close it.
                                        if (isErrorVisible)
                                        {
                                            if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) ||
                                                (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                                                (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                                                (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                                            {

                                                isErrorVisible = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Main panel. Start launches the level, A enters the highlighted
                            // sub-panel and B exits. On frames with none of these, player one's
                            // actor is created once the avatar is loaded.
                            if (!isSelectingSeed && !isSelectingSnowboard)
                            {
                                if (fadeDir != -1.0f)
                                {
                                    if (!Guide.IsTrialMode)
                                    {
                                        // The Start test also needs player one's avatar slot
                                        // filled. When the slot is empty, the A, B and creation
                                        // branch below runs instead, even on a Start press.
                                        if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                                        {
                                            if (Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                                            {
                                                // One player starts at once; two players need player
                                                // two marked ready, or the error sound plays.
                                                if (Game1.numPlayers == 1)
                                                {
                                                    scalePlay = 1.5f;
                                                    scaleDirPlay = 1;
                                                    // fadeDir -1 with isExiting false selects the start
                                                    // path of the transition, which completes once
                                                    // bgAlpha is dark enough.
                                                    fadeDir = -1.0f;

                                                    scalePlayer2a = 3.3f;
                                                    scalePlayer2aDir = -1;
                                                    scalePlayer2b = 3.0f;

                                                    // The actor's sl is switched off (IsActive false)
                                                    // and FallAndDie is called. Then every bone, and the
                                                    // board, gets an ApplyImpulse call with random
                                                    // parts.
                                                    Game1.player[0].sl.IsActive = false;
                                                    Game1.player[0].FallAndDie();

                                                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                                    Game1.sndMenuStart.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);

                                                    // These first values are overwritten inside the
                                                    // loop. The board uses them only when Bones is
                                                    // empty.
                                                    Vector3 random = new Vector3(((float)Game1.r.NextDouble() * 20) - 10, ((float)Game1.r.NextDouble() * 20) - 10, ((float)Game1.r.NextDouble() * 20) - 10);
                                                    Vector3 position = new Vector3(-0.75f, 2, 1.8f);

                                                    foreach (Bone b in Game1.player[0].Bones)
                                                    {
                                                        // For each bone, the first argument is the bone
                                                        // position plus NextDouble() · 40 − 20 on each axis,
                                                        // from -20 to 20 for results between 0 and 1. The
                                                        // second argument is the vector named position,
                                                        // about (-0.6, 1.6 to 1.85, 1.8 to 2.05).
                                                        random = new Vector3(((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20);
                                                        position = new Vector3(-0.6f, 1.6f + ((float)Game1.r.NextDouble() * 0.25f), 1.8f + ((float)Game1.r.NextDouble() * 0.25f));
                                                        b.bEntity.ApplyImpulse(b.bEntity.Position + random, position);
                                                    }
                                                    // The board reuses the random and position values
                                                    // left by the last bone.
                                                    Game1.player[0].eBoard1.ApplyImpulse(Game1.player[0].eBoard1.Position + random, position);
                                                }
                                                else if (Game1.numPlayers == 2 && isPlayer2Ready)
                                                {
                                                    scalePlay = 1.5f;
                                                    scaleDirPlay = 1;
                                                    fadeDir = -1.0f;

                                                    scalePlayer2a = 3.3f;
                                                    scalePlayer2aDir = -1;
                                                    scalePlayer2b = 3.0f;

                                                    Game1.player[0].sl.IsActive = false;
                                                    Game1.player[1].sl.IsActive = false;

                                                    Game1.player[0].FallAndDie();
                                                    Game1.player[1].FallAndDie();

                                                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                                    Game1.sndMenuStart.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);


                                                    // The same launch runs for both actors. In player
                                                    // one's second vector X starts at -0.5 and rises by
                                                    // up to 0.25; in player two's it starts at -0.7 and
                                                    // falls by up to 0.25.
                                                    Vector3 random = new Vector3(((float)Game1.r.NextDouble() * 10) - 5, ((float)Game1.r.NextDouble() * 10) - 5, ((float)Game1.r.NextDouble() * 10) - 5);
                                                    Vector3 position = new Vector3(-0.25f, 2, 1.8f);

                                                    foreach (Bone b in Game1.player[0].Bones)
                                                    {
                                                        random = new Vector3(((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20);
                                                        position = new Vector3(-0.5f + ((float)Game1.r.NextDouble() * 0.25f), 2 + ((float)Game1.r.NextDouble() * 0.25f), 1.8f + ((float)Game1.r.NextDouble() * 0.25f));
                                                        b.bEntity.ApplyImpulse(b.bEntity.Position + random, position);
                                                    }
                                                    Game1.player[0].eBoard1.ApplyImpulse(Game1.player[0].eBoard1.Position + random, position);

                                                    foreach (Bone b in Game1.player[1].Bones)
                                                    {
                                                        random = new Vector3(((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20);
                                                        position = new Vector3(-0.7f - ((float)Game1.r.NextDouble() * 0.25f), 2 + ((float)Game1.r.NextDouble() * 0.25f), 1.8f + ((float)Game1.r.NextDouble() * 0.25f));
                                                        b.bEntity.ApplyImpulse(b.bEntity.Position + random, position);
                                                    }
                                                    Game1.player[1].eBoard1.ApplyImpulse(Game1.player[1].eBoard1.Position + random, position);
                                                }
                                                else
                                                {
                                                    // The error sound plays only in two-player mode
                                                    // without player two ready. Start with an unloaded
                                                    // avatar does nothing.
                                                    if (Game1.numPlayers == 2 && !isPlayer2Ready)
                                                    {
                                                        Game1.sndMenuError.Play(Game1.fErrorVolume * Game1.soundVolume, Game1.fErrorPitch, 0.0f);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A opens the highlighted panel. The keypad opens with
                                            // whatever digits the list already holds.
                                            if (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A))
                                            {
                                                if (currentSelection == 0)
                                                {
                                                    isSelectingSeed = true;
                                                }
                                                else
                                                {
                                                    if (currentSelection == 1)
                                                    {
                                                        isSelectingSnowboard = true;
                                                        // The current board is saved on entry so that cancel
                                                        // can restore it.
                                                        lastSnowboardSelection = currentSnowboardSelection;
                                                    }
                                                }
                                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                            }
                                            else
                                            {
                                                // B sets isExiting, and the transition section
                                                // builds the main menu on the next Update.
                                                if (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B))
                                                {
                                                    isExiting = true;
                                                    fadeDir = -1.0f;
                                                    Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0.0f);
                                                }
                                                else
                                                {
                                                    // isPlayer1Here is set from the constructor on, so
                                                    // this passes only when player one's avatar is
                                                    // loaded.
                                                    if ((isPlayer1Here && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded) || !isPlayer1Here)
                                                    {
                                                        if (isPlayer1Here && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                                                        {
                                                            // Player one's actor is created once, on the first
                                                            // such frame after the avatar is loaded, at (-999.5,
                                                            // 992, 0).
                                                            if (Game1.player[0] == null)
                                                            {
                                                                if (Game1.avatars[(int)Game1.playerIndex[0]].isAvatarLoaded)
                                                                {
                                                                    Game1.player[0] = new Actor(new Vector3(-999.5f, 992, 0.0f), Vector3.Forward, 0, Game1.playerIndex[0]);
                                                                    Game1.player[0].CreateActor();

                                                                    // The servo goal as it stands right after creation
                                                                    // becomes p1Pos, the anchor that the goal section
                                                                    // offsets every frame.
                                                                    p1Pos = Game1.player[0].sl.Settings.Servo.Goal;

                                                                    // Multiplies the spring softness of every bone motor
                                                                    // except the first in Bones by 1.25.
                                                                    int tj = 0;
                                                                    foreach (Bone b in Game1.player[0].Bones)
                                                                    {
                                                                        if (tj > 0)
                                                                        {
                                                                            b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 1.25f;
                                                                        }
                                                                        tj++;
                                                                    }

                                                                    // Camera 0 sits at (-1000, 1012, 40): 0.5 to the
                                                                    // left of, 20 above and 40 along Z from the actor's
                                                                    // spawn point. It has a 45° field of view and an
                                                                    // aspect of vpDefault.Width over the viewport
                                                                    // height.
                                                                    Game1.bepu.Camera[0] = new Camera(0, new Vector3(-1000.0f, 1012, 40), 10, MathHelper.ToRadians(-20), MathHelper.ToRadians(0), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, Game1.viewDistXBOX));
                                                                    // Both light directions point straight down.
                                                                    Game1.l0Direction = new Vector3(0.0f, -1.0f, 0.0f);
                                                                    Game1.l1Direction = new Vector3(0.0f, -1.0f, 0.0f);

                                                                    // The actor's sa is switched off (IsActive false)
                                                                    // once setup is done.
                                                                    Game1.player[0].sa.IsActive = false;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (Guide.IsTrialMode)
                                    {
                                        // Trial main panel. Start with no overlay up launches only
                                        // a one-player level, so two players cannot start in
                                        // trial. With an overlay up, Start just closes it.
                                        if ((Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                                        {
                                            if (!isSeedsVisible && !isErrorVisible)
                                            {
                                                if (Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && Game1.numPlayers == 1)
                                                {
                                                    scalePlay = 1.5f;
                                                    scaleDirPlay = 1;
                                                    fadeDir = -1.0f;

                                                    scalePlayer2a = 3.3f;
                                                    scalePlayer2aDir = -1;
                                                    scalePlayer2b = 3.0f;

                                                    Game1.player[0].sl.IsActive = false;
                                                    Game1.player[0].FallAndDie();

                                                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                                    Game1.sndMenuStart.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);

                                                    Vector3 random = new Vector3(((float)Game1.r.NextDouble() * 20) - 10, ((float)Game1.r.NextDouble() * 20) - 10, ((float)Game1.r.NextDouble() * 20) - 10);
                                                    Vector3 position = new Vector3(-0.75f, 2, 1.8f);

                                                    foreach (Bone b in Game1.player[0].Bones)
                                                    {
                                                        random = new Vector3(((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20, ((float)Game1.r.NextDouble() * 40) - 20);
                                                        position = new Vector3(-0.6f, 1.6f + ((float)Game1.r.NextDouble() * 0.25f), 1.8f + ((float)Game1.r.NextDouble() * 0.25f));
                                                        b.bEntity.ApplyImpulse(b.bEntity.Position + random, position);
                                                    }
                                                    Game1.player[0].eBoard1.ApplyImpulse(Game1.player[0].eBoard1.Position + random, position);
                                                }
                                            }
                                            else
                                            {
                                                // Start closes whichever overlay is up, the seeds
                                                // overlay first.
                                                if (isSeedsVisible)
                                                {
                                                    isSeedsVisible = false;
                                                }
                                                else
                                                {
                                                    if (isErrorVisible)
                                                    {
                                                        isErrorVisible = false;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // On the seed panel A shows the seeds overlay instead
                                            // of the keypad, so a trial seed cannot be typed. On
                                            // the board panel it enters board selection without
                                            // saving lastSnowboardSelection; trial cancel resets
                                            // to board 0 instead.
                                            if (Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A))
                                            {
                                                if (!isSeedsVisible && !isErrorVisible)
                                                {
                                                    if (currentSelection == 0)
                                                    {
                                                        isSeedsVisible = true;
                                                    }
                                                    else
                                                    {
                                                        if (currentSelection == 1)
                                                        {
                                                            isSelectingSnowboard = true;
                                                        }
                                                    }
                                                    Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                                }
                                                else
                                                {
                                                    if (isSeedsVisible)
                                                    {
                                                        isSeedsVisible = false;
                                                    }
                                                    else
                                                    {
                                                        if (isErrorVisible)
                                                        {
                                                            isErrorVisible = false;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // B exits only when no overlay is up; otherwise it
                                                // closes the overlay.
                                                if (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B))
                                                {
                                                    if (!isSeedsVisible && !isErrorVisible)
                                                    {
                                                        isExiting = true;
                                                        fadeDir = -1.0f;
                                                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0.0f);
                                                    }
                                                    else
                                                    {
                                                        if (isSeedsVisible)
                                                        {
                                                            isSeedsVisible = false;
                                                        }
                                                        else
                                                        {
                                                            if (isErrorVisible)
                                                            {
                                                                isErrorVisible = false;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // X while the seeds overlay is up goes to the
                                                    // marketplace or the error overlay, as with boards.
                                                    if (Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X) && isSeedsVisible)
                                                    {
                                                        isSeedsVisible = false;
                                                        if (Game1.CanPurchaseContent(Game1.playerIndex[0]))
                                                        {
                                                            if (!Guide.IsVisible)
                                                            {
                                                                try
                                                                {
                                                                    Guide.ShowMarketplace(Game1.playerIndex[0]);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            isErrorVisible = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The same one-time creation of player one's actor
                                                        // as in the full version.
                                                        if ((isPlayer1Here && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded) || !isPlayer1Here)
                                                        {
                                                            if (isPlayer1Here && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                                                            {
                                                                if (Game1.player[0] == null)
                                                                {
                                                                    if (Game1.avatars[(int)Game1.playerIndex[0]].isAvatarLoaded)
                                                                    {
                                                                        Game1.player[0] = new Actor(new Vector3(-999.5f, 992, 0.0f), Vector3.Forward, 0, Game1.playerIndex[0]);
                                                                        Game1.player[0].CreateActor();

                                                                        p1Pos = Game1.player[0].sl.Settings.Servo.Goal;

                                                                        int tj = 0;
                                                                        foreach (Bone b in Game1.player[0].Bones)
                                                                        {
                                                                            if (tj > 0)
                                                                            {
                                                                                b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 1.25f;
                                                                            }
                                                                            tj++;
                                                                        }

                                                                        Game1.bepu.Camera[0] = new Camera(0, new Vector3(-1000.0f, 1012, 40), 10, MathHelper.ToRadians(-20), MathHelper.ToRadians(0), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, Game1.viewDistXBOX));
                                                                        Game1.l0Direction = new Vector3(0.0f, -1.0f, 0.0f);
                                                                        Game1.l1Direction = new Vector3(0.0f, -1.0f, 0.0f);

                                                                        Game1.player[0].sa.IsActive = false;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Join scan. It reads all four pads directly with GamePad.GetState rather than
                    // through Game1.gps, and takes the first pad other than player one's with
                    // Start or A held. A held button is enough; no new press is needed. Errors
                    // from GetState are caught and the scan moves to the next pad.
                    if (Game1.numPlayers == 2 && !isPlayer2Here)
                    {
                        for (PlayerIndex tp = PlayerIndex.One; tp <= PlayerIndex.Four; tp++)
                        {
                            try
                            {
                                GamePadState tgps = GamePad.GetState(tp);
                                if (tgps.IsButtonDown(Buttons.Start) || tgps.IsButtonDown(Buttons.A))
                                {
                                    if (tp != Game1.playerIndex[0])
                                    {
                                        // The joining pad becomes Game1.playerIndex[1], and the
                                        // next branch waits for that pad's avatar slot.
                                        Game1.playerIndex[1] = tp;
                                        isPlayer2Here = true;
                                        isPlayer2Ready = false;
                                        Game1.sndMenuKeySlide.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0.0f);
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    else if (isPlayer2Here && Game1.avatars[(int)(Game1.playerIndex[1])] != null && Game1.player[1] == null)
                    {
                        // Player two's actor is created once its avatar is loaded, at (1010, 992,
                        // 0), 2009.5 units along X from player one's spawn point.
                        if (Game1.avatars[(int)Game1.playerIndex[1]].isAvatarLoaded)
                        {
                            Game1.player[1] = new Actor(new Vector3(1010, 992, 0.0f), Vector3.Forward, 1, Game1.playerIndex[1]);
                            Game1.player[1].CreateActor();
                            Game1.avatars[(int)(Game1.playerIndex[1])].SetPlayerNumber(1);

                            p2Pos = Game1.player[1].sl.Settings.Servo.Goal;

                            int tj = 0;
                            foreach (Bone b in Game1.player[1].Bones)
                            {
                                if (tj > 0)
                                {
                                    b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 1.25f;
                                }
                                tj++;
                            }

                            // Camera 1 sits 10 left of, 20 above and 40 along Z from player two's
                            // spawn point, with the same projection as camera 0.
                            Game1.bepu.Camera[1] = new Camera(1, new Vector3(1000.0f, 1012, 40), 10, MathHelper.ToRadians(-20), MathHelper.ToRadians(0), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, Game1.viewDistXBOX));

                            Game1.player[1].sa.IsActive = false;
                        }
                    }
                    else if (isPlayer2Here && Game1.avatars[(int)(Game1.playerIndex[1])] != null && Game1.player[1] != null && !isPlayer2Ready)
                    {
                        if (Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded)
                        {
                            // Player two steps boards with a narrower band of ±0.1, also
                            // edge-triggered. A step needs the stick inside the band last frame
                            // and outside it now, so going from 0.3 to 0.9 gives nothing. Player
                            // two has no D-pad path.
                            if (Game1.gps[1].ThumbSticks.Left.X > 0.1f && Game1.lastGPS[1].ThumbSticks.Left.X <= 0.1f && Game1.lastGPS[1].ThumbSticks.Left.X > -0.1f)
                            {
                                currentSnowboardSelection2 = currentSnowboardSelection2 + 1;
                                if (currentSnowboardSelection2 > Game1.texSnowboard.Count - 1)
                                {
                                    currentSnowboardSelection2 = 0;
                                }
                                // Right pops arrow 3 and left pops arrow 2; both drop player two's
                                // pulse (index 5) to 0.5.
                                scaleSnowboard[3] = 1.3f;
                                scaleDirSnowboard[3] = 1;
                                scaleSnowboard[5] = 0.5f;
                                scaleDirSnowboard[5] = 1;
                                Game1.playerSnowboard[1] = currentSnowboardSelection2;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                            if (Game1.gps[1].ThumbSticks.Left.X < -0.1f && Game1.lastGPS[1].ThumbSticks.Left.X >= -0.1f && Game1.lastGPS[1].ThumbSticks.Left.X < 0.1f)
                            {
                                currentSnowboardSelection2 = currentSnowboardSelection2 - 1;
                                if (currentSnowboardSelection2 < 0)
                                {
                                    currentSnowboardSelection2 = Game1.texSnowboard.Count - 1;
                                }
                                scaleSnowboard[2] = 1.3f;
                                scaleDirSnowboard[2] = 1;
                                scaleSnowboard[5] = 0.5f;
                                scaleDirSnowboard[5] = 1;
                                Game1.playerSnowboard[1] = currentSnowboardSelection2;
                                Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                            // Y re-rolls player two's avatar in the same way as player one's,
                            // popping scaleX2.
                            if (Game1.gps[1].IsButtonDown(Buttons.Y) && Game1.lastGPS[1].IsButtonUp(Buttons.Y))
                            {
                                if (Game1.avatars[(int)(Game1.playerIndex[1])] != null && Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded && !Game1.avatars[(int)(Game1.playerIndex[1])].isUserAvatar)
                                {
                                    Game1.avatars[(int)(Game1.playerIndex[1])].avatarDescriptionRandom = null;
                                    Game1.avatars[(int)(Game1.playerIndex[1])].LoadRandomAvatar();
                                    scaleX2 = 1.5f;
                                    Game1.sndMenuRandomize.Play(Game1.fRandomizeVolume * Game1.soundVolume, Game1.fRandomizePitch, 0.0f);
                                }
                            }
                            // A or Start marks player two ready and stores the board again.
                            if ((Game1.gps[1].IsButtonDown(Buttons.A) && Game1.lastGPS[1].IsButtonUp(Buttons.A)) || (Game1.gps[1].IsButtonDown(Buttons.Start) && Game1.lastGPS[1].IsButtonUp(Buttons.Start)))
                            {
                                isPlayer2Ready = true;
                                Game1.playerSnowboard[1] = currentSnowboardSelection2;
                                Game1.sndMenuClick.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                            }
                        }
                    }
                    else if (isPlayer2Here && isPlayer2Ready)
                    {
                        // While ready, A, Start or B clear the ready mark, which reopens board
                        // selection.
                        if ((Game1.gps[1].IsButtonDown(Buttons.A) && Game1.lastGPS[1].IsButtonUp(Buttons.A)) || (Game1.gps[1].IsButtonDown(Buttons.Start) && Game1.lastGPS[1].IsButtonUp(Buttons.Start)) ||
                            (Game1.gps[1].IsButtonDown(Buttons.B) && Game1.lastGPS[1].IsButtonUp(Buttons.B)))
                        {
                            isPlayer2Ready = false;
                            Game1.sndMenuBack.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0.0f);
                        }
                    }
                }
                #endregion
                // Keeps fadeDir at -1 on every frame after B, whatever the fade code above did.
                if (isExiting)
                {
                    fadeDir = -1.0f;
                }
                #region Animation
                // Key pulse. Direction 1 uses SmoothStep at 0.2, about 10.4% of the gap per frame,
                // toward 1.4; direction -1 closes 20% of the gap per frame toward 1.1. Only the
                // current key, and only while typing, turns round at the bottom, so it breathes
                // between 1.1 and 1.4 while the others rest. A pressed key set to 2.0 falls to
                // 1.11 in 21 frames, since 0.9 · 0.8ⁿ ≤ 0.01.
                for (int i = 0; i < 14; i++)
                {
                    if (scaleDirKP[i] == 1.0f)
                    {
                        scaleKP[i] = MathHelper.SmoothStep(scaleKP[i], 1.4f, 0.2f);
                    }
                    else
                    {
                        if (scaleDirKP[i] == -1.0f)
                        {
                            scaleKP[i] = MathHelper.Lerp(scaleKP[i], 1.1f, 0.2f);
                        }
                    }

                    if (scaleDirKP[i] == 1.0f && scaleKP[i] >= 1.39f)
                    {
                        scaleDirKP[i] = -1.0f;
                    }
                    // The turn upward needs the key to be current during seed entry; on the main
                    // panel every key settles at 1.1.
                    if (scaleDirKP[i] == -1.0f && scaleKP[i] <= 1.11f && currentKPSelection == i && isSelectingSeed)
                    {
                        scaleDirKP[i] = 1.0f;
                    }
                }

                // Arrows are set straight to 1.3, so the first pass already reads at least 1.29
                // and turns them round. They then shrink to 1.0 by 15% of the gap per frame.
                for (int i = 0; i < 4; i++)
                {
                    if (scaleDirSnowboard[i] == 1.0f)
                    {
                        scaleSnowboard[i] = MathHelper.Lerp(scaleSnowboard[i], 1.3f, 0.15f);
                    }
                    else
                    {
                        if (scaleDirSnowboard[i] == -1.0f)
                        {
                            scaleSnowboard[i] = MathHelper.Lerp(scaleSnowboard[i], 1.0f, 0.15f);
                        }
                    }

                    if (scaleDirSnowboard[i] == 1.0f && scaleSnowboard[i] >= 1.29f)
                    {
                        scaleDirSnowboard[i] = -1.0f;
                    }
                }

                // No braces: the loop body is the single if/else that follows, covering pulses 4
                // and 5. Direction 1 eases toward 1.0 and -1 toward 0.5, and the loop changes
                // neither direction, so both a step's 0.5 and a confirm's 1.3 settle back at 1.0.
                for (int i = 4; i < 6; i++)
                    if (scaleDirSnowboard[i] == 1.0f)
                    {
                        scaleSnowboard[i] = MathHelper.Lerp(scaleSnowboard[i], 1.0f, 0.15f);
                    }
                    else
                    {
                        if (scaleDirSnowboard[i] == -1.0f)
                        {
                            scaleSnowboard[i] = MathHelper.Lerp(scaleSnowboard[i], 0.5f, 0.15f);
                        }
                    }

                // The play pulse moves only on the main panel. It eases by 5% per frame and turns
                // round at 0.95 and 0.71.
                if (!isSelectingSeed && !isSelectingSnowboard)
                {
                    if (scaleDirPlay == 1.0f)
                    {
                        scalePlay = MathHelper.Lerp(scalePlay, 1.0f, 0.05f);
                    }
                    if (scaleDirPlay == -1.0f)
                    {
                        scalePlay = MathHelper.Lerp(scalePlay, 0.7f, 0.05f);
                    }

                    if (scaleDirPlay == 1.0f && scalePlay >= 0.95f)
                    {
                        scaleDirPlay = -1.0f;
                    }
                    if (scaleDirPlay == -1.0f && scalePlay <= 0.71f)
                    {
                        scaleDirPlay = 1.0f;
                    }
                }

                // For headers 0 and 1, the highlighted one grows to 1.0 and the other shrinks to
                // 0.75. The shrink is quicker inside a sub-panel (20% per frame) than on the main
                // panel (10%).
                for (int i = 0; i < 2; i++)
                {
                    if (isSelectingSeed || isSelectingSnowboard)
                    {
                        if (currentSelection == i)
                        {
                            scaleHeader[i] = MathHelper.Lerp(scaleHeader[i], 1.0f, 0.2f);
                        }
                        else
                        {
                            scaleHeader[i] = MathHelper.Lerp(scaleHeader[i], 0.75f, 0.2f);
                        }
                    }
                    else
                    {
                        if (currentSelection == i)
                        {
                            scaleHeader[i] = MathHelper.Lerp(scaleHeader[i], 1.0f, 0.2f);
                        }
                        else
                        {
                            scaleHeader[i] = MathHelper.Lerp(scaleHeader[i], 0.75f, 0.1f);
                        }
                    }
                }

                // Border cycle: thickness eases from 2 toward 15, and opacity toward 0, by 3.5%
                // per frame. The restart comes when thickness passes 14.5, which from 2 takes 92
                // frames (13 · 0.965ⁿ < 0.5), about 1.5 s at 60 fps.
                fadeBorder = MathHelper.Lerp(fadeBorder, fadeBorderMin, 0.035f);
                scaleBorder = MathHelper.Lerp(scaleBorder, scaleBorderMax, 0.035f);
                if (scaleBorder > scaleBorderMax - 0.5f)
                {
                    scaleBorder = scaleBorderMin;
                    fadeBorder = fadeBorderMax;
                }

                // Pulse a springs toward 1.6 by SmoothStep at 0.3, about 21.6% of the gap per
                // frame, so from 1.0 it passes 1.45 after 6 frames and turns round. It then
                // settles toward 1.0 by 2.5% per frame.
                if (scalePlayer2aDir == 1.0f)
                {
                    scalePlayer2a = MathHelper.SmoothStep(scalePlayer2a, 1.6f, 0.3f);
                }
                else
                {
                    if (scalePlayer2aDir == -1.0f)
                    {
                        scalePlayer2a = MathHelper.Lerp(scalePlayer2a, 1.0f, 0.025f);
                    }
                }

                if (scalePlayer2a > 1.65f - 0.2f)
                {
                    scalePlayer2aDir = -1.0f;
                }

                // Pulse b grows toward 1.7 by 2% per frame while its opacity halves about every 20
                // frames. Once b passes 1.65, 131 frames after starting from 1.0, the whole pulse
                // resets. Any b value set above 1.65 is reset on the same pass.
                scalePlayer2b = MathHelper.Lerp(scalePlayer2b, 1.7f, 0.02f);
                fadePlayer2b = MathHelper.Lerp(fadePlayer2b, 0.0f, 0.035f);
                if (scalePlayer2b > 1.65f)
                {
                    scalePlayer2aDir = 1.0f;
                    scalePlayer2a = 1.0f;
                    fadePlayer2a = 1.0f;
                    scalePlayer2b = 1.0f;
                    fadePlayer2b = 1.0f;
                }

                // Prompt pops decay by a quarter of the gap each frame: 1.5, then 1.375, then
                // 1.281.
                scaleA = MathHelper.Lerp(scaleA, 1.0f, 0.25f);
                scaleB = MathHelper.Lerp(scaleB, 1.0f, 0.25f);
                scaleX = MathHelper.Lerp(scaleX, 1.0f, 0.25f);
                scaleX2 = MathHelper.Lerp(scaleX2, 1.0f, 0.25f);

                #endregion

                #region Numpad Code Update
                // While typing, the digit list is joined into currentDisplay each frame: [3, 0, 5]
                // gives 305. An empty list gives -1, which hides the display.
                if (!isExiting)
                {
                    if (isSelectingSeed)
                    {
                        string currentNumber = "";
                        foreach (int i in currentDigits)
                        {
                            currentNumber += i.ToString();
                        }
                        if (currentNumber != String.Empty)
                        {
                            if (!int.TryParse(currentNumber, out currentDisplay))
                            {
                                currentDisplay = -1;
                            }
                        }
                        else
                        {
                            currentDisplay = -1;
                        }
                    }
                }
                #endregion

                #region BEPU Update
                // Servo goals are left alone while Game1.isPaused is set. Each goal is an anchor
                // plus a fixed offset chosen by mode.
                if (!Game1.isPaused)
                {
                    if (Game1.numPlayers == 1)
                    {
                        if (isPlayer1Here && Game1.player[0] != null)
                        {
                            // The board spins at 70 degrees per second: the goal orientation turns
                            // by 70°·dt each frame. At 60 fps that is about 1.17° per frame.
                            Game1.player[0].saBoard.Settings.Servo.Goal = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY(MathHelper.ToRadians(70) * dt)) * Game1.player[0].saBoard.Settings.Servo.Goal;
                            if (isSelectingSnowboard)
                            {
                                // An amount of 1.0 makes SmoothStep return its second argument, so
                                // the goal is set outright to p1Pos plus the offset for the
                                // current panel.
                                Game1.player[0].sl.Settings.Servo.Goal = Vector3.SmoothStep(Game1.player[0].sl.Settings.Servo.Goal, p1Pos + new Vector3(-0.3f, 14 + 0.5f, 24), 1.0f);
                            }
                            else
                            {
                                Game1.player[0].sl.Settings.Servo.Goal = Vector3.SmoothStep(Game1.player[0].sl.Settings.Servo.Goal, p1Pos + new Vector3(5.1f, 10, 16), 1.0f);
                            }
                        }
                    }
                    else
                    {
                        // With two players the offsets differ, and Lerp at 1.0 also returns the
                        // target outright.
                        if (isPlayer1Here && Game1.player[0] != null)
                        {
                            Game1.player[0].saBoard.Settings.Servo.Goal = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY(MathHelper.ToRadians(70) * dt)) * Game1.player[0].saBoard.Settings.Servo.Goal;
                            if (isSelectingSnowboard)
                            {
                                Game1.player[0].sl.Settings.Servo.Goal = Vector3.Lerp(Game1.player[0].sl.Settings.Servo.Goal, p1Pos + new Vector3(-10.5f, 14 + 0.0f, 24 - 1), 1.0f);
                            }
                            else
                            {
                                Game1.player[0].sl.Settings.Servo.Goal = Vector3.Lerp(Game1.player[0].sl.Settings.Servo.Goal, p1Pos + new Vector3(-3.5f, 7, 12), 1.0f);
                            }
                        }
                        // Player two's goal follows its ready mark rather than a panel.
                        if (isPlayer2Here && Game1.player[1] != null)
                        {
                            Game1.player[1].saBoard.Settings.Servo.Goal = Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY(MathHelper.ToRadians(70) * dt)) * Game1.player[1].saBoard.Settings.Servo.Goal;
                            if (!isPlayer2Ready)
                            {
                                Game1.player[1].sl.Settings.Servo.Goal = Vector3.Lerp(Game1.player[1].sl.Settings.Servo.Goal, p2Pos + new Vector3(-9.25f, 14 + 0.0f, 24 - 1), 1.0f);
                            }
                            else
                            {
                                Game1.player[1].sl.Settings.Servo.Goal = Vector3.Lerp(Game1.player[1].sl.Settings.Servo.Goal, p2Pos + new Vector3(-3.4f, 7, 12), 1.0f);
                            }
                        }
                    }
                }
                #endregion

                #region Handle BEPU Stuff
                // The physics and camera update runs only while not exiting. Game1.bepu.Update
                // runs only once player one's actor exists, and each camera gets its own pad
                // state.
                if (!isExiting)
                {
                    if (Game1.player[0] != null)
                    {
                        if (Game1.bepu != null)
                        {
                            Game1.bepu.Update(gameTime);
                            Game1.bepu.Camera[0].Update(dt, Game1.gps[0]);
                        }
                    }
                    if (Game1.player[1] != null)
                    {
                        if (Game1.bepu != null)
                        {
                            Game1.bepu.Camera[1].Update(dt, Game1.gps[1]);
                        }
                    }
                }

                #endregion
                // Player one counts as ready whenever both sub-panels are closed; two-player Draw
                // shows the ready badge from this.
                if (!isSelectingSeed && !isSelectingSnowboard)
                {
                    isPlayer1Ready = true;
                }
                else
                {
                    isPlayer1Ready = false;
                }
                // Stored last, so the next frame's keypad code sees any move made this frame, a
                // jump to accept from X included.
                lastKPSelection = currentKPSelection;
            }
        }
        /// <summary>
        /// Draws the frame in one sprite-batch run, closing and reopening the batch around each 3D
        /// actor draw and around the additive play glow. Each Begin here has a matching End, the
        /// last one at the bottom. Apart from fadePlay, Draw changes no fields.
        /// </summary>
        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Game1.texMenuBG, Game1.vScreen / 2, null, Color.White * bgAlpha, 0.0f, Game1.texMenuBGO, 1.0f, SpriteEffects.None, 0.0f);

            // Color * float scales all four channels, so these colours fade with alpha under the
            // premultiplied AlphaBlend state. colorBGHighlight is not scaled by alpha; it is used
            // only together with borderAlpha.
            Color colorBGShadow = new Color(0.25f, 0.25f, 0.25f, 0.5f) *alpha;
            Color colorBGBorder = new Color(0f, 0f, 0f, 0.3f) *alpha;
            Color colorBGHighlight = new Color(0.85f, 0.85f, 0.85f, 0.1f);
            Color colorBGRandom = new Color(0f, 0f, 0f, 0.5f) * alpha;

            // The border highlight is at most 80% of fadeBorder, and the draws below halve it
            // again.
            float borderAlpha = fadeBorder * 0.8f;

            Color colorBDShadow = new Color(0.3f, 0.3f, 0.85f, 0.6f) * alpha;
            Color colorBDBorder = new Color(0f, 0f, 0f, 0.75f) * alpha;
            Color colorBDHighlight = new Color(0f, 0f, 0f, 0.4f) * alpha;
            Color colorBDRandom = new Color(0f, 0f, 0f, 0.75f) * alpha;

            // Layout in pixels from screen centre. With one player the snowboard panel is centred
            // 187 to the right and both panels are 340 wide.
            float bdSnowboardX = 180+7;
            float bdSnowboardY = 120;
            float bdDistFromCenterScreenY = 350+ 0;
            float bdWidth = 340+0;
            float bdWidth2 = 340;
            // With two players the snowboard panel is widened to 500 and centred 180 to the right,
            // so two avatars fit side by side.
            if (Game1.numPlayers == 2)
            {
                bdSnowboardX = 180;
                bdSnowboardY = 60;
                bdWidth = 340;
                bdWidth2 = 500;
            }

            // Seed panel centre on X: -bdWidth2/2 - bdWidth/2 - bdSnowboardY/2 + bdSnowboardX,
            // which leaves a gap of bdSnowboardY/2 between the panels. One player: -170 - 170 - 60
            // + 187 = -213, with a 60-pixel gap. Two players: -250 - 170 - 30 + 180 = -270, with a
            // 30-pixel gap.
            Vector2 positionSeed = Game1.vScreen / 2 + new Vector2((-bdWidth2 / 2) - (bdWidth / 2) - (bdSnowboardY / 2) + (bdSnowboardX), 30);

            // Spacing factors for the number box above the keypad, which is spriteWidth · gapX =
            // 300.8 wide.
            float gapX = 4.7f;
            float gapY = 4.5f;

            float width = bdWidth;
            float height = bdDistFromCenterScreenY;

            #region Random Seed KP Background BG
            // Keypad columns are 96 apart (64 · 1.5) and rows 64 apart.
            float spriteWidth = 64.0f;
            float kpSpriteSpacingX = spriteWidth * 1.5f;

            // Seed panel frame. While typing it has a solid blue-tinted outline; on the main panel
            // the highlighted panel gets the expanding border and the other a thin grey outline.
            // During either fade-out no frame is drawn unless typing.
            if (isSelectingSeed)
            {
                // The frame is four 2-pixel strips around the width × height box, the top and
                // bottom ones 4 pixels wider to cover the corners, then the filled box.
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, -2) + new Vector2((-width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBDBorder, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);
            }
            else
            {
                if (currentSelection == 0 && fadeDir != -1)
                {

                    // Expanding border: strips scaleBorder pixels thick drawn outside the box, so
                    // the border grows outward as scaleBorder rises from 2 to 14.5.
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, -scaleBorder) + new Vector2((-width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(width + scaleBorder * 2, scaleBorder), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(scaleBorder, height), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(scaleBorder, height), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, 0) + new Vector2((-width / 2), (height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(width + scaleBorder * 2, scaleBorder), SpriteEffects.None, 0.0f);

                    spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBGRandom, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);
                    // Ghost of the header, stretched with the border: at scaleBorder 14.5 its X
                    // scale gains 0.3125 and its Y scale 1.25.
                    spriteBatch.Draw(Game1.texRandomTerrainSeed2, positionSeed + new Vector2(-0, -height / 2 - 28), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Game1.texRandomTerrainSeed2O, new Vector2(scaleHeader[0] + (scaleBorder - scaleBorderMin) / 40, scaleHeader[0] + (scaleBorder - scaleBorderMin) / 10), SpriteEffects.None, 0.0f);
                }
                else
                {
                    if (currentSelection != 0 && fadeDir != -1)
                    {
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2f, -2f) + new Vector2((-width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(2f, height), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2f, 0) + new Vector2((-width / 2), (height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBGBorder, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);
                    }
                }
            }
            // Header texture: texRandomTerrainSeed while typing, texRandomTerrainSeed2 otherwise,
            // both scaled by scaleHeader[0].
            if (currentSelection == 0 && isSelectingSeed)
            {
                spriteBatch.Draw(Game1.texRandomTerrainSeed, positionSeed + new Vector2(-0, -height / 2 - 25), null, Color.White * alpha * 1f, 0.0f, Game1.texRandomTerrainSeedO, new Vector2(1.0f, 1.0f) * scaleHeader[0], SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texRandomTerrainSeed2, positionSeed + new Vector2(-0, -height / 2 - 24), null, Color.White * alpha * 1f, 0.0f, Game1.texRandomTerrainSeed2O, new Vector2(1.0f, 1.0f) * scaleHeader[0], SpriteEffects.None, 0.0f);
            }
            // Number box: a lighter outer rectangle 305.5 × 55 behind a black inner one 300.8 ×
            // 50, their tops 162 and 159.75 above the panel centre.
            if (isExiting)
            {
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-(spriteWidth + 1) * gapX / 2, (spriteWidth + 8) * -gapY / 2), null, new Color(alpha / 2, alpha / 2, alpha / 2, alpha / 2) * alpha, 0.0f, Vector2.Zero, new Vector2((spriteWidth + 1) * gapX, 55), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-(spriteWidth) * gapX / 2, (spriteWidth + 7) * -gapY / 2), null, new Color(0f, 0f, 0f, 1f) * alpha, 0.0f, Vector2.Zero, new Vector2(spriteWidth * gapX, 50), SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-(spriteWidth + 1) * gapX / 2, (spriteWidth + 8) * -gapY / 2), null, new Color(alpha / 2, alpha / 2, alpha / 2, alpha / 2) * alpha, 0.0f, Vector2.Zero, new Vector2((spriteWidth + 1) * gapX, 55), SpriteEffects.None, 0.0f);
                // The Color constructor clamps float inputs to [0, 1], so alpha · 2 is fully
                // opaque once alpha passes 0.5. While exiting, the box fades with alpha instead.
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-(spriteWidth) * gapX / 2, (spriteWidth + 7) * -gapY / 2), null, new Color(0f, 0f, 0f, alpha * 2f) * 1f, 0.0f, Vector2.Zero, new Vector2(spriteWidth * gapX, 50), SpriteEffects.None, 0.0f);
            }
            #endregion
            #region Random Seed KP
            // Labels under the bottom row name backspace or accept while the cursor is on one.
            if (currentKPSelection == 10 && isSelectingSeed)
            {
                spriteBatch.Draw(Game1.texBackspaceText, positionSeed + new Vector2(95f * -1, 75 + 90), null, Color.White * alpha * 0.85f, MathHelper.ToRadians(0), Game1.texBackspaceTextO, 0.75f, SpriteEffects.None, 0.0f);
            }
            if (currentKPSelection == 11 && isSelectingSeed)
            {
                spriteBatch.Draw(Game1.texAcceptText, positionSeed + new Vector2(95f * 1f, 75 + 90), null, Color.White * alpha * 0.85f, MathHelper.ToRadians(0), Game1.texAcceptTextO, 0.75f, SpriteEffects.None, 0.0f);
            }           

            // Keys are dimmed to 30% when the keypad is not in use.
            float a = 1;

            if (isSelectingSeed)
            {
                a = 1;
            }
            else
            {
                a = 0.3f;
            }

            // Grid offsets from the panel centre: columns at -96, 0 and 96; rows at y -68 (1 2 3),
            // -4 (4 5 6), 60 (7 8 9) and 124 (backspace, 0, accept). This matches the neighbour
            // table in Update.
            spriteBatch.Draw(Game1.tex0, positionSeed + new Vector2(kpSpriteSpacingX * 0, spriteWidth * 2 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex0O, scaleKP[0], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex1, positionSeed + new Vector2(kpSpriteSpacingX * -1, spriteWidth * -1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex1O, scaleKP[1], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex2, positionSeed + new Vector2(kpSpriteSpacingX * 0, spriteWidth * -1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex2O, scaleKP[2], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex3, positionSeed + new Vector2(kpSpriteSpacingX * 1, spriteWidth * -1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex3O, scaleKP[3], SpriteEffects.None, 0.0f);

            spriteBatch.Draw(Game1.tex4, positionSeed + new Vector2(kpSpriteSpacingX * -1, spriteWidth * 0 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex4O, scaleKP[4], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex5, positionSeed + new Vector2(kpSpriteSpacingX * 0, spriteWidth * 0 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex5O, scaleKP[5], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex6, positionSeed + new Vector2(kpSpriteSpacingX * 1, spriteWidth * 0 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex6O, scaleKP[6], SpriteEffects.None, 0.0f);

            spriteBatch.Draw(Game1.tex7, positionSeed + new Vector2(kpSpriteSpacingX * -1, spriteWidth * 1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex7O, scaleKP[7], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex8, positionSeed + new Vector2(kpSpriteSpacingX * 0, spriteWidth * 1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex8O, scaleKP[8], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.tex9, positionSeed + new Vector2(kpSpriteSpacingX * 1, spriteWidth * 1 - 4), null, Color.White * alpha * a, 0.0f, Game1.tex9O, scaleKP[9], SpriteEffects.None, 0.0f);

            spriteBatch.Draw(Game1.texBackspace, positionSeed + new Vector2(kpSpriteSpacingX * -1, spriteWidth * 2 - 4), null, Color.White * alpha * a, 0.0f, Game1.texBackspaceO, scaleKP[10], SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.texAccept, positionSeed + new Vector2(kpSpriteSpacingX * 1, spriteWidth * 2 - 4), null, Color.White * alpha * a, 0.0f, Game1.texAcceptO, scaleKP[11], SpriteEffects.None, 0.0f);

            // The number shows only when there are digits and the last join succeeded. It is drawn
            // from about (-143, -166) off the panel centre.
            if (currentDigits.Count > 0 && currentDisplay != -1)
            {
                spriteBatch.DrawString(Game1.sfNumberPadDisplay, currentDisplay.ToString(), positionSeed + new Vector2(0, 0) + new Vector2(-spriteWidth * gapX/2 + 7, spriteWidth * -gapX/2 - 16), Color.White * alpha * 1f);
            }

            #endregion
            #region Snowboard Selection BG
            // The snowboard panel uses the same frame logic, centred bdSnowboardX to the right and
            // bdWidth2 wide. a2 dims the arrows to 35% outside board selection.
            positionSeed = Game1.vScreen / 2 + new Vector2(bdSnowboardX, 30);
            width = bdWidth2;
            height = bdDistFromCenterScreenY;

            float a2 = 1;
            if (isSelectingSnowboard)
            {
                a2 = 1;
            }
            else
            {
                a2 = 0.35f;
            }

            if (isSelectingSnowboard)
            {
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, -2) + new Vector2((-width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (height / 2)), null, colorBDShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBDBorder, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);
            }
            else
            {

                if (currentSelection == 1 && fadeDir != -1)
                {
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, -scaleBorder) + new Vector2((-width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(width + scaleBorder * 2, scaleBorder), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(scaleBorder, height), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(scaleBorder, height), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-scaleBorder, 0) + new Vector2((-width / 2), (height / 2)), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Vector2.Zero, new Vector2(width + scaleBorder * 2, scaleBorder), SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBGRandom, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);

                    spriteBatch.Draw(Game1.texSnowboardText2, positionSeed + new Vector2(-0, -height / 2 - 28), null, colorBGHighlight * borderAlpha * 0.5f, 0.0f, Game1.texSnowboardText2O, new Vector2(scaleHeader[1] + (scaleBorder - scaleBorderMin) / 40, scaleHeader[1] + (scaleBorder - scaleBorderMin) / 10), SpriteEffects.None, 0.0f);
                }
                else
                {
                    if (currentSelection != 1 && fadeDir != -1)
                    {
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2f, -2f) + new Vector2((-width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2, 0) + new Vector2((-width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(2f, height), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(0, 0) + new Vector2((width / 2), (-height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(2, height), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed + new Vector2(-2f, 0) + new Vector2((-width / 2), (height / 2)), null, colorBGShadow, 0.0f, Vector2.Zero, new Vector2(width + 4, 2), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)), null, colorBGBorder, 0.0f, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0.0f);
                    }
                }
            }
            if (currentSelection == 1 && isSelectingSnowboard)
            {
                spriteBatch.Draw(Game1.texSnowboardText, positionSeed + new Vector2(-0, -height / 2 - 24), null, Color.White * alpha * 1f, 0.0f, Game1.texSnowboardTextO, new Vector2(1.0f, 1.0f) * scaleHeader[1], SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texSnowboardText2, positionSeed + new Vector2(-0, -height / 2 - 24), null, Color.White * alpha * 1f, 0.0f, Game1.texSnowboardText2O, new Vector2(1.0f, 1.0f) * scaleHeader[1], SpriteEffects.None, 0.0f);
            }
            #endregion
            #region Avatar One
            // Single-player avatar: the name above the panel, then the 3D actor, then the board
            // arrows on top.
            if (Game1.numPlayers == 1 && Game1.player[0] != null && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
            {
                if (Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                {
                    if (fadeDir != -1)
                    {
                        // The name is scaled to fit the panel: width / textWidth / 1.1, clamped to
                        // [0.5, 1]. A 400-pixel name in the 340-pixel panel gets 0.773; a short
                        // name stays at 1.
                        float textP1Scale = MathHelper.Clamp(width / Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName).X / 1.1f, 0.5f, 1.0f);
                        // Outline: four black copies at ±i pixels for i = 2 and then 1, with
                        // opacity (i − 1) / 1.5. That is 0.67 for the 2-pixel ring and 0 for the
                        // 1-pixel ring. The white name is drawn on top.
                        for (int i = 2; i >= 1; i--)
                        {
                            spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-0 - i, -height / 2.5f - i - 10), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                            spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-0 - i, -height / 2.5f + i - 10), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                            spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(0 + i, -height / 2.5f + i - 10), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                            spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(0 + i, -height / 2.5f - i - 10), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                        }
                        spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(0, -height / 2.5f - 10), new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                    }
                    // The batch is deferred, so ending it draws the queued sprites now. The actor
                    // is then drawn over them with camera 0, and the new batch puts later sprites
                    // on top of it.
                    spriteBatch.End();
                    Game1.player[0].Draw(graphics, gameTime, Game1.bepu.Camera[0].ViewMatrix, Game1.bepu.Camera[0].ProjectionMatrix);
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    // The arrows scale with scaleSnowboard[0] and [1], so a step's pop shows on
                    // the side that was pushed.
                    if (isSelectingSnowboard)
                    {
                        Vector2 snowboardArrowOffset = new Vector2(10, 50);
                        spriteBatch.Draw(Game1.texLeftSelect, positionSeed + snowboardArrowOffset + new Vector2(-width / 2 - 150, 40), null, Color.White * alpha * a2 * 0.85f, 0.0f, Game1.texLeftSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[0], SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texRightSelect, positionSeed + snowboardArrowOffset + new Vector2(-width / 2 + 120, 40), null, Color.White * alpha * a2 * 0.85f, 0.0f, Game1.texRightSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[1], SpriteEffects.None, 0.0f);
                    }

                }
                else
                {
                    // While the avatar loads, the loading sprite pulses with the shared a and b
                    // pulse; at a = 1.6 the solid copy is scaled 1.15.
                    if (isPlayer1Here && !Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                    {
                        spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2a, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, (1.0f + (scalePlayer2a - 1.0f) / 4), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2b * 0.5f, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                    }
                }
            }
            #endregion
            #region Avatar One and Two
            // Two players split the board panel. The right half is darkened, more strongly once
            // player two has joined.
            if (Game1.numPlayers == 2)
            {
                if (!isPlayer2Here)
                {
                    spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)) + new Vector2((width / 2), 0), null, colorBDHighlight, 0.0f, Vector2.Zero, new Vector2(width / 2, height), SpriteEffects.None, 0.0f);
                }

                if (isPlayer2Here)
                {
                    spriteBatch.Draw(Game1.texWhite, positionSeed - new Vector2((width / 2), (height / 2)) + new Vector2((width / 2), 0), null, colorBDRandom, 0.0f, Vector2.Zero, new Vector2(width / 2, height), SpriteEffects.None, 0.0f);
                }


                if (Game1.player[0] != null && Game1.avatars[(int)(Game1.playerIndex[0])] != null)
                {
                    if (Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                    {
                        if (fadeDir != -1)
                        {
                            // Each name gets half the panel, hence / 2.2: in the 500-pixel panel a
                            // 300-pixel name scales to 0.758.
                            float textP1Scale = MathHelper.Clamp(width / Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName).X / 2.2f, 0.5f, 1.0f);
                            for (int i = 2; i >= 1; i--)
                            {
                                spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-width / 4 - i, -height / 2.5f - i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                                spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-width / 4 - i, -height / 2.5f + i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                                spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-width / 4 + i, -height / 2.5f + i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                                spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-width / 4 + i, -height / 2.5f - i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                            }
                            spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[0])].playerName, positionSeed + new Vector2(-width / 4, -height / 2.5f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[0])].playerName) / 2, 1.0f * textP1Scale, SpriteEffects.None, 1);
                        }
                        // The ready badge follows isPlayer1Ready and is hidden during fade-out.
                        if (!isPlayer1Here || isPlayer1Ready)
                        {
                            if (isPlayer1Here && isPlayer1Ready && fadeDir != -1)
                            {
                                spriteBatch.Draw(Game1.texReadyP2Yellow, positionSeed + new Vector2(-width / 4, -height / 2.65f) + new Vector2(0, 40), null, Color.White * alpha * fadePlayer2a, 0.0f, Game1.texReadyP2YellowO, new Vector2(scalePlayer2a, 1.0f + (scalePlayer2a - 1.0f) * 2), SpriteEffects.None, 0.0f);
                                spriteBatch.Draw(Game1.texReadyP2Yellow, positionSeed + new Vector2(-width / 4, -height / 2.65f) + new Vector2(0, 40), null, Color.White * alpha * fadePlayer2b, 0.0f, Game1.texReadyP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                            }
                        }
                        spriteBatch.End();
                        // The view matrix is post-multiplied by a translation of 5 on X, which
                        // shifts the actor sideways in the picture; player two's uses 4.5.
                        Game1.player[0].Draw(graphics, gameTime, Game1.bepu.Camera[0].ViewMatrix * Matrix.CreateTranslation(5, 0, 0), Game1.bepu.Camera[0].ProjectionMatrix);
                        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        if (isPlayer1Here)
                        {
                            if (isSelectingSnowboard)
                            {
                                Vector2 snowboardArrowOffset = new Vector2(-80, 50);
                                spriteBatch.Draw(Game1.texLeftSelect, positionSeed + snowboardArrowOffset + new Vector2(-width / 4 - 150 - 170, 35), null, Color.White * alpha * a2 * 0.85f, 0.0f, Game1.texLeftSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[0], SpriteEffects.None, 0.0f);
                                spriteBatch.Draw(Game1.texRightSelect, positionSeed + snowboardArrowOffset + new Vector2(-width / 4 - 90, 35), null, Color.White * alpha * a2 * 0.85f, 0.0f, Game1.texRightSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[1], SpriteEffects.None, 0.0f);
                            }
                        }
                    }
                    else
                    {
                        if (isPlayer1Here && !Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded)
                        {
                            spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(-width / 4, 0), null, Color.White * alpha * fadePlayer2a, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, (1.0f + (scalePlayer2a - 1.0f) / 4), SpriteEffects.None, 0.0f);
                            spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(-width / 4, 0), null, Color.White * alpha * fadePlayer2b * 0.5f, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                        }
                    }
                }

                // Player two's column mirrors player one's at +width/4. Its arrows show only until
                // it is ready.
                if (isPlayer2Here)
                {
                    if (Game1.player[1] != null && Game1.avatars[(int)(Game1.playerIndex[1])] != null)
                    {
                        if (Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded)
                        {
                            if (fadeDir != -1)
                            {
                                float textP2Scale = MathHelper.Clamp(width / Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName).X / 2.2f, 0.5f, 1.0f);
                                for (int i = 2; i >= 1; i--)
                                {
                                    spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[1])].playerName, positionSeed + new Vector2(width / 4 - i, -height / 2.5f - i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName) / 2, 1.0f * textP2Scale, SpriteEffects.None, 1);
                                    spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[1])].playerName, positionSeed + new Vector2(width / 4 - i, -height / 2.5f + i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName) / 2, 1.0f * textP2Scale, SpriteEffects.None, 1);
                                    spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[1])].playerName, positionSeed + new Vector2(width / 4 + i, -height / 2.5f + i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName) / 2, 1.0f * textP2Scale, SpriteEffects.None, 1);
                                    spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[1])].playerName, positionSeed + new Vector2(width / 4 + i, -height / 2.5f - i), new Color(0.0f, 0.0f, 0.0f, ((float)i - 1) / 1.5f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName) / 2, 1.0f * textP2Scale, SpriteEffects.None, 1);
                                }
                                spriteBatch.DrawString(Game1.sfAndy, Game1.avatars[(int)(Game1.playerIndex[1])].playerName, positionSeed + new Vector2(width / 4, -height / 2.5f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f, Game1.sfAndy.MeasureString(Game1.avatars[(int)(Game1.playerIndex[1])].playerName) / 2, 1.0f * textP2Scale, SpriteEffects.None, 1);
                            }
                            if (!isPlayer2Here || isPlayer2Ready)
                            {
                                if (isPlayer2Here && isPlayer2Ready && fadeDir != -1)
                                {
                                    spriteBatch.Draw(Game1.texReadyP2Yellow, positionSeed + new Vector2(width / 4, -height / 2.65f) + new Vector2(0, 40), null, Color.White * alpha * fadePlayer2a, 0.0f, Game1.texReadyP2YellowO, new Vector2(scalePlayer2a, 1.0f + (scalePlayer2a - 1.0f) * 2), SpriteEffects.None, 0.0f);
                                    spriteBatch.Draw(Game1.texReadyP2Yellow, positionSeed + new Vector2(width / 4, -height / 2.65f) + new Vector2(0, 40), null, Color.White * alpha * fadePlayer2b, 0.0f, Game1.texReadyP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                                }
                            }
                            spriteBatch.End();
                            Game1.player[1].Draw(graphics, gameTime, Game1.bepu.Camera[1].ViewMatrix * Matrix.CreateTranslation(4.5f, 0, 0), Game1.bepu.Camera[1].ProjectionMatrix);
                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                            if (isPlayer2Here)
                            {
                                if (!isPlayer2Ready)
                                {
                                    Vector2 snowboardArrowOffset = new Vector2(50, 50);
                                    spriteBatch.Draw(Game1.texLeftSelect, positionSeed + snowboardArrowOffset + new Vector2(width / 3.75f - 230 - 1, 35), null, Color.White * alpha * 0.85f, 0.0f, Game1.texLeftSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[2], SpriteEffects.None, 0.0f);
                                    spriteBatch.Draw(Game1.texRightSelect, positionSeed + snowboardArrowOffset + new Vector2(width / 3.75f - 5 - 1, 35), null, Color.White * alpha * 0.85f, 0.0f, Game1.texRightSelectO, new Vector2(0.5f, 1.0f) * scaleSnowboard[3], SpriteEffects.None, 0.0f);
                                }
                            }
                        }
                        else
                        {
                            if (!Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded)
                            {
                                spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(width / 4, 0), null, Color.White * alpha * fadePlayer2a, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, (1.0f + (scalePlayer2a - 1.0f) / 4), SpriteEffects.None, 0.0f);
                                spriteBatch.Draw(Game1.texLoadingAvatarP2, positionSeed + new Vector2(width / 4, 0), null, Color.White * alpha * fadePlayer2b * 0.5f, MathHelper.ToRadians(0), Game1.texLoadingAvatarP2O, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                            }
                        }
                    }
                }
                else
                {
                    // Before player two joins, texPlayerP2Yellow and texPressStartP2Yellow are
                    // drawn at -90°, 25 pixels either side of the right quarter, with the same
                    // pulse.
                    if (!isPlayer2Here)
                    {
                        spriteBatch.Draw(Game1.texPlayerP2Yellow, positionSeed + new Vector2(width / 4 - 25, 0) + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2a, MathHelper.ToRadians(-90), Game1.texPlayerP2YellowO, (1.0f + (scalePlayer2a - 1.0f) / 4), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texPressStartP2Yellow, positionSeed + new Vector2(width / 4 + 25, 0) + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2a, MathHelper.ToRadians(-90), Game1.texPressStartP2YellowO, (1.0f + (scalePlayer2a - 1.0f) / 4), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texPlayerP2Yellow, positionSeed + new Vector2(width / 4 - 25, 0) + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2b * 0.5f, MathHelper.ToRadians(-90), Game1.texPlayerP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(Game1.texPressStartP2Yellow, positionSeed + new Vector2(width / 4 + 25, 0) + new Vector2(0, 0), null, Color.White * alpha * fadePlayer2b * 0.5f, MathHelper.ToRadians(-90), Game1.texPressStartP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2), SpriteEffects.None, 0.0f);
                    }
                }
            }
            #endregion

            #region Play Game
            // fadePlay is eased here, in Draw. On the main panel it moves toward 0.95 when a start
            // is allowed (one player, or player two ready) and toward 0 otherwise.
            if (!isSelectingSeed && !isSelectingSnowboard)
            {
                if (Game1.numPlayers == 1)
                {
                    fadePlay = MathHelper.Lerp(fadePlay, 0.95f, 0.05f);
                }
                else
                {
                    if (Game1.numPlayers == 2 && isPlayer2Ready)
                    {
                        fadePlay = MathHelper.Lerp(fadePlay, 0.95f, 0.05f);
                    }
                    else
                    {
                        fadePlay = MathHelper.Lerp(fadePlay, 0.0f, 0.05f);
                    }
                }
            }
            else
            {
                // Inside a sub-panel the prompt fades out at 10% per call, twice the main-panel
                // rate.
                fadePlay = MathHelper.Lerp(fadePlay, 0.0f, 0.1f);
            }
            #endregion

            #region Play Game and Back to Title

            // The play prompt sits 280 right of and 220 above screen centre.
            positionSeed = Game1.vScreen / 2 + new Vector2(280, -220);

            float scrScale2 = 0.75f;
            // Additive pass: the play sprite drawn three times, at the pulse-b scale and the
            // pulse-a scale, builds a glow. At scalePlayer2a 1.6 the pulse-a copy is scaled 0.75 ·
            // (1 + 0.6 · 0.15) = 0.8175.
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            spriteBatch.Draw(Game1.texPlay, positionSeed + new Vector2(0, -5), null, Color.White * alpha * fadePlay * fadePlayer2b, 0.0f, new Vector2(Game1.texPlayO.X * 1, Game1.texPlayO.Y), new Vector2(scrScale2 * (1.0f + (scalePlayer2b - 1.0f) * 1), scrScale2 * (1.0f + (scalePlayer2b - 1.0f) * 1)), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.texPlay, positionSeed + new Vector2(0, -5), null, Color.White * alpha * fadePlay * fadePlayer2a, 0.0f, new Vector2(Game1.texPlayO.X * 1, Game1.texPlayO.Y), new Vector2(scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 1, scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 1), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(Game1.texPlay, positionSeed + new Vector2(0, -5), null, Color.White * alpha * fadePlay * fadePlayer2a, 0.0f, new Vector2(Game1.texPlayO.X * 1, Game1.texPlayO.Y), new Vector2(scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 0.98f, scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 0.98f), SpriteEffects.None, 0.0f);
            spriteBatch.End();
            // Back to alpha blending for a final solid copy at 85% and the rest of the frame.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Game1.texPlay, positionSeed + new Vector2(0, -5), null, Color.White * alpha * fadePlay * fadePlayer2a * 0.85f, 0.0f, new Vector2(Game1.texPlayO.X * 1, Game1.texPlayO.Y), new Vector2(scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 0.98f, scrScale2 * (1.0f + (scalePlayer2a - 1.0f) * 0.15f) * 0.98f), SpriteEffects.None, 0.0f);

            // Game1.bloom.Draw is called with the batch still open, after the play prompt and
            // before the header.
            Game1.bloom.Draw(gameTime);

            // The header is pinned near the top-left of the title-safe rectangle.
            spriteBatch.Draw(Game1.texLevelSelectionHeader, Game1.vScreen / 2 + new Vector2(-Game1.rTitleSafe.Width / 2 + 10, -Game1.rTitleSafe.Height/ 2 - 20), null, Color.White * alpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            #endregion

            #region Border Back
            // Recomputes the seed panel centre so the X randomize prompt sits along its left edge,
            // turned -90°.
            positionSeed = Game1.vScreen / 2 + new Vector2((-bdWidth2 / 2) - (bdWidth / 2) - (bdSnowboardY / 2) + (bdSnowboardX), 30);

            gapX = 4.7f;
            gapY = 4.5f;
            #endregion
            #region random seed player X
            if (isSelectingSeed)
            {
                spriteBatch.Draw(Game1.texRandomize, positionSeed + new Vector2(-gapX / 2 - 197, spriteWidth * gapY / 2 - 100), null, Color.White * alpha, MathHelper.ToRadians(-90), Game1.texRandomizeO, 1.0f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texButtonX, positionSeed + new Vector2(-gapX / 2 - 196, spriteWidth * gapY / 2 - 5), null, Color.White * alpha, MathHelper.ToRadians(-90), Game1.texButtonXO, 0.4f * scaleX, SpriteEffects.None, 0.0f);
            }

            positionSeed = Game1.vScreen / 2 + new Vector2(bdSnowboardX, 30);
            #endregion
            #region random avatar buttons
            // Y prompts for random avatars appear only for avatars without isUserAvatar: player
            // one's while in board selection, player two's until ready.
            if (Game1.numPlayers == 1 && Game1.player[0] != null)
            {
                if (Game1.avatars[(int)(Game1.playerIndex[0])] != null && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && isSelectingSnowboard && !Game1.avatars[(int)(Game1.playerIndex[0])].isUserAvatar)
                {
                    spriteBatch.Draw(Game1.texButtonY, positionSeed + new Vector2(-290, 210), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texButtonYO.Y), 0.5f * scaleX, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texRandomAvatar, positionSeed + new Vector2(-290 + 15, 209), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texRandomAvatarO.Y), 1.0f* scaleX, SpriteEffects.None, 0.0f);
                }
            }
            else if (Game1.numPlayers == 2)
            {
                if (Game1.player[0] != null && Game1.avatars[(int)(Game1.playerIndex[0])] != null && Game1.avatars[(int)(Game1.playerIndex[0])].isAvatarLoaded && isPlayer1Here && isSelectingSnowboard && !Game1.avatars[(int)(Game1.playerIndex[0])].isUserAvatar)
                {
                    spriteBatch.Draw(Game1.texButtonY, positionSeed + new Vector2(-535, 194), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texButtonYO.Y), 0.5f * scaleX, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texRandomAvatar, positionSeed + new Vector2(-535 + 13, 194 - 1), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texRandomAvatarO.Y), 1.0f * scaleX, SpriteEffects.None, 0.0f);
                }
                if (Game1.player[1] != null && Game1.avatars[(int)(Game1.playerIndex[1])] != null && Game1.avatars[(int)(Game1.playerIndex[1])].isAvatarLoaded && isPlayer2Here && !isPlayer2Ready && !Game1.avatars[(int)(Game1.playerIndex[1])].isUserAvatar)
                {
                    spriteBatch.Draw(Game1.texButtonY, positionSeed + new Vector2(-50, 194), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texButtonYO.Y), 0.5f * scaleX2, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texRandomAvatar, positionSeed + new Vector2(-50 + 12, 194 - 1), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texRandomAvatarO.Y), 1.0f * scaleX2, SpriteEffects.None, 0.0f);
                }
            }
            #endregion
            #region button prompts
            // On the main panel the A (select) and B (cancel) prompts sit at the bottom right of
            // the title-safe area.
            if (!isSelectingSeed && !isSelectingSnowboard)
            {
                positionSeed = new Vector2(45, -7);
                spriteBatch.Draw(Game1.texButtonA, new Vector2(Game1.rTitleSafe.Right - 298, Game1.rTitleSafe.Bottom - 20) + positionSeed, null, new Color(1.0f, 1.0f, 1.0f, 0.85f) * alpha, 0.0f, Game1.texButtonAO, 0.4f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texSelect, new Vector2(Game1.rTitleSafe.Right - 240, Game1.rTitleSafe.Bottom - 21) + positionSeed, null, new Color(1.0f, 1.0f, 1.0f, 0.85f) * alpha, 0.0f, Game1.texSelectO, 0.9f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texButtonB, new Vector2(Game1.rTitleSafe.Right - 172, Game1.rTitleSafe.Bottom - 20) + positionSeed, null, new Color(1.0f, 1.0f, 1.0f, 0.85f) * alpha, 0.0f, Game1.texButtonBO, 0.4f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texCancel, new Vector2(Game1.rTitleSafe.Right - 108, Game1.rTitleSafe.Bottom - 20) + positionSeed, null, new Color(1.0f, 1.0f, 1.0f, 0.85f) * alpha, 0.0f, Game1.texCancelO, 0.9f, SpriteEffects.None, 0.0f);
            }
            else
            {
                // While typing a seed, the prompts move under the seed panel and pop with scaleA
                // and scaleB.
                if (isSelectingSeed)
                {
                    if (Game1.numPlayers == 1)
                    {
                        positionSeed = new Vector2(Game1.rTitleSafe.Left + 150, Game1.vScreen.Y / 2 + bdDistFromCenterScreenY / 2 + 60);
                    }
                    else
                    {
                        positionSeed = new Vector2(Game1.rTitleSafe.Left + 90, Game1.vScreen.Y / 2 + bdDistFromCenterScreenY / 2 + 60);
                    }
                    spriteBatch.Draw(Game1.texButtonA, positionSeed + new Vector2(0, 0), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texButtonAO.Y), 0.4f * scaleA, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texSelect, positionSeed + new Vector2(8, 0), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texSelectO.Y), 1.0f, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texButtonB, positionSeed + new Vector2(150, 0), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texButtonBO.Y), 0.4f * scaleB, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Game1.texCancel, positionSeed + new Vector2(170, 0), null, Color.White * alpha, 0.0f, new Vector2(0, Game1.texCancelO.Y), 1.0f, SpriteEffects.None, 0.0f);
                }
            }
            #endregion
            #region trial overlays
            // Trial overlays are drawn last so they cover everything else: lock and buy-now marks
            // over a non-zero board, then whichever full-screen overlay is up.
            if (isSelectingSnowboard && currentSnowboardSelection != 0 && !isSnowboardsVisible && !isErrorVisible && Guide.IsTrialMode)
            {
                spriteBatch.Draw(Game1.texLock, Game1.vScreen * 0.5f + new Vector2(0, 125), null, Color.White * alpha * 0.7f, 0.0f, Game1.texLockO, 0.45f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Game1.texBuyNow, Game1.vScreen * 0.5f + new Vector2(0, 190), null, Color.White * alpha * 0.9f, 0.0f, Game1.texBuyNowO, 0.6f, SpriteEffects.None, 0.0f);
            }
            if (isSnowboardsVisible)
            {
                spriteBatch.Draw(Game1.texSnowboards, Game1.vScreen * 0.5f, null, Color.White * alpha, 0.0f, Game1.texSnowboardsO, 1.0f, SpriteEffects.None, 0.0f);
            }
            if (isSeedsVisible)
            {
                spriteBatch.Draw(Game1.texSeeds, Game1.vScreen * 0.5f, null, Color.White * alpha, 0.0f, Game1.texSeedsO, 1.0f, SpriteEffects.None, 0.0f);
            }
            if (isErrorVisible)
            {
                spriteBatch.Draw(Game1.texWoops, Game1.vScreen * 0.5f, null, Color.White * alpha, 0.0f, Game1.texWoopsO, 1.0f, SpriteEffects.None, 0.0f);
            }
            #endregion
            // Closes the batch opened after the additive pass.
            spriteBatch.End();
        }
    }
}
