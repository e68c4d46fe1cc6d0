using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;

using AvatarPoser.BEPUSystems; // The project namespace.

namespace AvatarPoser.Menu_Classes
{

    //classes
    public class SplashScreens
    {
        // Display boolean to check if we are done.
        bool isDone = false;

        // Display lifetime variable.
        float lifetime = 0;

        // Display alpha variable.
        float alpha = 0;

        // Variable to check if we are fading the splash out.
        bool fadeSound1 = false;


        // Display boolean2 to check if we are done.
        bool isDone2 = false;

        // Display lifetime2 variable.
        float lifetime2 = 0;

        // Display alpha2 variable.
        float alpha2 = 0;

        // Variable to check if we are fading the splash out.
        bool fadeSound2 = false;

        // Display post lifetime variable.
        float tdt = 0;


        // Variable to check if this is the first time the game has ran.
        bool isFirstFrame = true;

        // Vector3 variable.
        Vector3 vh;

        // SoundEffectInstance variable.
        SoundEffectInstance snd1I;

        // SoundEffectInstance variable.
        public SoundEffectInstance snd2I;

        // Boolean variable to check if we are done with the first fade loop and pause a second, than begin the 2nd.
        bool doneDelay = false;

        // Float variable to check the pause length.
        float delayTime;

        // Scene / Fade variables.
        float fadeDir = 1f;
        /// <summary>
        /// alpha3 is the black overlay opacity. It starts at 1 so the 3D scene fades in from black.
        /// </summary>
        float alpha3 = 1f;
        /// <summary>
        /// fadeDir2 and fadeDir act as three-state flags: 1 fades in, 0 holds, -1 fades out. Both
        /// are compared with exact float equality, so they must only ever be set to those literal
        /// values.
        /// </summary>
        public float fadeDir2 = 1f;

        // Boolean to check if we should count for a couple seconds to set fadeDir2.
        bool isCounting = true;

        // Entity variables.
        Entity eWall;

        // BEPU CollisionGroup variables.
        public CollisionGroup gboxes = new CollisionGroup();

        // BEPU CollisionGroup list variables.
        List<CollisionGroup> cgBoxes = new List<CollisionGroup>();

        // BEPU Entity List variables.
        List<Entity> boxes = new List<Entity>();

        // Texture2D variables.
        List<Texture2D> textures = new List<Texture2D>();

        // Integer variables.
        int step = 50;

        // Float variable.
        float boxScale = 0.025f;

        // GamePadState variable, and GPS array.
        GamePadState gps;
        /// <summary>
        /// Indexed by (int)PlayerIndex, which runs 0 to 3.
        /// </summary>
        GamePadState[] lastGPS = new GamePadState[4];

        // Boolean to check if created.
        public bool hasPlayedExplosion = false;

        // Boolean to check if we are loading the logo (occurs before the colliders are created).
        bool loadingLogo = true;

        // Creates variables.
        int cnt = 0;
        int frameCount = 0;
        int cx = 0;
        int cy = 0;
        int rowCount = 0;
        int colCount = 0;

        // Constructor.
        public SplashScreens()
        {
            // Sets the Vector3.
            vh = new Vector3((float)Game1.texBepu.Width / 2, (float)Game1.texBepu.Height / 2, 0);

            // Sets the bloom level.
            Game1.bloomSettingsIndex = 10;
            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];

            // Creates the sound instances.
            snd1I = Game1.sndMenuStart.CreateInstance();
            snd1I.Volume = 0.9f;

            snd2I = Game1.sndExplode2.CreateInstance();
            snd2I.Volume = 0.6f;
            snd2I.Pitch = -.5f;

            // Sets the counter to 0.
            cnt = 0;

            //physics
            Game1.bepu = new AvatarPoser.BEPUSystems.BEPUSystem(Game1.myContent);
            // Gravity starts at zero so the logo boxes hang in place. It is ramped up later once
            // lifetime2 passes 6.
            Game1.bepu.Space.ForceUpdater.Gravity = new Vector3(0, 0, 0);
            Game1.bepu.tr = 1f / 60f;
            Game1.bepu.Space.Solver.IterationLimit = 15;

            //add collisions
            cgBoxes.Add(gboxes);
            // While the logo fade plays, boxes in gboxes skip broad phase against each other. They
            // stay frozen in place until the rules are switched to Normal once the first splash
            // ends.
            CollisionGroup.DefineCollisionRulesInSet(cgBoxes, CollisionRule.NoBroadPhase, CollisionRule.NoBroadPhase);


            // Camera sits 1400 * boxScale = 35 units back and 1 unit up, so the scaled logo fills
            // the view. The aspect ratio mixes vpDefault width with the live viewport height.
            Game1.bepu.Camera[2] = new Camera(2, Vector3.Backward * 1400f * boxScale + Vector3.Up * 1, 100f, 0f, MathHelper.ToRadians(0), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, 10000f));



            if (Game1.player[2] == null && Game1.menuAvatar != null && Game1.menuAvatar.isAvatarLoaded)
            {
                Game1.hasStartingSpot = true;
                Game1.isSelectingStartingSpot = false;
                // The avatar is placed step * 10 * boxScale = 12.5 units forward, just behind the
                // logo, and turned 180 degrees to face the camera.
                Game1.player[2] = new Actor(Vector3.Forward * (float)step * 10.0f * boxScale + Vector3.Up * 0.75f, new Vector3(0, MathHelper.ToRadians(180), 0), 2);
                Game1.player[2].CreateActor();
                Game1.randomBoard = Game1.r.Next(0, Game1.texSnowboard.Count);
                Game1.playerSnowboard[2] = Game1.randomBoard;

                //disable extraneous player 2 bodies
                Game1.player[2].sa.IsActive = false;
                Game1.player[2].sl.IsActive = false;
                Game1.player[2].jBoard1.IsActive = false;
                Game1.player[2].jBoard2.IsActive = false;
                // The unused board body is parked far below the scene instead of being removed.
                Game1.player[2].eBoard1.Position = Vector3.Down * 1000f;

                //set our stuff.
                foreach (Bone b in Game1.player[2].Bones)
                {
                    // Sets starting positions. (relative - will need to place ourselves.)
                    b.bEntity.Position = b.startingPosition;
                    // Each bone's world orientation is the actor's yaw/pitch/roll applied on top
                    // of the bone's own starting orientation.
                    b.bEntity.Orientation = Quaternion.CreateFromRotationMatrix(
                        Matrix.CreateFromYawPitchRoll(Game1.player[2].startingOrientation.Y, Game1.player[2].startingOrientation.X, Game1.player[2].startingOrientation.Z) *
                    b.startingOrientation);
                }

                // Ten physics steps let the ragdoll settle before the first visible frame.
                for (int i = 0; i < 10; i++)
                    Game1.bepu.Space.Update();
            }//end if player[2] == null..
        }//end Constructor..

        // Update function.
        public void Update(GameTime gameTime)
        {
            // Gets a float of the amount of time that has passed.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Increments counter.
            cnt++;

            // Checks if the Guide is not currently visible.
            if (!Guide.IsVisible)
            {
                // Checks if we are on the first frame.
                if (isFirstFrame == true)
                {

                    // Plays the sound.
                    snd1I.Play();

                    // Sets the boolean to false.
                    isFirstFrame = false;
                }//end if this is the first frame..


                // Checks if we are done.
                if (isDone == false)
                {
                    //build the boxes.
                    if (loadingLogo)
                    {
                        //tally
                        frameCount++;

                        // Only one tile is cut and turned into a box every second frame, so the
                        // logo builds up gradually. frameCount is reset to 0 once a tile has been
                        // handled.
                        if (frameCount == 2)
                        {
                            //get the heck out of there..
                            if ((rowCount >= 0 && rowCount < 6) || (rowCount == 6 && colCount > 0) || (rowCount == 7 && colCount > 0 && colCount < 8) || (rowCount == 8 && colCount > 0 && colCount < 4))
                            {
                                // Box centre in physics units: the texture y is flipped (image
                                // rows grow downward, world Y grows up), so half a step is taken
                                // off to reach the tile's centre, then everything is shifted by vh
                                // so the logo is centred on the origin. With step 50 and boxScale
                                // 0.025 each box is 1.25 units on a side.
                                Box b = new Box(new Vector3(cx + step / 2, (float)Game1.texBepu.Height - cy - step / 2, 0) * boxScale - vh * boxScale, step * boxScale, step * boxScale, step * boxScale, 0.0005f);
                                b.CollisionInformation.CollisionRules.Group = gboxes;
                                boxes.Add(b);
                                Game1.bepu.Space.Add(b);

                                //texture2d
                                textures.Add(CopyTexture2D(Game1.texBepu, new Rectangle(cx, cy, step, step)));
                            }

                            //increments / inrap
                            cx += step;
                            colCount++;


                            // When the column walk passes the texture width, wrap to the next row
                            // of tiles. If the width is not a multiple of step, the last partial
                            // column is still copied at full step width.
                            if (cx >= Game1.texBepu.Width)
                            {
                                cx = 0; 
                                cy += step;
                                colCount = 0;
                                rowCount++;


                            }
                            // Once every row has been visited, building stops. A thin wall is
                            // added 26 * step * boxScale = 32.5 units behind the logo, on the
                            // camera side.
                            if (cy >= Game1.texBepu.Height)
                            {
                                loadingLogo = false;

                                //first wall.
                                eWall = new Box(Vector3.Backward * (float)step * 26.0f * boxScale, 100, 100, 1.0f);
                                Game1.bepu.Space.Add(eWall);
                            }

                            //reset
                            frameCount = 0;
                        }//end if frame count == 2..
                    }//end if loading logo..


                    // Checks if we are fading towards 1 or away from 1.
                    if (fadeDir == 1)
                    {
                        // Performs a smoothstep within 1.
                        alpha = MathHelper.SmoothStep(alpha, 1.3f, 0.1f);
                    }
                    else if (fadeDir == -1)
                    {
                        // Performs a smoothstep within 0.
                        alpha = MathHelper.SmoothStep(alpha, 0, 0.1f);
                    }


                    // Checks if we are waiting at 0 and have not gone past lifetime.
                    if (fadeDir == 0f && alpha == 0 && lifetime <= 1f)
                    {
                        // Counts for 1 seconds.
                        lifetime += deltaTime;
                    }//end if fadeDir == 0f etc..
                    else if (fadeDir == 0 && alpha == 0 && lifetime >= 1f)
                    {
                        // After waiting a second at zero, the logo fade starts.
                        fadeDir = 1f;
                        lifetime = 0;
                    }//end else if fadeDir == 0f etc..
                    else if (fadeDir == 1 && alpha >= 0.99f)
                    {
                        // Starts the waiting period.
                        fadeDir = 0;
                    }//end else if (fadeDir == 1 && alpha >= 0.99f)..
                    else if (fadeDir == 0 && alpha >= 0.99f && lifetime <= 2.5f)
                    {

                        // Counts for 2.5 seconds.
                        lifetime += deltaTime;
                    }//end else if (fadeDir == 0f && alpha >= 0.99f && lifetime <= 2.5f)..
                    else if (fadeDir == 0 && alpha >= 0.99f && lifetime >= 2.5f)
                    {
                        // After the 2.5 second hold, the logo fade-out begins. isDone is set once
                        // alpha drops to 0.05.
                        fadeDir = -1f;
                    }//end else if (fadeDir == 0f && alpha >= 0.99f && lifetime >= 2.5f)..
                    else if (fadeDir == -1f && alpha <= 0.05f)
                    {
                        isDone = true;
                        // Boxes are allowed to collide only from this point, so they can stack and
                        // scatter during the second phase.
                        CollisionGroup.DefineCollisionRulesInSet(cgBoxes, CollisionRule.Normal, CollisionRule.Normal);
                    }//end else if (fadeDir == -1f && alpha <= 0.05f)..


                }//end if isDone == false..

                if (isDone == true && doneDelay == false)
                {
                    delayTime += deltaTime;
                    // There is a one second pause between the logo fade and the physics scene. The
                    // bloom preset switches only once that pause ends.
                    if (delayTime > 1f)
                    {
                        doneDelay = true;
                        Game1.bloomSettingsIndex = 11;
                        Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
                    }//end if delayTime > 1f..
                }//end if isDone == true && doneDelay == false..



                if (isDone == true && doneDelay == true)
                {
                    // tdt counts only until the avatar has been knocked over. isCounting stops it
                    // after that.
                    if (isCounting)
                        tdt += deltaTime;

                    // Checks if we are fading towards 1 or away from 1.
                    if (fadeDir2 == 0 || fadeDir2 == 1)
                    {
                        // Performs a smoothstep.
                        alpha3 = MathHelper.SmoothStep(alpha3, 0f, 0.1f);
                    }
                    else
                    {
                        // Performs a smoothstep within 1.
                        alpha3 = MathHelper.SmoothStep(alpha3, 1.2f, 0.075f);
                    }//end else..


                    // Checks if we are fading towards 1 or away from 1.
                    if (fadeDir2 == 1)
                    {
                        // Performs a smoothstep within 1.
                        alpha2 = MathHelper.SmoothStep(alpha2, 1.3f, 0.08f);
                    }
                    else if (fadeDir2 == -1)
                    {
                        // Performs a lerp within 0.
                        alpha2 = MathHelper.Lerp(alpha2, 0, 0.035f);
                    }//end else if fadeDir2 == -1..


                    // Checks if we are waiting at 0 and have not gone past lifetime.
                    if (fadeDir2 == 0f && alpha2 == 0 && lifetime2 <= 1f)
                    {
                        // Counts for 1 seconds.
                        lifetime2 += deltaTime;
                    }//end if fadeDir2 == 0f etc..
                    else if (fadeDir2 == 0f && alpha2 == 0 && lifetime2 >= 1f)
                    {
                        // The second phase holds for 8 seconds at full alpha2 before fading out.
                        fadeDir2 = 1f;
                        lifetime2 = 0f;
                    }//end else if fadeDir2 == 0f etc..
                    else if (fadeDir2 == 1 && alpha2 >= 0.99f)
                    {
                        // Starts the waiting period.
                        fadeDir2 = 0f;
                    }//end else if (fadeDir2 == 1 && alpha2 >= 0.99f)..
                    else if (fadeDir2 == 0 && alpha2 >= 0.99f && lifetime2 <= 8f)
                    {

                        // Counts for 8 seconds.
                        lifetime2 += deltaTime;
                    }//end else if (fadeDir2 == 0f && alpha2 >= 0.99f && lifetime2 <= 8f)..
                    else if (fadeDir2 == 0 && alpha2 >= 0.99f && lifetime2 >= 8f)
                    {
                        fadeDir2 = -1f;
                    }//end else if (fadeDir2 == 0f && alpha2 >= 0.99f && lifetime2 >= 8f)..
                    else if (fadeDir2 == -1f && alpha2 <= 0.01f)
                    {
                        isDone2 = true;
                        isCounting = false;
                        // This is the teardown point. Dispose sets Game1.bepu to null, and this
                        // object is dropped from Game1.splashScreens. Code below this line in the
                        // same frame therefore sees bepu as null, which is why the later update
                        // checks for it.
                        Dispose();
                        Game1.bloomSettingsIndex = 12;
                        Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
                        Game1.titleScreen = new TitleScreen();
                        Game1.splashScreens = null;
                    }//end else if (fadeDir2 == -1f && alpha2 <= 0.01f)..


                    //ramp effect
                    if (lifetime2 >= 5 && alpha2 > .01f)
                    {
                        // From 5 seconds into the hold, bloom grows each frame by an amount scaled
                        // by deltaTime. BloomThreshold is clamped to the range 0 to 1.
                        Game1.bloom.Settings.BloomIntensity += 0.4f * deltaTime;
                        Game1.bloom.Settings.BlurAmount += 1f * deltaTime;
                        Game1.bloom.Settings.BloomThreshold = MathHelper.Clamp(Game1.bloom.Settings.BloomThreshold - 0.1f * deltaTime, 0f, 1f);
                    }//end if lifetime >= ..

                    if (lifetime2 >= 6 && alpha2 > .01f)
                    {
                        // From 6 seconds into the hold, downward gravity grows by 5 units/s per
                        // second, so the logo boxes start falling apart slowly.
                        Game1.bepu.Space.ForceUpdater.Gravity += new Vector3(0, -5f * deltaTime, 0);
                    }//end if lifetime >= ..


                    //make the player 2 fall and react.
                    if (tdt > 2.0f && isCounting == true && Game1.player[2] != null && Game1.menuAvatar != null)
                    {
                        // This block runs once, 2 seconds into the physics scene. isCounting is
                        // cleared so tdt stops growing and the block cannot run again.
                        tdt = 0;
                        isCounting = false;
                        Game1.player[2].FallAndDie();

                        foreach (Bone b in Game1.player[2].Bones)
                        {
                            b.bEntity.ApplyImpulse(b.bEntity.Position + Vector3.Up * 0.0f + Vector3.Right * 0.0f, Vector3.Backward * 0.2f);
                        }
                        // The extra impulse on the first bone, applied 0.1 above its centre, adds
                        // spin as well as a push toward the camera.
                        Game1.player[2].Bones[0].bEntity.ApplyImpulse(Game1.player[2].Bones[0].bEntity.Position + Vector3.Up * 0.1f + Vector3.Right * 0.0f, Vector3.Backward * 10.0f);

                        // React
                        Game1.menuAvatar.avatarExpression.Mouth = AvatarMouth.Laughing;
                        Game1.menuAvatar.avatarExpression.LeftEye = AvatarEye.Shocked;
                        Game1.menuAvatar.avatarExpression.LeftEyebrow = AvatarEyebrow.Raised;
                        Game1.menuAvatar.avatarExpression.RightEye = AvatarEye.Shocked;
                        Game1.menuAvatar.avatarExpression.RightEyebrow = AvatarEyebrow.Raised;

                    }//end if timer..


                }//end if done..


                // Now BEPU..
                if (Game1.bepu != null)
                    Game1.bepu.Update(deltaTime);

                if (Game1.player[2] != null)
                {
                    // ypl is set every frame before the actor update.
                    Game1.player[2].ypl = 0.5f;
                    Game1.player[2].Update(deltaTime, Game1.gps[2], Game1.lastGPS[2]);
                }


                // Loops through all PlayerIndex's.
                for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
                {
                    // Any exception while reading a pad is swallowed, so one failing pad does not
                    // stop the loop.
                    try
                    {
                        // Checks for if the player has pressed the Start or A button.
                        gps = GamePad.GetState(playerIndex);
                        // A skip fires when the button is released, compared against last frame's
                        // state, not when it is pressed.
                        if ((gps.IsButtonUp(Buttons.Start) && lastGPS[(int)playerIndex].IsButtonDown(Buttons.Start)) || (gps.IsButtonUp(Buttons.A) && lastGPS[(int)playerIndex].IsButtonDown(Buttons.A)))
                        {
                            // Checks if splash is playing
                            if (isDone == false && fadeDir != -1)
                            {
                                // Skipping during the logo fade also forces the second phase
                                // straight into its fade-out by setting fadeDir2 to -1.
                                fadeSound1 = true;
                                isDone = true;
                                isDone2 = true;
                                fadeDir2 = -1f;
                                // break leaves the loop before lastGPS is stored for this pad, so
                                // its previous state stays as it was.
                                break;
                            }
                            else if (isDone2 == false && fadeDir2 != -1)
                            {
                                fadeSound2 = true;
                                isDone = true;
                                isDone2 = true;
                                fadeDir2 = -1f;
                                break;
                            }//end else if isDone..

                        }//end if button released..
                        // Stored after the check so the next frame compares against this frame's
                        // state.
                        lastGPS[(int)playerIndex] = gps;
                    }
                    catch
                    {}
                }//end foreach playerindex..

                // Checks if we should fade the first sound.
                if (fadeSound1 == true)
                {
                    // Fades volume towards 0.
                    snd1I.Volume = MathHelper.SmoothStep(snd1I.Volume, 0f, .1f);
                }//end if fadeSound1 == true..

                // Checks if we should fade the second sound.
                if (fadeSound2 == true)
                {
                    // Fades volume towards 0.
                    snd2I.Volume = MathHelper.SmoothStep(snd2I.Volume, 0f, .1f);
                }//end if fadeSound2 == true..
            }//end if IsVisible == false..
        }//end Update..

        // Our Draw method; takes a GameTime object.
        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Checks if we are not done.
            if (isDone == false)
            {
                // Begins the spritebatch.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);


                // Checks if alpha is greater than 0.01.
                if (alpha > .01f)
                {
                    // Draws the display.
                    spriteBatch.Draw(Game1.texSBS, Game1.vScreen / 2, null, Color.White * alpha, 0f, Game1.texSBSO, 1f, SpriteEffects.None, 0f);
                }//end if alpha > 0.01..

                // Ends the spritebatch.
                spriteBatch.End();

                Game1.bloom.Draw(gameTime);

            }//end if isDone == false..


            // Checks if we are done.
            if (isDone == true)
            {

                // SpriteBatch leaves the blend and depth states changed, so they are reset before
                // the 3D boxes are drawn.
                Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
                Game1.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                // Grabs the box mesh
                ModelMesh mesh = Game1.XNABox.Meshes[0];

                // textures[i] is paired with boxes[i]. Both lists are appended together when a
                // tile is built, so their order must match.
                int i = 0;
                foreach (Box b in boxes)
                {
                    foreach (BasicEffect be in mesh.Effects)
                    {
                        be.LightingEnabled = false;
                        be.PreferPerPixelLighting = true;
                        be.View = Game1.bepu.Camera[2].ViewMatrix;
                        // The unit box mesh is scaled to the physics box size, then placed using
                        // the entity's world transform.
                        be.World = Matrix.CreateScale(step * boxScale, step * boxScale, step * boxScale) * Matrix.CreateTranslation(0, 0, 0) * b.WorldTransform;
                        be.Projection = Game1.bepu.Camera[2].ProjectionMatrix;
                        be.FogEnabled = false;
                        be.TextureEnabled = true;
                        be.Texture = textures[i];
                    }

                    // Draw the mesh
                    mesh.Draw();
                    i++;
                }

                if (Game1.player[2] != null)
                {
                    Game1.player[2].Draw(graphics, gameTime, Game1.bepu.Camera[2].ViewMatrix, Game1.bepu.Camera[2].ProjectionMatrix);
                }



                // Bloom is applied to the 3D scene before the black overlay, so the fade itself is
                // not bloomed.
                Game1.bloom.Draw(gameTime);

                // Begins the spritebatch.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);



                //fade
                if (alpha3 > .01f)
                {
                    // A full-screen black quad at alpha3 opacity fades the scene in from black.
                    spriteBatch.Draw(Game1.texWhite, new Rectangle(0, 0, (int)Game1.vScreen.X, (int)Game1.vScreen.Y), Color.Black * alpha3);
                }


                // Ends the spritebatch.
                spriteBatch.End();

            }//end if isDone == true..

        }//end Draw..

        // Disposes of the splash screens.
        public void Dispose()
        {
            //dispose of player 2
            if (Game1.player[2] != null)
            {
                Game1.player[2].Dispose();
                Game1.player[2] = null;
            }

            //remove 3 of our threads.
            Game1.bepu.Space.ThreadManager.RemoveThread();
            Game1.bepu.Space.ThreadManager.RemoveThread();
            Game1.bepu.Space.ThreadManager.RemoveThread();

            // Reset our actor timer.
            Game1.tActor = 0f;

            //remove entities.
            // Each entity is removed on its own with errors ignored. The loop walks a copy of
            // Space.Entities, since removing changes the list.
            foreach (Entity b in new List<Entity>(Game1.bepu.Space.Entities))
            {
                try { Game1.bepu.Space.Remove(b); }
                catch { }
            }


            //dispose of the tile textures.
            foreach (Texture2D t in textures)
                t.Dispose();

            // Sets the avatar to random.
            if (Game1.menuAvatar != null)
                Game1.menuAvatar.LoadRandomAvatar();

            // The space is emptied before it is disposed. Game1.bepu is null afterwards, so
            // callers must check for null.
            Game1.bepu.Dispose();
            Game1.bepu = null;
        }//end Dispose..

        public static Texture2D CopyTexture2D(Texture2D image, Rectangle source)
        {
            // The new texture takes the size of the source rectangle. The rectangle must lie
            // inside the image for GetData to succeed.
            Texture2D cropTexture = new Texture2D(image.GraphicsDevice, source.Width, source.Height);
            Color[] data = new Color[cropTexture.Width * cropTexture.Height];
            image.GetData(0, source, data, 0, data.Length);
            cropTexture.SetData(data);

            return cropTexture;
        }
    }//end classes..
}//end namespace..
