/*
 * Runs the main menu. Each update animates the menu's fade and selection pulse and reads
 * edge-triggered presses from the first gamepad to move among four options or change screens. In
 * the background it keeps a demo ragdoll in player slot 2: the ragdoll spawns with a random board
 * and impulse, wiggles its joints back and forth, and is torn down and respawned after seven
 * seconds. A screen change assigns a new screen object to a Game1 field and then nulls
 * Game1.menuScreen through Dispose. Trial mode replaces the two-player option with an info box and
 * adds a marketplace shortcut.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using AvatarPoser.BEPUSystems;

namespace AvatarPoser.Menu_Classes
{
    public class MainMenuScreen
    {
        /// <summary>
        /// Fade state for the menu sprites. fadeDir 1 moves alpha up, -1 moves it down and 0 holds
        /// it. lifetime counts seconds spent waiting at zero alpha before fading in again.
        /// </summary>
        private float lifetime = 0f;
        private float alpha = 0f;
        private float fadeDir = 1f;
        /// <summary>
        /// Background opacity. It is handed to the next screen's constructor so that screen can
        /// carry the fade on.
        /// </summary>
        private float bgAlpha = 0f;
        /// <summary>
        /// Pulse applied to the highlighted option. scaleDir chooses whether scale is shrinking
        /// (-1) or growing (1).
        /// </summary>
        private float scale = 1f;
        private float scaleDir = -1f;

        /// <summary>
        /// lastSelection is copied at the end of every update, so a mismatch with currentSelection
        /// means the selection moved this frame.
        /// </summary>
        private int currentSelection = 0;
        private int lastSelection = 0;
        /// <summary>
        /// Cursor that presses move in whole steps. currentSelection is its truncated value, so the
        /// constructor's n + 0.5 keeps it in the middle of option n's band.
        /// </summary>
        private float currentSelectionFloat = 0.5f;

        /// <summary>
        /// Overlay boxes. Only the trial-mode branch sets them, and while either is up the dpad and
        /// normal menu presses are ignored.
        /// </summary>
        private bool isSplitScreenVisible = false;
        private bool isErrorVisible = false;

        public MainMenuScreen(int StartingSelection, float BGAlpha)
        {
            // Switches bloom to preset 12 whenever the menu is created.
            Game1.bloomSettingsIndex = 12;
            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
            currentSelection = StartingSelection;
            lastSelection = StartingSelection;
            currentSelectionFloat = currentSelection + 0.5f;
            bgAlpha = BGAlpha;
            // The physics system is shared through Game1 and is only built if no earlier screen
            // made it. tr is set to the same 1/240 that the ragdoll teardown restores.
            if (Game1.bepu == null)
            {
                Game1.bepu = new BEPUSystem(Game1.myContent);
                Game1.bepu.tr = 1f / 240f;
            }
        }     
        
        public void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The whole update, including physics and input, is frozen while the system guide is
            // showing.
            if (Guide.IsVisible == false)
            {
                // The spawn branch runs only once the menu avatar has finished loading. Until
                // then, slot 2 stays empty and this check repeats every frame.
                if (Game1.player[2] == null && Game1.menuAvatar != null)
                {
                    //spawn new actor
                    if (Game1.menuAvatar.isAvatarLoaded == true)
                    {
                        Game1.hasStartingSpot = true;
                        Game1.isSelectingStartingSpot = false;

                        // The ragdoll is placed at height 985 with a random yaw from 0 to 360
                        // degrees, and it is driven by the fourth controller index.
                        Game1.player[2] = new Actor(new Vector3(0, 985, 0), new Vector3(0, MathHelper.ToRadians((float)Game1.r.NextDouble() * 360), 0), 2, PlayerIndex.Four);
                        Game1.player[2].CreateActor();
                        // Camera 2 is placed above the spawn point. Its aspect ratio comes from
                        // the default viewport's width and the current viewport's height.
                        Game1.bepu.Camera[2] = new Camera(2, new Vector3(0, 1000, 10), 100, 0, MathHelper.ToRadians(0), Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), (float)Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, 100000.0f));
                        //spawn board
                        Game1.randomBoard = Game1.r.Next(0, Game1.texSnowboard.Count);
                        // The same random board index is stored as slot 2's snowboard choice.
                        Game1.playerSnowboard[2] = Game1.randomBoard;

                        //disable collisions
                        Game1.player[2].sa.IsActive = false;
                        Game1.player[2].sl.IsActive = false;

                        //new position offset and impulse
                        Vector3 positionOffset = new Vector3((float)Game1.r.NextDouble() * 8 - 4, (float)Game1.r.NextDouble() * 8 - 4, (float)Game1.r.NextDouble() * 8 - 4);
                        // Ranges: positionOffset is in [-4,4) on each axis. The impulse has X in
                        // [-3,3), Y in [3.75,4.75) and Z in [-2,-1), so it is always upward and
                        // toward negative Z.
                        Vector3 impulse = new Vector3((float)Game1.r.NextDouble() * 6 - 3, (float)Game1.r.NextDouble() * 1 + 3.75f, -((float)Game1.r.NextDouble() * 1 + 1));
                        // Shifts the spawn against the sideways push. For example, impulse.X = 2
                        // gives an offset of -16 on X, so the ragdoll starts on the opposite side
                        // and is pushed back across.
                        Vector3 offset = new Vector3(-impulse.X * 8, 0, 0);
                        //reset all bone's position and orientation
                        foreach (Bone bone in Game1.player[2].Bones)
                        {
                            // Every bone goes back to its stored rest pose, moved by the shared
                            // offset. Velocities are cleared so nothing from an earlier run
                            // carries over.
                            bone.bEntity.Position = bone.startingPosition + offset;
                            bone.bEntity.Orientation = Quaternion.CreateFromRotationMatrix(bone.startingOrientation);
                            bone.bEntity.AngularVelocity = Vector3.Zero;
                            bone.bEntity.LinearVelocity = Vector3.Zero;
                        }
                        //reset board's position and orientation
                        Game1.player[2].eBoard1.Position = Game1.player[2].eBoard1SP + offset;
                        Game1.player[2].eBoard1.Orientation = Game1.player[2].eBoard1SO;
                        Game1.player[2].eBoard1.AngularVelocity = Vector3.Zero;
                        Game1.player[2].eBoard1.LinearVelocity = Vector3.Zero;

                        //snap the ragdoll into place
                        for (int i = 0; i < 1; i++)
                        {
                            // One physics step runs before the impulse so the bodies and joints
                            // settle at the new positions first.
                            Game1.bepu.Space.Update();
                        }

                        //apply impulse
                        foreach (Bone bone in Game1.player[2].Bones)
                        {
                            // Every body gets the same impulse, applied at a point shifted by
                            // positionOffset from its centre. The off-centre hit also adds spin.
                            bone.bEntity.ApplyImpulse(bone.bEntity.Position + positionOffset, impulse);
                        }
                        Game1.player[2].eBoard1.ApplyImpulse(Game1.player[2].eBoard1.Position + positionOffset, impulse);

                        //set joint motor
                        float xLerp = 0.005f;
                        // Each of the four joint values starts at +2 or -2, with a 50/50 chance
                        // for each.
                        if (Game1.r.Next(0, 2) == 0) { Game1.player[2].xpl = 2; } else { Game1.player[2].xpl = -2; }
                        if (Game1.r.Next(0, 2) == 0) { Game1.player[2].ypl = 2; } else { Game1.player[2].ypl = -2; }
                        if (Game1.r.Next(0, 2) == 0) { Game1.player[2].xpr = 2; } else { Game1.player[2].xpr = -2; }
                        if (Game1.r.Next(0, 2) == 0) { Game1.player[2].ypr = 2; } else { Game1.player[2].ypr = -2; }

                        // Each goal starts at the opposite sign, so every joint first sweeps
                        // across its whole range.
                        Game1.xplGoal = -Game1.player[2].xpl;
                        Game1.yplGoal = -Game1.player[2].ypl;
                        Game1.xprGoal = -Game1.player[2].xpr;
                        Game1.yprGoal = -Game1.player[2].ypr;

                        Game1.xplGoalLerp = xLerp;
                        Game1.yplGoalLerp = xLerp;
                        Game1.xprGoalLerp = xLerp;
                        Game1.yprGoalLerp = xLerp;

                        Game1.tActor = 0;

                        // Fire is chosen one time in five. Snow is rolled only when fire was not
                        // chosen, giving 16% snow and 64% neither.
                        if (Game1.r.Next(0, 5) == 0) { Game1.useFireParticles = true; } else { Game1.useFireParticles = false; }
                        if (Game1.useFireParticles == false) { if (Game1.r.Next(0, 5) == 0) { Game1.useSnowParticles = true; } else { Game1.useSnowParticles = false; } } else { Game1.useSnowParticles = false; }
                    }
                }
                else if (Game1.player[2] != null && Game1.menuAvatar != null && Game1.isPaused == false && Game1.menuAvatar.isAvatarLoaded==true)
                {
                    // Seconds since this ragdoll spawned. It drives the seven-second respawn and
                    // the one-second guard on the stick kill.
                    Game1.tActor += elapsedTime;
                    //kill ragdoll
                    if (Game1.r.Next(1, 3000)==50)
                    {
                        // Next(1, 3000) returns one of 2999 values, so a random death happens
                        // about once in 2999 updates. The isDead check stops FallAndDie from
                        // running twice.
                        if (Game1.player[2].isDead == false)
                        {
                            Game1.player[2].FallAndDie();
                        }                        
                    }                    
                    //lerp the joint angles
                    Game1.player[2].xpl = MathHelper.Lerp(Game1.player[2].xpl, Game1.xplGoal, Game1.xplGoalLerp);
                    // Each joint value moves 0.5% of its remaining gap toward its goal on each
                    // update.
                    Game1.player[2].ypl = MathHelper.Lerp(Game1.player[2].ypl, Game1.yplGoal, Game1.yplGoalLerp);
                    Game1.player[2].xpr = MathHelper.Lerp(Game1.player[2].xpr, Game1.xprGoal, Game1.xprGoalLerp);
                    Game1.player[2].ypr = MathHelper.Lerp(Game1.player[2].ypr, Game1.yprGoal, Game1.yprGoalLerp);

                    float xLerp = 0.005f;
                    // Ping-pong: once a value comes within 0.1 of its goal, the goal flips sign.
                    // Going from +2 to -2 at 0.005 per update takes about 736 updates, because 4 ×
                    // 0.995^n first drops below 0.1 at n = 736.
                    if (Game1.xplGoal == -2 && Game1.player[2].xpl < -1.9) { Game1.xplGoal = 2; Game1.xplGoalLerp = xLerp; }
                    if (Game1.xplGoal == 2 && Game1.player[2].xpl > 1.9) { Game1.xplGoal = -2; Game1.xplGoalLerp = xLerp; }
                    if (Game1.yplGoal == -2 && Game1.player[2].ypl < -1.9) { Game1.yplGoal = 2; Game1.yplGoalLerp = xLerp; }
                    if (Game1.yplGoal == 2 && Game1.player[2].ypl > 1.9) { Game1.yplGoal = -2; Game1.yplGoalLerp = xLerp; }
                    if (Game1.xprGoal == -2 && Game1.player[2].xpr < -1.9) { Game1.xprGoal = 2; Game1.xprGoalLerp = xLerp; }
                    if (Game1.xprGoal == 2 && Game1.player[2].xpr > 1.9) { Game1.xprGoal = -2; Game1.xprGoalLerp = xLerp; }
                    if (Game1.yprGoal == -2 && Game1.player[2].ypr < -1.9) { Game1.yprGoal = 2; Game1.yprGoalLerp = xLerp; }
                    if (Game1.yprGoal == 2 && Game1.player[2].ypr > 1.9) { Game1.yprGoal = -2; Game1.yprGoalLerp = xLerp; }

                    if (Game1.useFireParticles == true)
                    {
                        // Emits one fire particle at the board-local point (0,0,6), rotated into
                        // world space by the board's orientation. The velocity passed is zero.
                        Game1.FireParticles[2].AddParticle(Game1.player[2].eBoard1.Position + Vector3.Transform(new Vector3(0, 0, 6), Game1.player[2].eBoard1.Orientation), Game1.player[2].eBoard1.LinearVelocity * 0);
                    }

                    if (Game1.useSnowParticles == true)
                    {
                        // Emits four snow particles per update. In board space their X is in
                        // [-1,1), Y is -1 and Z is in [3,5). They also start with zero velocity.
                        for (int i = 0; i < 4; i++)
                        {
                            Game1.TrailParticles[2].AddParticle(Game1.player[2].eBoard1.Position + Vector3.Transform(new Vector3((float)Game1.r.NextDouble() * 2 - 1, -1, 3 + (float)Game1.r.NextDouble() * 2), Game1.player[2].eBoard1.Orientation), Game1.player[2].eBoard1.LinearVelocity * 0);
                        }
                    }

                    // After seven seconds the ragdoll is disposed, a new random avatar is
                    // requested and the physics space is reset. On a later update the spawn branch
                    // rebuilds slot 2 once that avatar has loaded.
                    if (Game1.tActor > 7)
                    {
                        Game1.player[2].Dispose();
                        Game1.player[2] = null;
                        Game1.menuAvatar.LoadRandomAvatar();
                        // Three worker threads are removed from the space's thread manager before
                        // ResetSpace.
                        Game1.bepu.Space.ThreadManager.RemoveThread();
                        Game1.bepu.Space.ThreadManager.RemoveThread();
                        Game1.bepu.Space.ThreadManager.RemoveThread();
                        Game1.bepu.ResetSpace();
                        Game1.bepu.tr = 1f / 240f;
                        Game1.tActor = 0;
                    }
                }

       
                //fadein/out alpha
                if (fadeDir == 1)
                {
                    // Each update moves alpha 10% of the way toward 1.1. Starting from 0 it reads
                    // 0.11, 0.209, and so on, and passes 0.99 after 22 updates.
                    alpha = MathHelper.Lerp(alpha, 1.1f, 0.1f);
                }
                else if (fadeDir == -1)
                {
                    alpha = MathHelper.Lerp(alpha, 0f, 0.1f);
                }

                if (fadeDir == 0 && alpha == 0 && lifetime <= 1)
                {
                    lifetime += elapsedTime;
                }
                else if (fadeDir == 0 && alpha == 0 && lifetime >= 1)
                {
                    fadeDir = 1;
                    lifetime = 0;
                }
                else if (fadeDir == 1 && alpha >= 0.99f)
                {
                    // Once it is nearly opaque the fade-in stops and alpha holds where it reached.
                    fadeDir = 0;
                }

                // SmoothStep with an amount of 0.15 is 0.15² × (3 − 0.3) = 0.06075. So the
                // background covers about 6% of its remaining gap toward 1.1 each update.
                bgAlpha = MathHelper.SmoothStep(bgAlpha, 1.1f, 0.15f);

                //If neither menu bubble is up, control with dpad
                if (isSplitScreenVisible == false && isErrorVisible == false)
                {
                    // A press counts only on the frame the button goes down: down now and up last
                    // frame. Holding the button therefore moves the cursor just once.
                    if ((Game1.gps[0].IsButtonDown(Buttons.DPadUp) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadUp)) ||
                        (Game1.gps[0].IsButtonDown(Buttons.LeftThumbstickUp) && Game1.lastGPS[0].IsButtonUp(Buttons.LeftThumbstickUp)))
                    {
                        currentSelectionFloat -= 1;
                        if (currentSelectionFloat < 0)
                        {
                            // Moving up from the top wraps to 3.5, which selects option 3. For
                            // example, starting at 0.5, up gives -0.5, which wraps to 3.5.
                            currentSelectionFloat = 3.9f - 0.4f;
                        }
                    }
                    if ((Game1.gps[0].IsButtonDown(Buttons.DPadDown) && Game1.lastGPS[0].IsButtonUp(Buttons.DPadDown)) ||
                        (Game1.gps[0].IsButtonDown(Buttons.LeftThumbstickDown) && Game1.lastGPS[0].IsButtonUp(Buttons.LeftThumbstickDown)))
                    {
                        currentSelectionFloat += 1;
                        // Moving down past 3.9 wraps to 0, which selects option 0. For example,
                        // 3.5 + 1 = 4.5 wraps to 0.
                        if (currentSelectionFloat > 3.9f)
                        {
                            currentSelectionFloat = 0;
                        }
                    }
                    currentSelection = (int)currentSelectionFloat;
                    // A change of selection restarts the pulse from full size and plays the slide
                    // sound.
                    if (currentSelection != lastSelection)
                    {
                        scale = 1;
                        scaleDir = -1f;
                        Game1.sndMenuSlide.Play(Game1.fSlideVolume * Game1.soundVolume, Game1.fSlidePitch, 0f);
                    }
                }

                //Kill Ragdoll with both thumbsticks pressed
                if (Game1.player[2] != null && Game1.gps[0].IsButtonDown(Buttons.LeftStick) && Game1.gps[0].IsButtonDown(Buttons.RightStick))
                {
                    // Pressing both sticks kills the ragdoll, but only after it has been alive for
                    // more than one second and only if it is not already dead.
                    if (Game1.player[2].isDead == false && Game1.tActor > 1)
                    {
                        Game1.player[2].FallAndDie();
                    }                    
                }
                
                // Full version: every option leads to another screen, and the overlay boxes are
                // never opened.
                if (Guide.IsTrialMode == false)
                {
                    if ((Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                        (Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)))
                    {
                        //if the select option is the currently selected option
                        //play a menu select sound and change to the level select screen
                        if (currentSelection == 0)
                        {
                            // The menu ragdoll is removed before the next screen is created, so
                            // slot 2 is empty when that screen starts.
                            UnloadActor();
                            // Option 0 starts level select with one player, and option 1 starts it
                            // with two.
                            Game1.numPlayers = 1;
                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                            Game1.levelSelectScreen = new LevelSelectScreen(bgAlpha);
                            Game1.tActor = 0;
                            // Dispose only clears Game1.menuScreen. The rest of this update still
                            // runs on this object.
                            Dispose();
                        }

                        if (currentSelection == 1)
                        {
                            UnloadActor();
                            Game1.numPlayers = 2;
                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                            Game1.levelSelectScreen = new LevelSelectScreen(bgAlpha);
                            Game1.tActor = 0;
                            Dispose();
                        }

                        if (currentSelection == 2)
                        {
                            UnloadActor();
                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                            // The controls screen is opened with the current background alpha and
                            // two zero arguments.
                            Game1.controlsScreen = new ControlsScreen(bgAlpha, 0,0);
                            Game1.tActor = 0;
                            Dispose();
                        }
                        
                        if (currentSelection == 3)
                        {
                            UnloadActor();
                            Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                            Game1.exitScreen = new ExitScreen(bgAlpha);
                            Game1.tActor = 0;
                            Dispose();
                        }
                    }

                    // Back and B open the same exit screen as the quit option, using the back
                    // sound.
                    if ((Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                        (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                    {
                        UnloadActor();
                        Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0f);
                        Game1.exitScreen = new ExitScreen(bgAlpha);
                        Game1.tActor = 0;
                        Dispose();
                    }
                }
                else if (Guide.IsTrialMode == true)
                {                    
                    // Trial version: normal input is read only while neither overlay box is up.
                    if (isSplitScreenVisible == false && isErrorVisible == false)
                    {
                        if ((Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)))
                        {
                            //if the select option is the currently selected option
                            //play a menu select sound and change to the level select screen
                            if (currentSelection == 0)
                            {
                                UnloadActor();
                                Game1.numPlayers = 1;
                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                                Game1.levelSelectScreen = new LevelSelectScreen(bgAlpha);
                                Game1.tActor = 0;
                                Dispose();
                            }

                            // In trial mode the two-player option opens the split-screen box and
                            // leaves the ragdoll and the screen as they are.
                            if (currentSelection == 1)
                            {
                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                                isSplitScreenVisible = true;
                            }

                            if (currentSelection == 2)
                            {
                                UnloadActor();
                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                                Game1.controlsScreen = new ControlsScreen(bgAlpha, 0, 0);
                                Game1.tActor = 0;
                                Dispose();
                            }

                            if (currentSelection == 3)
                            {
                                UnloadActor();
                                Game1.sndMenuSelect.Play(Game1.fSelectVolume * Game1.soundVolume, Game1.fSelectPitch, 0f);
                                Game1.exitScreen = new ExitScreen(bgAlpha);
                                Game1.tActor = 0;
                                Dispose();
                            }
                        }

                        if ((Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back)))
                        {
                            UnloadActor();
                            Game1.sndMenuBack.Play(Game1.fBackVolume * Game1.soundVolume, Game1.fBackPitch, 0f);
                            Game1.exitScreen = new ExitScreen(bgAlpha);
                            Game1.tActor = 0;
                            Dispose();
                        }

                        // X opens the marketplace for the first player when that player can buy
                        // content. Otherwise it shows the error box instead.
                        if ((Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X)))
                        {
                            if (Game1.CanPurchaseContent(Game1.playerIndex[0]) == true)
                            {
                                if (Guide.IsVisible == false)
                                {
                                    try
                                    {
                                        // Any exception thrown by the marketplace call is caught
                                        // and ignored, so the menu keeps running.
                                        Guide.ShowMarketplace(Game1.playerIndex[0]);
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                isErrorVisible = true;
                            }
                        }
                    }
                    #region Splitscreen MenuBoxStuff
                    else if (isSplitScreenVisible == true)
                    {
                        // X inside the split-screen box closes the box and then takes the same
                        // marketplace-or-error path as the X shortcut.
                        if ((Game1.gps[0].IsButtonDown(Buttons.X) && Game1.lastGPS[0].IsButtonUp(Buttons.X)))
                        {
                            isSplitScreenVisible = false;

                            if (Game1.CanPurchaseContent(Game1.playerIndex[0]) == true)
                            {
                                if (Guide.IsVisible == false)
                                {
                                    try
                                    {
                                        Guide.ShowMarketplace(Game1.playerIndex[0]);
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                isErrorVisible = true;
                            }
                        }

                        // Any of A, B, Start or Back closes the box without further action.
                        if (((Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back))))
                        {
                            isSplitScreenVisible = false;
                        }
                    }
                    else if (isErrorVisible == true)
                    {
                        if (((Game1.gps[0].IsButtonDown(Buttons.A) && Game1.lastGPS[0].IsButtonUp(Buttons.A)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.B) && Game1.lastGPS[0].IsButtonUp(Buttons.B)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Start) && Game1.lastGPS[0].IsButtonUp(Buttons.Start)) ||
                            (Game1.gps[0].IsButtonDown(Buttons.Back) && Game1.lastGPS[0].IsButtonUp(Buttons.Back))))
                        {
                            isErrorVisible = false;
                        }
                    }
                    #endregion
                }

                //Looping scaling up and down to focus attention towards selected menu choice
                if (scaleDir == 1)
                {
                    // SmoothStep at 0.2 gives a factor of 0.04 × 2.6 = 0.104, so scale closes
                    // about 10% of its gap per update.
                    scale = MathHelper.SmoothStep(scale, 1f, 0.2f);
                }
                if (scaleDir == -1)
                {
                    scale = MathHelper.SmoothStep(scale, 0.95f, 0.2f);
                }
                // The pulse turns around at 0.99 when growing and at 0.96 when shrinking. These
                // limits sit inside the 0.95–1 targets, so each turn is reached in finite time.
                if (scaleDir == 1 && scale >= 0.99f)
                {
                    scaleDir = -1;
                }
                if (scaleDir == -1 && scale <= 0.96f)
                {
                    scaleDir = 1;
                }

                // The physics space is stepped only while a ragdoll exists. The ragdoll reads the
                // third gamepad slot.
                if (Game1.player[2] != null)
                {
                    Game1.player[2].Update(elapsedTime, Game1.gps[2], Game1.lastGPS[2]);
                    if (Game1.bepu != null)
                    {
                        Game1.bepu.Update(gameTime);
                    }
                }

                // Saved here so the next update can tell whether the selection changed.
                lastSelection = currentSelection;
            }
        }

        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Switches to the full-screen viewport before drawing the menu.
            Game1.graphics.GraphicsDevice.Viewport = Game1.vpDefault;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // The background is drawn centred on the screen and faded by bgAlpha.
            spriteBatch.Draw(Game1.texMenuBG, (Game1.vScreen / 2), null, Color.White * bgAlpha, 0f, Game1.texMenuBGO, 1f, SpriteEffects.None, 0f);
            spriteBatch.End();

            if (Game1.player[2] != null)
            {
                // The ragdoll is drawn with camera 2's matrices, so it depends on the camera
                // created during the spawn.
                Game1.player[2].Draw(graphics, gameTime, Game1.bepu.Camera[2].ViewMatrix, Game1.bepu.Camera[2].ProjectionMatrix);
            }
            
            // The menu sprites below are drawn after the bloom pass, so they sit on top of its
            // output.
            Game1.bloom.Draw(gameTime);
                        
            // The title and option positions are offsets from the screen centre.
            Vector2 helpStringPosition = Game1.vScreen * 0.5f + new Vector2(250, -180);
            Vector2 stringPosition = Game1.vScreen * 0.5f + new Vector2(220, -70);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(Game1.texSnowboarding, helpStringPosition + new Vector2(-260f, 0), null, Color.White * 1f, -0.1f, Game1.texSnowboardingO, 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(Game1.texAvatar, helpStringPosition + new Vector2(-570f, -50), null, Color.White * 1f, 0f, Game1.texAvatarO, 1f, SpriteEffects.None, 0f);

            // Options are stacked 90 pixels apart. The highlighted option uses the pulsing scale,
            // between about 0.95 and 1, and every other option is drawn at 0.85.
            float nonSelectedScale = 0.85f;
            float spacing = 90;
            if (currentSelection == 0)
            {
                //scale selected item
                spriteBatch.Draw(Game1.texSinglePlayer, stringPosition + new Vector2(0, 0), null, Color.White * alpha, 0f, Game1.texSinglePlayerO, scale, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texSinglePlayer, stringPosition + new Vector2(0, 0), null, Color.White * alpha, 0f, Game1.texSinglePlayerO, nonSelectedScale, SpriteEffects.None, 0f);
            }
            if (currentSelection == 1)
            {
                //scale selected item
                spriteBatch.Draw(Game1.texMultiplayer, stringPosition + new Vector2(0, spacing * 1), null, Color.White * alpha, 0f, Game1.texMultiplayerO, scale, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texMultiplayer, stringPosition + new Vector2(0, spacing * 1), null, Color.White * alpha, 0f, Game1.texMultiplayerO, nonSelectedScale, SpriteEffects.None, 0f);
            }
            if (currentSelection == 2)
            {
                //scale selected item
                spriteBatch.Draw(Game1.texControls, stringPosition + new Vector2(0, spacing * 2), null, Color.White * alpha, 0f, Game1.texControlsO, scale, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texControls, stringPosition + new Vector2(0, spacing * 2), null, Color.White * alpha, 0f, Game1.texControlsO, nonSelectedScale, SpriteEffects.None, 0f);
            }
            if (currentSelection == 3)
            {
                //scale selected item
                spriteBatch.Draw(Game1.texQuitGame, stringPosition + new Vector2(0, spacing * 3), null, Color.White * alpha, 0f, Game1.texQuitGameO, scale, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(Game1.texQuitGame, stringPosition + new Vector2(0, spacing * 3), null, Color.White * alpha, 0f, Game1.texQuitGameO, nonSelectedScale, SpriteEffects.None, 0f);
            }
            
                // The overlay boxes and the buy prompt are drawn last so they appear over the
                // options. The buy prompt is hidden while either box is open.
                if (isSplitScreenVisible == true)
                {
                    spriteBatch.Draw(Game1.texSplitScreen, Game1.vScreen * 0.5f, null, Color.White * alpha, 0f, Game1.texSplitScreenO, 1f, SpriteEffects.None, 0f);
                }
                if (isErrorVisible == true)
                {
                    spriteBatch.Draw(Game1.texWoops, Game1.vScreen * 0.5f, null, Color.White * alpha, 0f, Game1.texWoopsO, 1f, SpriteEffects.None, 0f);
                }
                if (Guide.IsTrialMode == true && isSplitScreenVisible == false && isErrorVisible == false)
                {
                    // The buy prompt is placed relative to the title-safe rectangle, not the
                    // screen centre.
                    spriteBatch.Draw(Game1.texBuyNow, new Vector2(Game1.rTitleSafe.Left + 220, Game1.rTitleSafe.Bottom - 70), null, Color.White * alpha, 0f, Game1.texBuyNowO, 1f, SpriteEffects.None, 0f);
                }
            
            spriteBatch.End();
        }
        /// <summary>
        /// Safe to call when there is no ragdoll. Clearing slot 2 also stops the menu's physics
        /// stepping and ragdoll drawing.
        /// </summary>
        public void UnloadActor()
        {
            if (Game1.player[2] != null)
            {
                Game1.player[2].Dispose();
                Game1.player[2] = null;
            }
        }

        /// <summary>
        /// Removes this screen from Game1 by nulling its slot. Callers assign the next screen
        /// before calling it.
        /// </summary>
        private void Dispose()
        {
            Game1.menuScreen = null;
        }

    }
}
