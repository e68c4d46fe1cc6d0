/*
 * Runs the level startup flow: a staged terrain build advanced one stage per call, a progress
 * screen drawn from the step counter, a scene reset that spawns the players and their chase
 * cameras, and an intro camera fly-in. LoadTerrain is called repeatedly, and each call runs the
 * first stage whose flag on gameTerrain is still false and raises currentStep. DrawLoadingScreen
 * turns currentStep into bar fill and colour relative to totalSteps. When the last stage marks the
 * terrain loaded and menuDone is set, LoadTerrain calls ResetScene, which clears per-player state
 * and then calls LoadPlayer or asks for a starting spot to be chosen. LoadPlayer places actors on
 * the heightmap, builds cameras, ray-casts down onto the terrain to build the intro path and
 * starts the IntroCamera.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;
using BEPUphysics.Settings;
using AvatarPoser;
using AvatarPoser.BEPUSystems;
using AvatarPoser.TerrainBuilder;
using BEPUphysics.MathExtensions;

namespace AvatarPoser
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Draws a translucent panel with a framed progress bar on top of the menu background.
        /// Progress is the fraction iStep / totalSteps, with both cast to float so the division is
        /// not an integer division; for example iStep 4 of 16 gives 0.25.
        /// </summary>
        void DrawLoadingScreen(int iStep, Texture2D texMessage, float textAlpha)
        {
            Vector2 vMiddle = vScreen / 2 + new Vector2(0,0);
            float barWidth = 400;
            float barHeight = 150;
            float progWidth = 350;
            float progHeight = 50;
            float textHeightOff = -33;
            float barEdgeThickness = 2;
            float barAlpha = 0.1f;
            float barAlpha2 = 0.5f;
            // Background opacity follows menuDarkness, reduced by the 1.45 divisor.
            float fullAlpha = menuDarkness / 1.45f;

            Color cBar = new Color(0.5f, 0.5f, 0.5f, barAlpha);
            Color cBar2 = new Color(0.0f, 0.0f, 0.1f, barAlpha2);

            // The outline grows brighter with progress, and its alpha rises 1.5 times as fast. At
            // half progress the RGB is 0.5 and alpha is 0.75, and from two thirds onward alpha
            // reaches 1, because the float Color constructor clamps each channel to 0..1.
            Color cProg = new Color((float)iStep/(float)totalSteps, (float)iStep/(float)totalSteps, (float)iStep/(float)totalSteps,
                (float)iStep / (float)totalSteps * 1.5f);

            Color cProgDone = new Color(((float)iStep / (float)totalSteps), ((float)iStep / (float)totalSteps),
                ((float)iStep / (float)totalSteps), ((float)iStep / (float)totalSteps));

            Color cProgBack = new Color(1 - ((float)iStep / (float)totalSteps),1 - ((float)iStep / (float)totalSteps), 
                1- ((float)iStep / (float)totalSteps), 1- ((float)iStep / (float)totalSteps));

            // Immediate mode draws each sprite in call order, so the frame, panel, message and bar
            // layer in the order they are issued below.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            //menu bg
            spriteBatch.Draw(texMenuBG, vScreen / 2, null, Color.White * fullAlpha, 0f, texMenuBGO, 1f, SpriteEffects.None, 0.0f);

            // The panel frame is four stretched texWhite strips that are barEdgeThickness wide,
            // around the 400 by 150 area centred on vMiddle. The top and bottom strips are widened
            // by two thicknesses so they also cover the corners.
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, -barEdgeThickness) + new Vector2(-barWidth / 2, -barHeight / 2), null, cBar,
                0.0f, Vector2.Zero, new Vector2(barWidth + barEdgeThickness * 2, barEdgeThickness), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, 0) + new Vector2(-barWidth / 2, -barHeight / 2), null, cBar,
                0.0f, Vector2.Zero, new Vector2(barEdgeThickness, barHeight), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(0, 0) + new Vector2(barWidth / 2, -barHeight / 2), null, cBar,
                0.0f, Vector2.Zero, new Vector2(barEdgeThickness, barHeight), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, 0) + new Vector2(-barWidth / 2, barHeight / 2), null, cBar,
                0.0f, Vector2.Zero, new Vector2(barWidth + barEdgeThickness *2, barEdgeThickness), SpriteEffects.None, 0.0f);
            // Dark panel fill over the exact bar area, inside the frame strips.
            spriteBatch.Draw(texWhite, vMiddle - new Vector2(barWidth / 2, barHeight / 2), null, cBar2,
                0.0f, Vector2.Zero, new Vector2(barWidth, barHeight), SpriteEffects.None, 0.0f);

            // The message texture is centred on its own midpoint 33 pixels above screen centre,
            // faded by textAlpha.
            spriteBatch.Draw(texMessage, vMiddle + new Vector2(0, textHeightOff), null, Color.White * textAlpha, 
                0f, new Vector2(texMessage.Width / 2, texMessage.Height / 2), 1f, SpriteEffects.None, 0.0f);

            // Moves the centre down by progHeight / 2 + 5 = 30, so the 50-pixel progress bar sits
            // in the lower part of the 150-pixel panel, below the message.
            vMiddle += new Vector2(0, progHeight / 2 + 5);

            // Same four-strip frame as the panel, sized to the 350 by 50 progress bar and tinted
            // with cProg.
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, -barEdgeThickness) + new Vector2(-progWidth / 2, -progHeight / 2), null, cProg,
                0.0f, Vector2.Zero, new Vector2(progWidth + barEdgeThickness * 2, barEdgeThickness), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, 0) + new Vector2(-progWidth / 2, -progHeight / 2), null, cProg,
                0.0f, Vector2.Zero, new Vector2(barEdgeThickness, progHeight), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(0, 0) + new Vector2(progWidth / 2, -progHeight / 2), null, cProg,
                0.0f, Vector2.Zero, new Vector2(barEdgeThickness, progHeight), SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texWhite, vMiddle + new Vector2(-barEdgeThickness, 0) + new Vector2(-progWidth / 2, progHeight / 2), null, cProg,
                0.0f, Vector2.Zero, new Vector2(progWidth + barEdgeThickness * 2, barEdgeThickness), SpriteEffects.None, 0.0f);

            // Fill width is progWidth / totalSteps per step. With totalSteps 16 and iStep 4 it is
            // 350 / 16 * 4 = 87.5 pixels, starting at the bar's left edge.
            spriteBatch.Draw(texWhite, vMiddle - new Vector2(progWidth / 2, progHeight / 2), null, cProgDone,
                0.0f, Vector2.Zero, new Vector2((progWidth / totalSteps) * iStep, progHeight), SpriteEffects.None, 0.0f);
            
            spriteBatch.End();
        }

        /// <summary>
        /// Tears down per-player runtime state before a respawn, then either spawns the players at
        /// once or switches into starting-spot selection.
        /// </summary>
        public void ResetScene(float dt)
        {
            isPaused = false;
            // lastPaused is set to the same value as isPaused, so both start the new scene
            // unpaused.
            lastPaused = isPaused;

            if (numPlayers == 1)
            {
                // player entries are only non-null after an earlier LoadPlayer, so the first reset
                // skips camera and sound teardown for slots that do not exist yet.
                if (player[0] != null)
                {
                    // Chase mode is dropped because LoadPlayer replaces the actor that the camera
                    // follows.
                    bepu.Camera[0].DeactivateChaseCameraMode();

                    sndBoosterI[0].Volume = 0;

                    // A collection is forced after the old player references are released and
                    // before LoadPlayer allocates new actors.
                    System.GC.Collect();
                    pPart[0] = "";
                }
            }
            else
            {
                if (player[0] != null)
                {
                    bepu.Camera[0].DeactivateChaseCameraMode();

                    sndBoosterI[0].Volume = 0;
                    pPart[0] = "";
                }
                if (player[1] != null)
                {
                    bepu.Camera[1].DeactivateChaseCameraMode();

                    sndBoosterI[1].Volume = 0;
                    pPart[1] = "";
                }
                System.GC.Collect();
            }

            // hasStartingSpot is set by LoadTerrain once the menu is done. Without it, spawning
            // waits until a spot has been selected.
            if (hasStartingSpot)
            {
                LoadPlayer(dt);
            }
            else
            {
                isSelectingStartingSpot = true;
            }
        }

        /// <summary>
        /// Runs at most one build stage per call, so the work is spread across calls while
        /// DrawLoadingScreen can show progress between them. Every branch also needs
        /// Guide.IsVisible to be false, so loading stalls while the system guide overlay is open.
        /// </summary>
        public void LoadTerrain(GameTime gameTime, float dt)
        {
            if (gameTerrain != null && gameTerrain.isLoading)
            {
                if (!gameTerrain.isLoadPrepared && !Guide.IsVisible)
                {
                    // The first stage does no terrain work: it only resets the counter to 1 and
                    // marks the load as prepared. The fourteen stages after it each add one, so
                    // currentStep climbs from 1 to 15 by the time the LOD2 stage has run.
                    currentStep = 1;

                    gameTerrain.isLoadPrepared = true;
                }
                else if (!gameTerrain.isGenerated1 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    // The flags tested here are not set in this method, so the next stage is only
                    // chosen once the called terrain routine has changed its own flag.
                    gameTerrain.tGenerate1();
                }
                else if (!gameTerrain.isGenerated2 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tGenerate2();
                }
                else if (!gameTerrain.isGenerated3 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tGenerate3();
                }
                else if (!gameTerrain.isGenerated4 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tGenerate4();
                }
                else if (!gameTerrain.isShaped1 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tShape1();
                }
                else if (!gameTerrain.isShaped2 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tShape2();
                }
                else if (!gameTerrain.isShaped3 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tShape3();
                }
                else if (!gameTerrain.isShaped4 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tShape4();
                }
                else if (!gameTerrain.isAdded && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.tAdd();
                }
                else if (!gameTerrain.isMeshed1 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.LoadTerrainMeshP1();
                }
                else if (!gameTerrain.isMeshed2 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.LoadTerrainMeshP2();
                }
                else if (!gameTerrain.isMeshed3 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.LoadTerrainLOD0();
                }
                else if (!gameTerrain.isMeshed4 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.LoadTerrainLOD1();
                }
                else if (!gameTerrain.isMeshed5 && !Guide.IsVisible)
                {
                    currentStep += 1;

                    gameTerrain.LoadTerrainLOD2();
                    // Trees and sky are added in the same call as the last LOD, without a step of
                    // their own.
                    gameTerrain.AddTrees();

                    gameTerrain.LoadSky();
                }
                else if (!gameTerrain.isTerrainLoaded && !Guide.IsVisible)
                {
                    // Clearing isLoading makes later calls fall through the outer check and do
                    // nothing.
                    gameTerrain.isLoading = false;
                    gameTerrain.isTerrainLoaded = true;

                    // If the menu is already finished, the terrain is treated as having a starting
                    // spot and the players are spawned straight away through ResetScene.
                    if (menuDone)
                    {
                        hasStartingSpot = true;
                        isSelectingStartingSpot = false;
                        ResetScene(dt);
                    }
                }
            }
        }

        /// <summary>
        /// Used as the ray-cast filter in LoadPlayer. It accepts only broad-phase entries in the
        /// terrain's collision group, so the downward rays ignore actors and other bodies.
        /// </summary>
        bool RayCastFilter(BEPUphysics.BroadPhaseSystems.BroadPhaseEntry entry)
        {
            return entry.CollisionRules.Group == gameTerrain.gTerrain;
        }

        public void LoadPlayer(float dt)
        {
            hasStartedLevel[0] = false;
            hasStartedLevel[1] = false;

            canUseBooster[0] = false;
            canUseBooster[1] = false;

            float zOff = 10;

            // nullVector marks "no custom value". Without a custom value, each player falls back
            // to a default orientation of -45 degrees in the Y component.
            if (playerSOCustom[0] == nullVector)
            {
                playerSO = new Vector3(MathHelper.ToRadians(0), MathHelper.ToRadians(-45), MathHelper.ToRadians(0));
            }
            else
            {
                playerSO = playerSOCustom[0];
            }

            if (playerSOCustom[1] == nullVector)
            {
                player2SO = new Vector3(MathHelper.ToRadians(0), MathHelper.ToRadians(-45), MathHelper.ToRadians(0));
            }
            else
            {
                player2SO = playerSOCustom[1];
            }

            if (numPlayers == 1)
            {
                // The single player spawns at grid cell (xLength - 10, zLength - 10), and
                // heightData is indexed as [x, z].
                mx = gameTerrain.xLength - 10;
                my = gameTerrain.zLength - 10;
                gameTerrain.fmz = gameTerrain.heightData[mx, my];

                if (playerSPCustom[0] == nullVector)
                {
                    // Converts the grid cell to world space centred on the origin: (mx - xLength /
                    // 2) * xSpacing. For example, xLength 256, mx 246 and spacing 100 give (246 -
                    // 128) * 100 = 11800. Height is (fmz - 25) * terrainScaleY + 10, so fmz 40 and
                    // scale 2 give 40.
                    playerSP = new Vector3((mx - ((float)gameTerrain.xLength * 0.5f)) * gameTerrain.xSpacing,
                        gameTerrain.fmz * gameTerrain.terrainScaleY + zOff -25*gameTerrain.terrainScaleY,
                        (my - ((float)gameTerrain.zLength * 0.5f)) * gameTerrain.zSpacing);
                }
                else
                {
                    playerSP = playerSPCustom[0];
                }
                player[0] = new Actor(playerSP, playerSO, 0, playerIndex[0]);
                player[0].CreateActor();
            }
            else
            {
                // In split screen the two players are one cell apart on different axes: player 1
                // at (xLength - 11, zLength - 10) and player 2 at (xLength - 10, zLength - 11).
                // Each reads its own height sample.
                mx = gameTerrain.xLength - 11;
                my = gameTerrain.zLength - 10;
                gameTerrain.fmz = gameTerrain.heightData[mx, my];

                if (playerSPCustom[0] == nullVector)
                {
                    playerSP = new Vector3((mx - ((float)gameTerrain.xLength * 0.5f)) * gameTerrain.xSpacing,
                        gameTerrain.fmz * gameTerrain.terrainScaleY + zOff -25*gameTerrain.terrainScaleY,
                        (my - ((float)gameTerrain.zLength * 0.5f)) * gameTerrain.zSpacing);
                }
                else
                {
                    playerSP = playerSPCustom[0];
                }

                mx = gameTerrain.xLength - 10;
                my = gameTerrain.zLength - 11;
                gameTerrain.fmz = gameTerrain.heightData[mx, my];

                if (playerSPCustom[1] == nullVector)
                {
                    player2SP = new Vector3((mx - ((float)gameTerrain.xLength * 0.5f)) * gameTerrain.xSpacing,
                        gameTerrain.fmz * gameTerrain.terrainScaleY + zOff -25*gameTerrain.terrainScaleY,
                        (my - ((float)gameTerrain.zLength * 0.5f)) * gameTerrain.zSpacing);
                }
                else
                {
                    player2SP = playerSPCustom[1];
                }

                player[0] = new Actor(playerSP, playerSO, 0, playerIndex[0]);
                player[0].CreateActor();

                player[1] = new Actor(player2SP, player2SO, 1, playerIndex[1]);
                player[1].CreateActor();
            }

            // -9999 is the sentinel for "no saved camera distance". In that case the single-screen
            // or split-screen default distance from bepu is used.
            float camDist;
            float camDist2;
            if (numPlayers == 1)
            {
                if (playerCameraDistance[0] != -9999)
                {
                    camDist = playerCameraDistance[0];
                }
                else
                {
                    camDist = bepu.normalCameraDistance;
                }
                if (playerCameraDistance[1] != -9999)
                {
                    camDist2 = playerCameraDistance[1];
                }
                else
                {
                    camDist2 = bepu.normalCameraDistance;
                }
            }
            else
            {
                if (playerCameraDistance[0] != -9999)
                {
                    camDist = playerCameraDistance[0];
                }
                else
                {
                    camDist = bepu.normalCameraDistance2;
                }
                if (playerCameraDistance[1] != -9999)
                {
                    camDist2 = playerCameraDistance[1];
                }
                else
                {
                    camDist2 = bepu.normalCameraDistance2;
                }
            }

            // Before the menu is done, camera 0 is built exactly as in single player. In split
            // screen each camera's aspect uses half of vpDefault.Width, for example 1280 / 2 /
            // 720, and the far plane comes from viewDistXBOX2.
            if (!menuDone)
            {
                // The start position rotates (0, 0, -camDist) by the default yaw and pitch, which
                // places the camera camDist units from the origin.
                bepu.Camera[0] = new Camera(
                0, Vector3.Transform(new Vector3(0, 0, -camDist), Matrix.CreateFromYawPitchRoll(bepu.normalCameraYaw, bepu.normalCameraPitch, 0)), 100.0f,
                bepu.normalCameraPitch, bepu.normalCameraYaw, Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4.0f, (float)vpDefault.Width / (float)graphics.GraphicsDevice.Viewport.Height, .25f, (float)viewDistXBOX));
            }
            else if (numPlayers == 1)
            {
                bepu.Camera[0] = new Camera(
                0, Vector3.Transform(new Vector3(0, 0, -camDist), Matrix.CreateFromYawPitchRoll(bepu.normalCameraYaw, bepu.normalCameraPitch, 0)), 100.0f,
                bepu.normalCameraPitch, bepu.normalCameraYaw, Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4.0f, (float)vpDefault.Width / (float)graphics.GraphicsDevice.Viewport.Height, .25f, (float)viewDistXBOX));
            }
            else
            {
                bepu.Camera[0] = new Camera(
                0, Vector3.Transform(new Vector3(0, 0, -camDist), Matrix.CreateFromYawPitchRoll(bepu.normalCameraYaw, bepu.normalCameraPitch, 0)), 100.0f,
                bepu.normalCameraPitch, bepu.normalCameraYaw, Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4.0f, (float)vpDefault.Width / 2 / (float)graphics.GraphicsDevice.Viewport.Height, .25f, (float)viewDistXBOX2));

                bepu.Camera[1] = new Camera(
                1, Vector3.Transform(new Vector3(0, 0, -camDist2), Matrix.CreateFromYawPitchRoll(bepu.normalCameraYaw, bepu.normalCameraPitch, 0)), 100.0f,
                bepu.normalCameraPitch, bepu.normalCameraYaw, Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4.0f, (float)vpDefault.Width / 2 / (float)graphics.GraphicsDevice.Viewport.Height, .25f, (float)viewDistXBOX2));
            }

            // The single-player chase target has no vertical offset. Split screen raises it by
            // normalCameraYOffset2.
            float camYOff = 0;
            if (numPlayers == 1)
            {
                bepu.Camera[0].Yaw = bepu.normalCameraYaw;
                bepu.Camera[0].Pitch = bepu.normalCameraPitch;
                bepu.isChaseCamera[0] = true;
                if (playerCameraDistance[0] != -9999)
                {
                    bepu.Camera[0].ActivateChaseCameraMode(player[0].Bones[0].bEntity, Vector3.Up * camYOff, false, playerCameraDistance[0]);
                }
                else
                {
                    bepu.Camera[0].ActivateChaseCameraMode(player[0].Bones[0].bEntity, Vector3.Up * camYOff, false, bepu.normalCameraDistance);
                    // Writes the default back, so later resets find a real distance instead of the
                    // -9999 sentinel and keep the same zoom.
                    playerCameraDistance[0] = bepu.normalCameraDistance;
                }
            }
            else
            {
                bepu.Camera[0].Yaw = bepu.normalCameraYaw;
                bepu.Camera[0].Pitch = bepu.normalCameraPitch;
                bepu.isChaseCamera[0] = true;
                if (playerCameraDistance[0] != -9999)
                {
                    bepu.Camera[0].ActivateChaseCameraMode(player[0].Bones[0].bEntity, Vector3.Up * bepu.normalCameraYOffset2, false, playerCameraDistance[0]);
                }
                else
                {
                    bepu.Camera[0].ActivateChaseCameraMode(player[0].Bones[0].bEntity, Vector3.Up * bepu.normalCameraYOffset2, false, bepu.normalCameraDistance2);
                    playerCameraDistance[0] = bepu.normalCameraDistance2;
                }

                bepu.Camera[1].Yaw = bepu.normalCameraYaw;
                bepu.Camera[1].Pitch = bepu.normalCameraPitch;
                bepu.isChaseCamera[1] = true;
                if (playerCameraDistance[1] != -9999)
                {
                    bepu.Camera[1].ActivateChaseCameraMode(player[1].Bones[0].bEntity, Vector3.Up * bepu.normalCameraYOffset2, false, playerCameraDistance[1]);
                }
                else
                {
                    bepu.Camera[1].ActivateChaseCameraMode(player[1].Bones[0].bEntity, Vector3.Up * bepu.normalCameraYOffset2, false, bepu.normalCameraDistance2);
                    playerCameraDistance[1] = bepu.normalCameraDistance2;
                }
            }


            // One update is run before the path is built, so camera 0 has moved into chase
            // position. The path's final point below uses that position.
            player[0].Update(dt, gps[0], lastGPS[0]);
            bepu.Camera[0].Update(dt, gps[0]);

            List<Vector3> nPath = new List<Vector3>();

            // The filter delegate is stored in rayCastFilter so that RayCast can take it in the
            // loop below.
            rayCastFilter = new Func<BEPUphysics.BroadPhaseSystems.BroadPhaseEntry, bool>(RayCastFilter);

            BEPUphysics.RayCastResult rayCastResult;

            // The path starts 1000 units inside the terrain's minimum x/z corner at height 0. It
            // ends 100 units above bone 3 of player 0.
            Vector3 vPathStart = new Vector3(-((gameTerrain.xLength * gameTerrain.xSpacing) / 2) + 1000,0, -((gameTerrain.zLength * gameTerrain.zSpacing) / 2) + 1000);
            Vector3 vPathEnd = player[0].Bones[3].bEntity.Position + Vector3.Up * 100;
            // i advances in steps of 1/6 and stops before reaching 1, so the points sampled run
            // from the start toward the end but not at the end itself.
            float interSteps = 6;

            float curDist1 = Vector3.Distance(vPathStart, vPathEnd);

            Vector3 pathPoint;
            float i = 0;
            while (i < 1)
            {
                pathPoint = Vector3.Lerp(vPathStart, vPathEnd, i);
                // A ray is cast straight down from 50000 units above each sample, up to 500000
                // units long, and hits only terrain. A miss adds no point, so the path can have
                // fewer points than samples.
                if (bepu.Space.RayCast(new Ray(pathPoint + Vector3.Up * 50000,Vector3.Down), 500000.0f, rayCastFilter, out rayCastResult))
                {
                    if (numPlayers == 1)
                    {
                        // Hit points are raised 2500 units for one player or 1500 for split
                        // screen, so the intro path flies above the ground.
                        nPath.Add(rayCastResult.HitData.Location + Vector3.Up * 2500);
                    }
                    else
                    {
                        nPath.Add(rayCastResult.HitData.Location + Vector3.Up *1500);
                    }
                }
                i += (1 / interSteps);
            }

            // The last three points are lifted further to shape the descent toward the player.
            // This needs at least three ray hits, because with fewer the indexes become negative
            // and List throws.
            if (numPlayers == 1)
            {
                nPath[nPath.Count-3] = nPath[nPath.Count-3] + Vector3.Up * 1000;
                nPath[nPath.Count-2] = nPath[nPath.Count-2] + Vector3.Up * 1500;
                nPath[nPath.Count-1] = nPath[nPath.Count-1] + Vector3.Up * 500;
            }
            else
            {
                nPath[nPath.Count-3] = nPath[nPath.Count-3] + Vector3.Up * 500;
                nPath[nPath.Count-2] = nPath[nPath.Count-2] + Vector3.Up * 1000;
                nPath[nPath.Count-1] = nPath[nPath.Count-1] + Vector3.Up * 800;
            }


            // The final point is just above camera 0's chase position, so the fly-in ends where
            // the gameplay camera starts.
            nPath.Add(bepu.Camera[0].Position + Vector3.Up * 10);

            gameTerrain.TreesBackward();

            Matrix projectionPath;

            // The intro projection uses the full viewport aspect. Its far plane is viewDistPC for
            // one player or a fixed 7000 in split screen.
            if (numPlayers == 1)
            {
                projectionPath = Matrix.CreatePerspectiveFieldOfView((float)System.Math.PI / 4.0f, (float)graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height, 0.25f, (float)viewDistPC);
            }
            else
            {
                projectionPath = Matrix.CreatePerspectiveFieldOfView((float)System.Math.PI / 4.0f, (float)graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height, 0.25f, (float)7000);
            }
            // The intro camera gets the path, the projection and player 0's root-bone position,
            // and StartCamera starts it right away.
            introCamera = new IntroCamera(30 / 1f, nPath, 100, player[0].Bones[0].bEntity.Position,
                MathHelper.ToRadians(15), projectionPath);

            introCamera.StartCamera();
        }

        /// <summary>
        /// Static exit path: it restores default BEPUphysics settings on the space before disposing
        /// it, then raises the doExit flag.
        /// </summary>
        public static void ExitGame()
        {
            if (bepu != null)
            {
                ConfigurationHelper.ApplyDefaultSettings(bepu.Space);
                bepu.Space.Dispose();
            }
            doExit = true;
        }

        /// <summary>
        /// Exit event handler that does the same settings restore and disposal as ExitGame, but
        /// leaves doExit untouched. Both skip the physics work when bepu is null.
        /// </summary>
        void DemosGameExiting(object sender, EventArgs e)
        {
            if (bepu != null)
            {
                ConfigurationHelper.ApplyDefaultSettings(bepu.Space);
                bepu.Space.Dispose();
            }
        }

        protected override void UnloadContent()
        {
        }

        public void CenterMouse()
        {

        }

        /// <summary>
        /// Returns true only when a gamer is signed in at pIndex, has the purchase-content
        /// privilege and is signed in to Live. The SignedInGamers indexer yields null when nobody
        /// is signed in at that index, which gives false.
        /// </summary>
        public static bool CanPurchaseContent(PlayerIndex pIndex)
        {
            bool canPurchase = false;
            SignedInGamer signedInGamer = Gamer.SignedInGamers[pIndex];
            if (signedInGamer != null && signedInGamer.Privileges.AllowPurchaseContent && signedInGamer.IsSignedInToLive)
            {
                canPurchase = true;
            }
            return canPurchase;
        }
    }
}
