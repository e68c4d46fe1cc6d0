/*
 * Runs the in-game pause menu for one gamepad. The constructor claims the pause for a pad index
 * and seeds that pad's input history. Update is called each frame: it reads edge-triggered presses
 * to pick an action or move the highlighted option, animates option scales, fades and the backdrop
 * size, and eases the shared bloom settings toward a pause preset. Draw renders the backdrop,
 * option images, button hints and the controls panel from that animated state. The class reads and
 * writes static state on Game1 (pad states, pause, restart and menu flags, bloom, sounds), and a
 * pause ends by clearing Game1.isPaused and Game1.ps. A screen opened for pad index 1 shows a
 * shorter two-item menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace AvatarPoser.Menu_Classes
{
    /// <summary>
    /// One instance is held in Game1.ps while paused, and setting Game1.ps to null ends it.
    /// </summary>
    public class PauseScreen
    {
        #region Variables

        public bool isDone;
        /// <summary>
        /// Gates navigation in Update and every menu element drawn in Draw; it starts true and is
        /// never cleared here.
        /// </summary>
        public bool menuEnabled = true;
        public float lifetime;
        /// <summary>
        /// Overall opacity multiplier for everything Draw renders; it starts at 0 and Update eases
        /// it toward 1.
        /// </summary>
        public float alpha;
        public float fadeDir;
        public float mAlpha;
        /// <summary>
        /// Seconds left before mAlpha starts easing toward 1; it only counts down while menuFading
        /// is true.
        /// </summary>
        public float mDelay;
        public bool menuFading;

        /// <summary>
        /// SmoothStep amount for easing bloom toward the pause preset. At 0.05 a call closes about
        /// 0.7% of the remaining gap, and at the 0.3 the constructor may set, about 21.6%.
        /// </summary>
        private float bLerp = 0.05f;

        /// <summary>
        /// Highlighted option: 0 to 3 for the full menu, 0 to 1 for pad index 1; Update maps the
        /// value to an action.
        /// </summary>
        public int currentOptionSelection;

        /// <summary>
        /// Per-option draw scale, indexed like currentOptionSelection; every slot starts at 1.2, so
        /// items shrink into place on the first frames.
        /// </summary>
        public List<float> scaleOption;

        /// <summary>
        /// Pulse direction per option: 1 while growing toward 0.95, -1 while shrinking toward 0.9.
        /// </summary>
        public List<float> scaleOptionDir;

        /// <summary>
        /// Per-option opacity, eased to 0.95 for the selected item and 0.5 for the others.
        /// </summary>
        public List<float> scaleOptionAlpha;


        /// <summary>
        /// Resting backdrop size that the animated size returns to outside the controls view.
        /// </summary>
        private float containerScaleXO = 350;
        private float containerScaleYO = 350;

        /// <summary>
        /// Current animated backdrop width and height read by Draw.
        /// </summary>
        private float containerScaleX = 350;
        private float containerScaleY = 350;

        /// <summary>
        /// Pad index used for the Game1.gps and Game1.lastGPS lookups and for choosing between the
        /// full and short menu.
        /// </summary>
        private int playerNumber;

        /// <summary>
        /// Backdrop size the box grows toward while the controls panel is shown.
        /// </summary>
        private float containerScaleControlsX = 875;
        private float containerScaleControlsY = 520;

        private bool isShowingControls;

        /// <summary>
        /// Cross-fade pair: controlsFade scales the controls panel and mainFade scales the title
        /// and options. Each moves toward 0 or 1.1 depending on isShowingControls.
        /// </summary>
        private float controlsFade;
        private float mainFade = 1;

        #endregion

        /// <summary>
        /// PlayerNumber indexes Game1's per-pad arrays, so it must be a valid pad index.
        /// </summary>
        public PauseScreen(int PlayerNumber)
        {

            playerNumber = PlayerNumber;

            // Records in shared game state which pad opened the pause.
            Game1.pausedPlayer = playerNumber;

            // Making the previous state equal to the current one makes the button held to open the
            // pause read as held, not newly pressed. Without this, the first Update could fire an
            // option with the same press.
            Game1.lastGPS[playerNumber] = Game1.gps[playerNumber];

            // In a two-player game these values change only when both player slots are filled.
            // Otherwise mAlpha stays 0 and bLerp keeps 0.05, so bloom eases in more slowly.
            if (Game1.numPlayers == 2)
            {

                if(Game1.player[0] != null && Game1.player[1] != null)
                {
                    mAlpha = 1;
                    mDelay = 0f;
                    bLerp = 0.3f;
                    menuEnabled = true;
                    menuFading = false;
                }
            }
            else
            {
                mAlpha = 1;
                mDelay = 0f;
                bLerp = 0.3f;

                menuEnabled = true;

                menuFading = false;
            }


            
            // Five slots are filled per list, while Update and Draw read only indexes 0 to 3.
            scaleOption = new List<float>();

            for(int i = 0; i < 5; i++)
            {

                scaleOption.Add(1.2f);

            }

            scaleOptionAlpha = new List<float>();

            for (int i = 0; i < 5; i++)
            {

                scaleOptionAlpha.Add(0.5f);

            }

            scaleOptionDir = new List<float>();

            for (int i = 0; i < 5; i++)
            {

                scaleOptionDir.Add(-1);

            }

            // Pad index 1 has a two-item menu, so its resting backdrop is shorter: 240 instead of
            // 350.
            if (playerNumber == 1)
            {

                containerScaleY = 240;
                containerScaleYO = 240;

            }

            // The open sound plays at the master volume, pitched down by 0.75.
            Game1.sndMenuKeySlide.Play(1 * Game1.soundVolume, -0.75f, 0f);

        }

        /// <summary>
        /// Must run once per frame while paused. Every easing step uses a fixed amount per call
        /// rather than the elapsed time, so animation speed follows the frame rate; only mDelay
        /// uses delta.
        /// </summary>
        public void Update(GameTime gameTime)
        {

            //update pausescreen alpha

            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // SmoothStep with amount 0.2 closes 0.2²·(3−0.4) = 0.104 of the gap per call. From 0,
            // alpha reaches 0.104, then about 0.197, and so on toward 1.
            alpha = MathHelper.SmoothStep(alpha, 1, 0.2f);

            // Runs only while menuFading is true, and the constructor sets it false.
            if (menuFading == true)
            {

                //we are fading the menu in

                //do delay

                if (mDelay >= 0)
                {

                    // Counts the delay down in seconds; once mDelay drops below 0, the else branch
                    // enables the menu and eases mAlpha.
                    mDelay -= delta;

                }
                else
                {

                    if (menuEnabled == false)
                    {

                        menuEnabled = true;

                    }

                    //smoothstep to 1

                    mAlpha = MathHelper.SmoothStep(mAlpha, 1, 0.2f);

                }

            }

            // Each bloom parameter eases by bLerp per call from its live value toward preset 14,
            // so that index must exist in PresetSettings. Resuming does not ease back: it replaces
            // Game1.bloom.Settings outright.
            Game1.bloom.Settings.BaseIntensity = MathHelper.SmoothStep(Game1.bloom.Settings.BaseIntensity, BloomSettings.PresetSettings[14].BaseIntensity, bLerp);
            Game1.bloom.Settings.BaseSaturation = MathHelper.SmoothStep(Game1.bloom.Settings.BaseSaturation, BloomSettings.PresetSettings[14].BaseSaturation, bLerp);

            Game1.bloom.Settings.BloomIntensity = MathHelper.SmoothStep(Game1.bloom.Settings.BloomIntensity, BloomSettings.PresetSettings[14].BloomIntensity, bLerp);
            Game1.bloom.Settings.BloomSaturation = MathHelper.SmoothStep(Game1.bloom.Settings.BloomSaturation, BloomSettings.PresetSettings[14].BloomSaturation, bLerp);
            Game1.bloom.Settings.BloomThreshold = MathHelper.SmoothStep(Game1.bloom.Settings.BloomThreshold, BloomSettings.PresetSettings[14].BloomThreshold, bLerp);

            Game1.bloom.Settings.BlurAmount = MathHelper.SmoothStep(Game1.bloom.Settings.BlurAmount, BloomSettings.PresetSettings[14].BlurAmount, bLerp);


            #region IF 1 PLAYER

            // Single-player input. Each test needs the button down now and up in lastGPS, so a
            // held button fires once. A or Start activates the highlighted option, and B or Back
            // resumes from any option.
            if (Game1.numPlayers == 1)
            {

                //first check button commands

                if (!isShowingControls)
                {

                    if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                    (Game1.gps[playerNumber].IsButtonDown(Buttons.Start) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Start)))
                    {

                        // These are separate ifs, but at most one matches because
                        // currentOptionSelection holds one value.
                        if (currentOptionSelection == 0)
                        {

                            //resume

                            Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                            Game1.isPaused = false;

                            // Restores bloom at once to the preset at dSky minus 1; with dSky 3
                            // that is PresetSettings[2].
                            Game1.bloomSettingsIndex = Game1.dSky - 1;
                            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                            //remove our pause screen so that we dont get another pause screen next update
                            Game1.ps = null;

                        }

                        if (currentOptionSelection == 1)
                        {

                            //restart level

                            Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                            // Restart only raises Game1.doRestart and leaves the pause the same
                            // way resume does.
                            Game1.doRestart = true;
                            Game1.isPaused = false;

                            Game1.bloomSettingsIndex = Game1.dSky - 1;
                            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                            //remove our pause screen so that we dont get another pause screen next update
                            Game1.ps = null;

                        }

                        // View controls keeps the pause open and switches both Update and Draw
                        // into the controls view.
                        if (currentOptionSelection == 2)
                        {

                            //select view controls

                            isShowingControls = true;

                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);

                        }

                        if (currentOptionSelection == 3)
                        {

                            //go back to main menu

                            Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                            // Exit to menu raises doMainMenu but, unlike resume and restart,
                            // leaves bloom as it was eased toward preset 14.
                            Game1.doMainMenu = true;
                            Game1.isPaused = false;

                            //remove our pause screen so that we dont get another pause screen next update
                            Game1.ps = null;


                        }


                    }
                    else if ((Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                    {

                        //resume game

                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                        // Back resumes with the back sound's volume and pitch instead of the
                        // select ones.
                        Game1.isPaused = false;

                        Game1.bloomSettingsIndex = Game1.dSky - 1;
                        Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
                        
                        //remove our pause screen so that we dont get another pause screen next update
                        Game1.ps = null;

                        
                    }

                }
                else
                {

                    //escape controls

                    if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                    (Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                    (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                    {

                        //exit control screen

                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                        // Inside the controls view, A, B or Back all return to the option list,
                        // and Start does nothing.
                        isShowingControls = false;


                    }




                }

            }

            #endregion

            // Two-player input is split by pad: index 0 gets the same four actions as single
            // player, and index 1 only resume and view controls. For any other numPlayers value no
            // button action is handled, though navigation below still runs.
            if (Game1.numPlayers == 2)
            {

                #region player 1 controls

                if (playerNumber == 0)
                {


                    //first check button commands

                    if (!isShowingControls)
                    {

                        // Same edge test and action mapping as the single-player block, applied to
                        // pad 0.
                        if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.Start) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Start)))
                        {

                            if (currentOptionSelection == 0)
                            {

                                //resume

                                Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                                Game1.isPaused = false;

                                Game1.bloomSettingsIndex = Game1.dSky - 1;
                                Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                                //remove our pause screen so that we dont get another pause screen next update
                                Game1.ps = null;

                            }

                            if (currentOptionSelection == 1)
                            {

                                //restart level

                                Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                                // As in single player, restart raises the flag, clears the pause
                                // and restores the sky's bloom preset.
                                Game1.doRestart = true;
                                Game1.isPaused = false;

                                Game1.bloomSettingsIndex = Game1.dSky - 1;
                                Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                                //remove our pause screen so that we dont get another pause screen next update
                                Game1.ps = null;

                            }

                            if (currentOptionSelection == 2)
                            {

                                //select view controls

                                isShowingControls = true;

                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);

                            }

                            if (currentOptionSelection == 3)
                            {

                                //go back to main menu

                                Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                                Game1.doMainMenu = true;
                                Game1.isPaused = false;

                                //remove our pause screen so that we dont get another pause screen next update
                                Game1.ps = null;


                            }


                        }
                        else if ((Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                            (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                        {

                            //resume game

                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                            Game1.isPaused = false;

                            Game1.bloomSettingsIndex = Game1.dSky - 1;
                            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                            //remove our pause screen so that we dont get another pause screen next update
                            Game1.ps = null;


                        }

                    }
                    else
                    {

                        //escape controls

                        if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                        {

                            //exit control screen

                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);

                            isShowingControls = false;


                        }




                    }

                }

                #endregion

                #region player 2 controls

                else if (playerNumber == 1)
                {


                    //first check button commands

                    if (!isShowingControls)
                    {

                        // Pad index 1's list has two entries, so selection 1 here means view
                        // controls, not restart.
                        if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.Start) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Start)))
                        {

                            if (currentOptionSelection == 0)
                            {

                                //resume

                                Game1.sndMenuBack.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);
                                // Clears the same global flags as pad 0's resume, so either pad
                                // can end the pause.
                                Game1.isPaused = false;

                                Game1.bloomSettingsIndex = Game1.dSky - 1;
                                Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                                //remove our pause screen so that we dont get another pause screen next update
                                Game1.ps = null;

                            }

                            if (currentOptionSelection == 1)
                            {

                                //select view controls

                                isShowingControls = true;

                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0);

                            }


                        }
                        else if ((Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                            (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                        {

                            //resume game

                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);
                            // B or Back from pad index 1 resumes exactly like its option 0.
                            Game1.isPaused = false;

                            Game1.bloomSettingsIndex = Game1.dSky - 1;
                            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

                            //remove our pause screen so that we dont get another pause screen next update
                            Game1.ps = null;


                        }

                    }
                    else
                    {

                        //escape controls

                        if ((Game1.gps[playerNumber].IsButtonDown(Buttons.A) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.A)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.B) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.B)) ||
                        (Game1.gps[playerNumber].IsButtonDown(Buttons.Back) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.Back)))
                        {

                            //exit control screen

                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0);

                            // Leaves the controls view; the cross-fade in the lower part of Update
                            // then brings the option list back.
                            isShowingControls = false;


                        }




                    }

                }

                #endregion

            }

            // Navigation runs only when the menu is enabled and the option list is showing, not in
            // the controls view.
            if (menuEnabled && !isShowingControls)
            {

                // Step for this call: 1 moves down the list, -1 up, 0 no change.
                int menuDirection = 0;

                // The stick counts only when it leaves the ±0.5 band on this call, so holding it
                // steps once. Example: Y going from 0.3 to -0.8 moves one step, and -0.8 to -0.9
                // does nothing.
                if ((Game1.gps[playerNumber].ThumbSticks.Left.Y < -0.5f || Game1.gps[playerNumber].ThumbSticks.Left.Y > 0.5f) &&
                    !(Game1.lastGPS[playerNumber].ThumbSticks.Left.Y < -0.5f || Game1.lastGPS[playerNumber].ThumbSticks.Left.Y > 0.5f))
                {

                    // A negative Y is mapped to moving down the list and a positive Y to moving
                    // up.
                    if (Game1.gps[playerNumber].ThumbSticks.Left.Y < 0)
                    {

                        menuDirection = 1;

                    }

                    if (Game1.gps[playerNumber].ThumbSticks.Left.Y > 0)
                    {

                        menuDirection = -1;

                    }

                }


                // The D-pad is checked after the stick, so if both fire in one call the D-pad
                // direction wins.
                if (Game1.gps[playerNumber].IsButtonDown(Buttons.DPadUp) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.DPadUp))
                {
                    menuDirection = -1;
                }

                if (Game1.gps[playerNumber].IsButtonDown(Buttons.DPadDown) && Game1.lastGPS[playerNumber].IsButtonUp(Buttons.DPadDown))
                {
                    menuDirection = 1;
                }


                // Any pad other than index 1 wraps over options 0 to 3. Example: down at 3 gives
                // 4, which wraps to 0; up at 0 gives -1, which wraps to 3.
                if (menuDirection != 0 && playerNumber != 1)
                {

                    if (menuDirection == 1)
                    {

                        //we are selecting a new menu option DOWN

                        currentOptionSelection += 1;
                        if (currentOptionSelection > 3)
                        {

                            currentOptionSelection = 0;

                        }

                        Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);

                    }

                    if (menuDirection == -1)
                    {

                        //we are selecting a new menu option UP

                        currentOptionSelection -= 1;
                        if (currentOptionSelection < 0)
                        {
                            currentOptionSelection = 3;
                        }

                        Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);

                    }


                }
                else if (menuDirection != 0 && playerNumber == 1)
                {

                    //limited options for 2nd player

                    if (menuDirection == 1)
                    {

                        //we are selecting a new menu option DOWN

                        currentOptionSelection += 1;
                        // Pad index 1 wraps over two options: down from 1 gives 2, which becomes
                        // 0, and up from 0 becomes 1.
                        if (currentOptionSelection > 1)
                        {

                            currentOptionSelection = 0;

                        }

                        Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);

                    }

                    if (menuDirection == -1)
                    {

                        //we are selecting a new menu option UP

                        currentOptionSelection -= 1;
                        if (currentOptionSelection < 0)
                        {
                            currentOptionSelection = 1;
                        }

                        Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0);

                    }


                }



            }

            // Animates scale and opacity for indexes 0 to 3, whichever menu is shown.
            for (int i = 0; i < 4; i++)
            {

                if (currentOptionSelection == i)
                {

                    //pulse the selected option
                    if (scaleOptionDir[i] == 1)
                    {

                        // The selected option pulses by closing 5% of the gap per call toward 0.95
                        // when growing, or toward 0.9 when shrinking.
                        scaleOption[i] = MathHelper.Lerp(scaleOption[i], 0.95f, 0.05f);

                    }
                    else if (scaleOptionDir[i] == -1)
                    {

                        scaleOption[i] = MathHelper.Lerp(scaleOption[i], 0.9f, 0.05f);

                    }

                    // The flip points 0.94 and 0.91 sit inside the targets because each lerp only
                    // closes part of the gap. With the targets themselves as limits, the pulse
                    // would take far longer to turn.
                    if (scaleOptionDir[i] == 1 && scaleOption[i] > 0.94f)
                    {

                        scaleOptionDir[i] = -1;

                    }
                    else if (scaleOptionDir[i] == -1 && scaleOption[i] < 0.91f)
                    {

                        scaleOptionDir[i] = 1;

                    }

                }
                else
                {

                    // Unselected options ease toward 0.75 with SmoothStep amount 0.25, about 15.6%
                    // of the gap per call. From the initial 1.2 that gives about 1.13 after one
                    // call.
                    scaleOption[i] = MathHelper.SmoothStep(scaleOption[i], 0.75f, 0.25f);

                }

                if (currentOptionSelection == i)
                {

                    // The selected item fades toward 0.95 and the others toward 0.5 at the same
                    // 15.6% per call.
                    scaleOptionAlpha[i] = MathHelper.SmoothStep(scaleOptionAlpha[i], 0.95f, 0.25f);

                }
                else
                {

                    scaleOptionAlpha[i] = MathHelper.SmoothStep(scaleOptionAlpha[i], 0.5f, 0.25f);

                }

            }

            containerScaleX = MathHelper.Lerp(containerScaleX, containerScaleXO, 0.2f);

            // The box is pulled twice per call: lerped 20% toward these values here, then eased by
            // half toward its resting or controls size below, so it settles where the pulls
            // balance. Outside the controls view, pad 0's height settles near 341.7 and pad index
            // 1's near 233.3.
            if (playerNumber == 0)
            {
                containerScaleY = MathHelper.Lerp(containerScaleY, 300, 0.2f);
            }
            else
            {

                containerScaleY = MathHelper.Lerp(containerScaleY, 200, 0.2f);
            }


            // SmoothStep amount 0.5 closes half the gap per call, so the cross-fade and resize
            // settle within a few frames. The fades target 1.1, so values above 1 occur. In the
            // controls view, width settles near 787.5 because of the 20% pull toward 350 above.
            if (isShowingControls)
            {

                mainFade = MathHelper.SmoothStep(mainFade, 0, 0.5f);
                controlsFade = MathHelper.SmoothStep(controlsFade, 1.1f, 0.5f);

                containerScaleX = MathHelper.SmoothStep(containerScaleX, containerScaleControlsX, 0.5f);
                containerScaleY = MathHelper.SmoothStep(containerScaleY, containerScaleControlsY, 0.5f);

            }
            else
            {

                mainFade = MathHelper.SmoothStep(mainFade, 1.1f, 0.5f);
                controlsFade = MathHelper.SmoothStep(controlsFade, 0, 0.5f);

                containerScaleX = MathHelper.SmoothStep(containerScaleX, containerScaleXO, 0.5f);
                containerScaleY = MathHelper.SmoothStep(containerScaleY, containerScaleYO, 0.5f);

            }

        }

        /// <summary>
        /// Begin and End wrap every draw here, so they stay paired even when menuEnabled is false.
        /// </summary>
        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Screen centre, which the backdrop, title, options and controls image are positioned
            // from.
            Vector2 centerPoint = Game1.vScreen / 2 + new Vector2(0, 0);

            #region MENU VISUALS

            if (menuEnabled)
            {

                // Outer rectangle: the white texture is scaled 4 larger than the box and offset 2
                // up and left, so a border shows around the inner box. Colour times alpha times
                // 0.75 gives the border alpha 0.375 and the inner box 0.3 at full alpha.
                spriteBatch.Draw(Game1.texWhite, centerPoint - new Vector2(2, 2) -
                    new Vector2(containerScaleX / 2, containerScaleY / 2),
                    null,
                    new Color(0.1f, 0.1f, 0.1f, 0.5f) * alpha * 0.75f, 0f,
                    Vector2.Zero, new Vector2(containerScaleX + 4, containerScaleY + 4),
                    SpriteEffects.None, 0f);

                spriteBatch.Draw(Game1.texWhite, centerPoint - new Vector2(containerScaleX / 2, containerScaleY / 2),
                    null,
                    new Color(0f, 0f, 0f, 0.4f) * alpha * 0.75f, 0f,
                    Vector2.Zero, new Vector2(containerScaleX, containerScaleY),
                    SpriteEffects.None, 0f);

            }

            #endregion

            // The batch uses Deferred sorting, which normally queues sprites until End, so the
            // bloom pass runs before the backdrop queued above it reaches the screen.
            Game1.bloom.Draw(gameTime);

            // The title sits 50 below the box's top edge; with a 350-tall box that is 125 above
            // the centre.
            if (menuEnabled)
            {

                //draw pause

                spriteBatch.Draw(Game1.texPaused, centerPoint + new Vector2(0, -containerScaleY / 2 + 50), null,
                Color.White * alpha * mainFade, 0f, Game1.texPausedO, 1f, SpriteEffects.None, 0);

            }

            // Options are spaced 55 apart. With the -100 offset the full menu sits at -45, 10, 65
            // and 120 from the centre; with pad index 1's -40 offset its two items sit at 15 and
            // 70.
            float textDist = 55;

            float verticalTextMod = -100;

            if (playerNumber == 1)
            {
                verticalTextMod = -40;
            }

            if (menuEnabled)
            {

                //draw text options

                if (mainFade > 0.05f)
                {

                    // Option images are drawn only while mainFade is above 0.05. Each colour
                    // multiplies overall alpha, that option's alpha and mainFade, and its scale
                    // comes from the pulse.
                    spriteBatch.Draw(Game1.texResumeGamePause, centerPoint + new Vector2(0, textDist + verticalTextMod), null,
                    Color.White * alpha * scaleOptionAlpha[0] * mainFade, 0f, Game1.texResumeGamePauseO, scaleOption[0], SpriteEffects.None, 0);

                    if (playerNumber == 0)
                    {

                        spriteBatch.Draw(Game1.texRestartLevel, centerPoint + new Vector2(0, textDist * 2 + verticalTextMod), null,
                        Color.White * alpha * scaleOptionAlpha[1] * mainFade, 0f, Game1.texRestartLevelO, scaleOption[1], SpriteEffects.None, 0);

                        spriteBatch.Draw(Game1.texViewControlsPause, centerPoint + new Vector2(0, textDist * 3 + verticalTextMod), null,
                        Color.White * alpha * scaleOptionAlpha[2] * mainFade, 0f, Game1.texViewControlsPauseO, scaleOption[2], SpriteEffects.None, 0);

                        spriteBatch.Draw(Game1.texExitPause, centerPoint + new Vector2(0, textDist * 4 + verticalTextMod), null,
                        Color.White * alpha * scaleOptionAlpha[3] * mainFade, 0f, Game1.texExitPauseO, scaleOption[3], SpriteEffects.None, 0);

                    }
                    else if (playerNumber == 1)
                    {

                        // Pad index 1 draws View Controls in slot 1 with that slot's scale and
                        // alpha, matching its selection value 1.
                        spriteBatch.Draw(Game1.texViewControlsPause, centerPoint + new Vector2(0, textDist * 2 + verticalTextMod), null,
                        Color.White * alpha * scaleOptionAlpha[1] * mainFade, 0f, Game1.texViewControlsPauseO, scaleOption[1], SpriteEffects.None, 0);

                    }

                    //draw A select

                    if (!isShowingControls)
                    {

                        // Hints are placed from the bottom-right of the title-safe rectangle at
                        // fixed offsets. A Select is hidden in the controls view, while B Back
                        // below stays visible because B also exits that view.
                        spriteBatch.Draw(Game1.texButtonA, new Vector2(Game1.rTitleSafe.Right - 283, Game1.rTitleSafe.Bottom - 25), null,
                        Color.White * alpha * mainFade, 0f, Game1.texButtonAO, 0.4f, SpriteEffects.None, 0);

                        spriteBatch.Draw(Game1.texSelect, new Vector2(Game1.rTitleSafe.Right - 215, Game1.rTitleSafe.Bottom - 25), null,
                        Color.White * alpha * mainFade, 0f, Game1.texSelectO, 1, SpriteEffects.None, 0);

                    }

                }

                //draw B Back

                spriteBatch.Draw(Game1.texButtonB, new Vector2(Game1.rTitleSafe.Right - 120, Game1.rTitleSafe.Bottom - 25), null,
                Color.White * alpha, 0f, Game1.texButtonBO, 0.4f, SpriteEffects.None, 0);

                spriteBatch.Draw(Game1.texBack, new Vector2(Game1.rTitleSafe.Right - 60, Game1.rTitleSafe.Bottom - 25), null,
                Color.White * alpha, 0f, Game1.texBackO, 1, SpriteEffects.None, 0);


            }

            // The controls panel draws while controlsFade is above 0.05, so it fades out over a
            // few frames after leaving the view. Its header follows the animated box top, 45 below
            // it.
            if (controlsFade > 0.05f)
            {

                spriteBatch.Draw(Game1.texControlsHeader, Game1.vScreen / 2 + new Vector2(0, -containerScaleY / 2 + 45), null,
                Color.White * alpha * controlsFade, 0f, Game1.texControlsHeaderO, 0.85f, SpriteEffects.None, 0);

                spriteBatch.Draw(Game1.texControls1, centerPoint + new Vector2(0, 35), null,
                Color.White * alpha * controlsFade, 0f, Game1.texControls1O, 0.75f, SpriteEffects.None, 0);

            }


            // Submits every queued sprite in the order they were drawn.
            spriteBatch.End();
        }

    }
}
