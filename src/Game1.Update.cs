/*
 * Advances the whole game by one frame, driven by a chain of flags and nullable screen objects
 * that the rest of the class also reads and sets. While the menu avatar is still loading, it does
 * nothing else; after that it polls the gamepads, pauses on pad loss, the system guide or Start,
 * updates avatars and players, runs the start countdown and the two-player X/Y votes, then hands
 * the frame to exactly one screen or level stage. Level teardown runs on the doMainMenu and
 * doNewLevel flags. Physics bone orientations are then copied into avatar bone matrices. This
 * frame's pad states are saved last, because every press check above compares gps with lastGPS.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using BEPUphysics;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Entities;
using BEPUphysics.CollisionTests;
using BEPUphysics.CollisionTests.CollisionAlgorithms.GJK;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Materials;
using BEPUphysics.ResourceManagement;
using AvatarPoser.BEPUSystems;
using AvatarPoser.TerrainBuilder;
using AvatarPoser.Menu_Classes;

using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.BroadPhaseSystems;

using BEPUphysics.PositionUpdating;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Vector3 = Microsoft.Xna.Framework.Vector3;

#endregion //End of Using Directives

namespace AvatarPoser
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Elapsed seconds since the last frame, about 0.0167 at 60 frames per second; avatars,
            // players, the countdown timer and the physics step all take this value.
            float timeToUpdate = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Gate for the first frames. Until the menu avatar reports it is loaded, the frame
            // only animates that avatar and returns early, so no pads are polled, no screen runs
            // and lastGPS is not refreshed.
            if (menuAvatar != null && !hasDoneSplash)
            {
                if (!menuAvatar.isAvatarLoaded && !hasDoneSplash)
                {
                    // base.Update is still called before the early return, so XNA game components
                    // keep updating while the avatar loads.
                    menuAvatar.Update(timeToUpdate);
                    base.Update(gameTime);
                    return;
                }
                else if (menuAvatar.isAvatarLoaded && !hasDoneSplash)
                {
                    // Setting hasDoneSplash makes this whole gate false from now on, so the splash
                    // sequence is created exactly once.
                    hasDoneSplash = true;
                    splashScreens = new SplashScreens();
                }
            }
            // The pads are only polled while the system guide is hidden; while it is shown, the
            // else branch can pause the game instead.
            if (!Guide.IsVisible)
            {
                if (numPlayers == 1)
                {
                    // gps[0] is refreshed only while the pad is connected, so after a disconnect
                    // it keeps the last state it read and players are not fed an empty state.
                    pIsConnected[0] = GamePad.GetState(playerIndex[0]).IsConnected;
                    if (pIsConnected[0])
                    {
                        gps[0] = GamePad.GetState(playerIndex[0]);
                    }
                    // A pad that drops out after the menu is done pauses the game once; the
                    // !isPaused check stops a new PauseScreen from being built on every later
                    // frame.
                    if (!pIsConnected[0] && menuDone && !isPaused)
                    {
                        isPaused = true;
                        // The pause sequence used throughout copies the six live bloom values into
                        // preset slot 13 and then applies slot 13, so the picture looks the same
                        // on pause but the active preset index is now 13.
                        bloomSettingsIndex = 13;
                        BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                        BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                        BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                        BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                        BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                        BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                        bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                        // The PauseScreen gets the index of the pad that caused the pause: 0 here,
                        // 1 where player two's pad is lost.
                        ps = new PauseScreen(0);
                    }
                }
                else
                {
                    // Any player count other than 1 takes this branch, which polls and checks both
                    // pads the same way as the single-player branch.
                    pIsConnected[0] = GamePad.GetState(playerIndex[0]).IsConnected;
                    if (pIsConnected[0])
                    {
                        gps[0] = GamePad.GetState(playerIndex[0]);
                    }
                    if (!pIsConnected[0] && menuDone && !isPaused)
                    {
                        isPaused = true;
                        bloomSettingsIndex = 13;
                        BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                        BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                        BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                        BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                        BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                        BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                        bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                        ps = new PauseScreen(0);
                    }
                    pIsConnected[1] = GamePad.GetState(playerIndex[1]).IsConnected;
                    if (pIsConnected[1])
                    {
                        gps[1] = GamePad.GetState(playerIndex[1]);
                    }
                    // If both pads drop in the same frame, pad 0 pauses first and sets isPaused,
                    // so this check fails and the screen stays tied to index 0.
                    if (!pIsConnected[1] && menuDone && !isPaused)
                    {
                        isPaused = true;
                        bloomSettingsIndex = 13;
                        BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                        BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                        BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                        BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                        BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                        BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                        bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                        ps = new PauseScreen(1);
                    }
                }
            }
            else
            {
                // With the guide open, the game pauses only once the terrain exists and has loaded
                // and no pause screen is already up; lastPaused is set here too, unlike the other
                // pause paths.
                if (!isPaused && gameTerrain != null && gameTerrain.isTerrainLoaded && menuDone && ps == null)
                {
                    lastPaused = true;
                    isPaused = true;
                    bloomSettingsIndex = 13;
                    BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                    BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                    BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                    BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                    BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                    BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                    bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                    ps = new PauseScreen(0);
                }
            }

            // All four avatar slots are animated every frame, paused or not; empty slots are
            // skipped.
            if (avatars[0] != null)
                avatars[0].Update(timeToUpdate);
            if (avatars[1] != null)
                avatars[1].Update(timeToUpdate);
            if (avatars[2] != null)
                avatars[2].Update(timeToUpdate);
            if (avatars[3] != null)
                avatars[3].Update(timeToUpdate);

            // The menu avatar animates only until the menu is done.
            if (menuAvatar != null && !menuDone)
                menuAvatar.Update(timeToUpdate);

            // All gameplay input below, including pausing, the countdown, the intro camera and the
            // pause screen's own update, runs only when player one exists, no start spot is being
            // chosen and the menu is done.
            if (player[0] != null && !isSelectingStartingSpot && menuDone)
            {
                // Players get both the current and the previous pad state so they can detect
                // presses, and they freeze while paused.
                if (numPlayers == 1 && !isPaused)
                {
                    player[0].Update(timeToUpdate, gps[0], lastGPS[0]);
                }
                else if (numPlayers == 2 && !isPaused)
                {
                    player[0].Update(timeToUpdate, gps[0], lastGPS[0]);
                    if (player[1] != null)
                    {
                        player[1].Update(timeToUpdate, gps[1], lastGPS[1]);
                    }
                }

                if (menuDone && !isPaused)
                {
                    if (numPlayers == 1)
                    {
                        // The countdown arms once every active player is ready and no one has
                        // started the level; in two-player mode both players must satisfy both
                        // flags.
                        if (!hasStartedCountdown && !hasStartedLevel[0] && isReadyToStart[0])
                        {
                            hasStartedCountdown = true;
                            // countdownTick starts at 1 on this path, so the countdown has one
                            // beat: after 0.75 seconds it drops to 0 and the level starts.
                            countdownTick = 1;
                            countdownTimer = 0.0f;
                        }
                    }
                    else
                    {
                        if (!hasStartedCountdown && !hasStartedLevel[0] && !hasStartedLevel[1] && isReadyToStart[0] && isReadyToStart[1])
                        {
                            hasStartedCountdown = true;
                            countdownTick = 1;
                            countdownTimer = 0.0f;
                        }
                    }
                }

                // First countdown frame only, found by comparing with last frame's flag: restart
                // the number's fade and scale and play the tick sound.
                if (hasStartedCountdown && !lastHasStartedCountdown && !isPaused)
                {
                    countdownFade = 2.0f;
                    countdownScale = 0.0f;
                    sndMenuBack.Play();
                }
                // Every later countdown frame adds elapsed time. The two checks never both run in
                // one frame, because lastHasStartedCountdown is only brought up to date below.
                if (hasStartedCountdown && lastHasStartedCountdown && !isPaused)
                {
                    countdownTimer += timeToUpdate;
                    // At 60 frames per second it takes about 45 frames to reach 0.75 seconds. Each
                    // beat resets the timer and the number animation. It plays the tick sound
                    // while beats remain and the explosion sound at half volume on the final beat.
                    if (countdownTimer >= 0.75f)
                    {
                        countdownTick--;
                        countdownTimer = 0.0f;
                        countdownFade = 2.0f;
                        countdownScale = 0.0f;
                        if (countdownTick > 0)
                            sndMenuBack.Play();
                        else
                            sndExplode[0].Play(0.5f, 1.0f, 0.0f);
                    }
                    // With an amount of 0.2, MathHelper.SmoothStep uses the factor 0.2²·(3−2·0.2)
                    // = 0.104, so the start-spot marker loses about 10.4% of its remaining fade
                    // each countdown frame.
                    startSpotFade = MathHelper.SmoothStep(startSpotFade, 0.0f, 0.2f);
                }
                // When the last beat has passed, the countdown stops and every active player
                // starts together. Ready flags are cleared so the countdown cannot arm again
                // straight away.
                if (hasStartedCountdown && countdownTick == 0 && !isPaused)
                {
                    hasStartedCountdown = false;
                    if (numPlayers == 1)
                    {
                        player[0].StartLevel();
                        isReadyToStart[0] = false;
                    }
                    else
                    {
                        player[0].StartLevel();
                        player[1].StartLevel();
                        isReadyToStart[0] = false;
                        isReadyToStart[1] = false;
                    }
                }
                // The fade aims at −0.1 rather than 0 so that it actually crosses zero and this
                // block stops running. With an amount of 0.1 the factor is 0.028 per frame, so the
                // fade falls from 2.0 below zero in roughly 107 frames at 60 frames per second,
                // while the scale grows toward 1 at the same rate.
                if (countdownFade > 0.0f && !isPaused)
                {
                    countdownFade = MathHelper.SmoothStep(countdownFade, -0.1f, 0.1f);
                    countdownScale = MathHelper.SmoothStep(countdownScale, 1.0f, 0.1f);
                }
                // Stored after all countdown checks so the first-frame test above sees the
                // previous frame's value next time.
                lastHasStartedCountdown = hasStartedCountdown;

                // Once both players have started, leaving for the main menu (X) or restarting (Y)
                // needs both players: one holds the button and the other then presses it.
                if (numPlayers == 2 && !isPaused && player[0] != null && player[1] != null
                    && hasStartedLevel[0] == true && hasStartedLevel[1] == true)
                {
                    // The first pad to hold the button claims downXPlayer, and the claim stays
                    // while that pad holds it. Only when both pads release the button does it
                    // return to −1; the Y votes below work the same way.
                    if (gps[0].IsButtonDown(Buttons.X) && downXPlayer == -1)
                        downXPlayer = 0;
                    else if (gps[1].IsButtonDown(Buttons.X) && downXPlayer == -1)
                        downXPlayer = 1;
                    else if (gps[0].IsButtonUp(Buttons.X) && gps[1].IsButtonUp(Buttons.X))
                        downXPlayer = -1;

                    if (gps[0].IsButtonDown(Buttons.Y) && downYPlayer == -1)
                        downYPlayer = 0;
                    else if (gps[1].IsButtonDown(Buttons.Y) && downYPlayer == -1)
                        downYPlayer = 1;
                    else if (gps[0].IsButtonUp(Buttons.Y) && gps[1].IsButtonUp(Buttons.Y))
                        downYPlayer = -1;
                    // While player one holds X, a fresh press by player two, down now and up last
                    // frame, confirms. This resets both fades and vote states and the winner, and
                    // flags the return to the main menu for the teardown below.
                    if (downXPlayer == 0)
                    {
                        if (gps[1].IsButtonDown(Buttons.X) && lastGPS[1].IsButtonUp(Buttons.X))
                        {
                            doMainMenu = true;
                            player[0].xFade = 0.0f;
                            player[0].yFade = 0.0f;
                            player[1].xFade = 0.0f;
                            player[1].yFade = 0.0f;
                            downXPlayer = -1;
                            downYPlayer = -1;
                            winner = -1;
                        }
                    }
                    else if (downXPlayer == 1)
                    {
                        if (gps[0].IsButtonDown(Buttons.X) && lastGPS[0].IsButtonUp(Buttons.X))
                        {
                            doMainMenu = true;
                            player[0].xFade = 0.0f;
                            player[0].yFade = 0.0f;
                            player[1].xFade = 0.0f;
                            player[1].yFade = 0.0f;
                            downXPlayer = -1;
                            downYPlayer = -1;
                            winner = -1;
                        }
                    }
                    // The Y vote confirms the same way but resets both players in place instead of
                    // leaving the level.
                    if (downYPlayer == 0)
                    {
                        if (gps[1].IsButtonDown(Buttons.Y) && lastGPS[1].IsButtonUp(Buttons.Y))
                        {
                            player[0].ResetPlayer();
                            player[1].ResetPlayer();
                            player[0].xFade = 0.0f;
                            player[0].yFade = 0.0f;
                            player[1].xFade = 0.0f;
                            player[1].yFade = 0.0f;
                            downXPlayer = -1;
                            downYPlayer = -1;
                            winner = -1;
                        }
                    }
                    else if (downYPlayer == 1)
                    {
                        if (gps[0].IsButtonDown(Buttons.Y) && lastGPS[0].IsButtonUp(Buttons.Y))
                        {
                            player[0].ResetPlayer();
                            player[1].ResetPlayer();
                            player[0].xFade = 0.0f;
                            player[0].yFade = 0.0f;
                            player[1].xFade = 0.0f;
                            player[1].yFade = 0.0f;
                            downXPlayer = -1;
                            downYPlayer = -1;
                            winner = -1;
                        }
                    }

                    // Vote feedback: the holder's X fade eases toward 0.8 with factor 0.156 per
                    // frame (amount 0.25), and the other player's toward 0.6 with factor 0.028
                    // (amount 0.1).
                    if (downXPlayer != -1)
                    {
                        if (downXPlayer == 0)
                        {
                            player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.8f, 0.25f);
                            player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.6f, 0.1f);
                        }
                        else if (downXPlayer == 1)
                        {
                            player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.6f, 0.1f);
                            player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.8f, 0.25f);
                        }
                    }
                    else
                    {
                        // With no vote active, the winner's fade settles at 0.3, a dead player's
                        // also at 0.3 and a living non-winner's at 0. Winner values other than −1,
                        // 0 and 1 leave the fades unchanged.
                        if (winner == 0)
                        {
                            player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.3f, 0.1f);
                            if (!player[1].isDead)
                                player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.0f, 0.1f);
                            else
                                player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.3f, 0.1f);
                        }
                        else if (winner == 1)
                        {
                            if (!player[0].isDead)
                                player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.0f, 0.1f);
                            else
                                player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.3f, 0.1f);
                            player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.3f, 0.1f);
                        }
                        else if (winner == -1)
                        {
                            if (!player[0].isDead)
                                player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.0f, 0.1f);
                            else
                                player[0].xFade = MathHelper.SmoothStep(player[0].xFade, 0.3f, 0.1f);
                            if (!player[1].isDead)
                                player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.0f, 0.1f);
                            else
                                player[1].xFade = MathHelper.SmoothStep(player[1].xFade, 0.3f, 0.1f);
                        }
                    }
                    if (downYPlayer != -1)
                    {
                        if (downYPlayer == 0)
                        {
                            player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.8f, 0.25f);
                            player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.6f, 0.1f);
                        }
                        else if (downYPlayer == 1)
                        {
                            player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.6f, 0.1f);
                            player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.8f, 0.25f);
                        }
                    }
                    else
                    {
                        if (winner == 0)
                        {
                            player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.3f, 0.1f);
                            if (!player[1].isDead)
                                player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.0f, 0.1f);
                            else
                                player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.3f, 0.1f);
                        }
                        else if (winner == 1)
                        {
                            if (!player[0].isDead)
                                player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.0f, 0.1f);
                            else
                                player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.3f, 0.1f);
                            player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.3f, 0.1f);
                        }
                        else if (winner == -1)
                        {
                            if (!player[0].isDead)
                                player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.0f, 0.1f);
                            else
                                player[0].yFade = MathHelper.SmoothStep(player[0].yFade, 0.3f, 0.1f);
                            if (!player[1].isDead)
                                player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.0f, 0.1f);
                            else
                                player[1].yFade = MathHelper.SmoothStep(player[1].yFade, 0.3f, 0.1f);
                        }
                    }
                }

                // Start pauses the game only when no intro camera is running; during the intro,
                // Start skips the intro instead.
                if (introCamera == null)
                {
                    if (numPlayers == 1)
                    {
                        if (gps[0].IsButtonDown(Buttons.Start) && lastGPS[0].IsButtonUp(Buttons.Start) && !isPaused)
                        {
                            isPaused = true;
                            bloomSettingsIndex = 13;
                            BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                            BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                            BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                            BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                            BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                            BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                            bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                            ps = new PauseScreen(0);
                        }
                    }
                    else
                    {
                        // Player one's Start is tested first. If it is pressed while already
                        // paused, the else-if for player two is skipped that frame.
                        if (gps[0].IsButtonDown(Buttons.Start) && lastGPS[0].IsButtonUp(Buttons.Start))
                        {
                            if (!isPaused)
                            {
                                isPaused = true;
                                bloomSettingsIndex = 13;
                                BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                                BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                                BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                                BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                                BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                                BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                                bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                                ps = new PauseScreen(0);
                            }
                        }
                        else if (gps[1].IsButtonDown(Buttons.Start) && lastGPS[1].IsButtonUp(Buttons.Start) && !isPaused)
                        {
                            isPaused = true;
                            bloomSettingsIndex = 13;
                            BloomSettings.PresetSettings[13].BaseIntensity = bloom.Settings.BaseIntensity;
                            BloomSettings.PresetSettings[13].BaseSaturation = bloom.Settings.BaseSaturation;
                            BloomSettings.PresetSettings[13].BloomIntensity = bloom.Settings.BloomIntensity;
                            BloomSettings.PresetSettings[13].BloomSaturation = bloom.Settings.BloomSaturation;
                            BloomSettings.PresetSettings[13].BloomThreshold = bloom.Settings.BloomThreshold;
                            BloomSettings.PresetSettings[13].BlurAmount = bloom.Settings.BlurAmount;
                            bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                            ps = new PauseScreen(1);
                        }
                    }
                }
                else
                {
                    // During the intro, a fresh press of Start, A or B on pad 0 ends the intro
                    // camera early and moves the trees forward, the same cleanup as when the intro
                    // finishes.
                    if (gps[0].IsButtonDown(Buttons.Start) && lastGPS[0].IsButtonUp(Buttons.Start)
                        || (gps[0].IsButtonDown(Buttons.A) && lastGPS[0].IsButtonUp(Buttons.A)
                        || gps[0].IsButtonDown(Buttons.B) && lastGPS[0].IsButtonUp(Buttons.B)))
                    {
                        introCamera.Dispose();
                        gameTerrain.TreesForward();
                        introCamera = null;
                    }
                }

                // While paused, the board and booster sounds lose 25% of their volume per frame
                // through a linear Lerp. Brightness moves 2.5% toward menuDarkness, and the pause
                // screen gets its update only here.
                if (isPaused)
                {
                    sndBoardI[0].Volume = MathHelper.Lerp(sndBoardI[0].Volume, 0.0f, 0.25f);
                    sndBoardI[1].Volume = MathHelper.Lerp(sndBoardI[1].Volume, 0.0f, 0.25f);
                    sndBoosterI[0].Volume = MathHelper.Lerp(sndBoosterI[0].Volume, 0.0f, 0.25f);
                    sndBoosterI[1].Volume = MathHelper.Lerp(sndBoosterI[1].Volume, 0.0f, 0.25f);
                    gBrightness = MathHelper.Lerp(gBrightness, menuDarkness, 0.025f);
                    if (ps != null)
                        ps.Update(gameTime);
                }
                else
                {
                    // Unpausing uses SmoothStep with amount 0.5, a factor of exactly 0.5, so
                    // brightness halves its distance to 1.0 each frame: 0.3 becomes 0.65, then
                    // 0.825.
                    gBrightness = MathHelper.SmoothStep(gBrightness, 1.0f, 0.5f);
                }

                lastPaused = isPaused;

                if (bepu != null && numPlayers == 1 && menuDone && player[0] != null)
                {
                    // In single-player, a fresh Y press restarts the run only when the player is
                    // dead, or alive and finished.
                    if (gps[0].IsButtonDown(Buttons.Y) && lastGPS[0].IsButtonUp(Buttons.Y) && player[0].isDead)
                    {
                        player[0].ResetPlayer();
                    }
                    if (gps[0].IsButtonDown(Buttons.Y) && lastGPS[0].IsButtonUp(Buttons.Y) && !player[0].isDead
                        && player[0].isFinished)
                    {
                        player[0].ResetPlayer();
                    }
                    // X returns to the main menu only once the player is dead or finished, so it
                    // cannot interrupt a run in progress.
                    if (gps[0].IsButtonDown(Buttons.X) && lastGPS[0].IsButtonUp(Buttons.X))
                    {
                        if (player[0].isDead || player[0].isFinished)
                            doMainMenu = true;
                    }
                    // While downTimeY is above 2.0 and the player is alive, the player is reset on
                    // every frame that stays true.
                    if (downTimeY > 2.0f && !player[0].isDead)
                    {
                        player[0].ResetPlayer();
                    }
                }

                if (introCamera != null)
                {
                    if (introCamera.isRunning)
                        introCamera.Update(timeToUpdate);
                    // The intro camera is torn down only after it has started and then stopped;
                    // hasStarted keeps it from being disposed before its first run.
                    if (!introCamera.isRunning && introCamera.hasStarted)
                    {
                        introCamera.Dispose();
                        introCamera = null;
                        gameTerrain.TreesForward();
                    }
                }
            }
            // Exactly one branch of this chain runs each frame, in priority order: splash, title,
            // main menu, controls, exit, level select, building physics, building terrain, then
            // running the level.
            if (splashScreens != null)
            {
                splashScreens.Update(gameTime);
            }
            else if (titleScreen != null)
            {
                titleScreen.Update(gameTime);
                if (sndMusic1I.State != SoundState.Playing)
                {
                    // Each menu screen keeps the music looping: if the instance is not playing, it
                    // is stopped at once and played again from the start.
                    sndMusic1I.Stop(true);
                    sndMusic1I.Play();
                }
                // Music volume rises only while below 0.5, at a SmoothStep factor of 0.104 of the
                // remaining distance per frame, so it approaches but does not pass 0.5.
                if (sndMusic1I.Volume < 0.5f)
                {
                    sndMusic1I.Volume = MathHelper.SmoothStep(sndMusic1I.Volume, 0.5f, 0.2f);
                }
            }
            else if (menuScreen != null)
            {
                menuScreen.Update(gameTime);
                if (sndMusic1I.State != SoundState.Playing)
                {
                    sndMusic1I.Stop(true);
                    sndMusic1I.Play();
                }
                if (sndMusic1I.Volume < 0.5f)
                {
                    sndMusic1I.Volume = MathHelper.SmoothStep(sndMusic1I.Volume, 0.5f, 0.2f);
                }
            }
            else if (controlsScreen != null)
            {
                controlsScreen.Update(gameTime);
                if (sndMusic1I.State != SoundState.Playing)
                {
                    sndMusic1I.Stop(true);
                    sndMusic1I.Play();
                }
                if (sndMusic1I.Volume < 0.5f)
                {
                    sndMusic1I.Volume = MathHelper.SmoothStep(sndMusic1I.Volume, 0.5f, 0.2f);
                }
            }
            else if (exitScreen != null)
            {
                exitScreen.Update(gameTime);
                if (sndMusic1I.State != SoundState.Playing)
                {
                    sndMusic1I.Stop(true);
                    sndMusic1I.Play();
                }
                if (sndMusic1I.Volume < 0.5f)
                {
                    sndMusic1I.Volume = MathHelper.SmoothStep(sndMusic1I.Volume, 0.5f, 0.2f);
                }
            }
            else if (levelSelectScreen != null)
            {
                levelSelectScreen.Update(gameTime);
                if (sndMusic1I.State != SoundState.Playing)
                {
                    sndMusic1I.Stop(true);
                    sndMusic1I.Play();
                }
                if (sndMusic1I.Volume < 0.5f)
                {
                    sndMusic1I.Volume = MathHelper.SmoothStep(sndMusic1I.Volume, 0.5f, 0.2f);
                }
            }
            else if (menuDone && bepu == null)
            {
                // The physics system is built in one frame and the terrain on a later frame,
                // because this else-if chain runs only one stage per frame.
                bepu = new BEPUSystem(Content);
                bepu.tr = (1f / 60f);
            }
            else if (menuDone && gameTerrain == null)
            {
                // The custom spawn position and orientation are cleared to nullVector and both
                // camera distances set to −9999 before the terrain is built, the same values the
                // teardowns set.
                playerSOCustom[0] = nullVector;
                playerSPCustom[0] = nullVector;
                playerCameraDistance[0] = -9999.0f;
                playerSOCustom[1] = nullVector;
                playerSPCustom[1] = nullVector;
                playerCameraDistance[1] = -9999.0f;
                // In trial mode, trialSeed1 is always used instead of terrainSeed, so a new seed
                // chosen in doNewLevel has no effect on trial builds.
                if (!Guide.IsTrialMode)
                    gameTerrain = new GameTerrain(graphics.GraphicsDevice, Content, 800, 800, 32.0f, 32.0f, 32.0f, 1, 4, terrainSeed);
                else
                    gameTerrain = new GameTerrain(graphics.GraphicsDevice, Content, 800, 800, 32.0f, 32.0f, 32.0f, 1, 4, trialSeed1);
            }
            else if (menuDone && gameTerrain != null && gameTerrain.isTerrainLoaded)
            {
                // Physics steps only after the terrain has finished loading. While the terrain
                // exists but is still loading, no branch of this chain runs.
                bepu.Update(timeToUpdate);

                // Teardown back to the main menu. It resets countdown state, releases both players
                // and their cameras and sounds, disposes terrain and physics, restores the default
                // lighting, refreshes the avatars and finally creates the main menu screen.
                if (doMainMenu)
                {
                    doMainMenu = false;
                    winner = -1;
                    isPaused = false;
                    hasStartedCountdown = false;
                    // countdownTick returns to 3 here and in doNewLevel, although arming the
                    // countdown sets it to 1 again.
                    countdownTick = 3;
                    countdownTimer = 0.0f;
                    countdownScale = 0.0f;
                    countdownFade = 0.0f;
                    startSpotFade = 0.0f;
                    isReadyToStart[0] = isReadyToStart[1] = false;
                    if (player[0] != null)
                    {
                        sndBoardI[0].Volume = 0.0f;
                        sndBoosterI[0].Volume = 0.0f;
                        // Chase mode is turned off on each camera before its player is disposed.
                        bepu.Camera[0].DeactivateChaseCameraMode();
                        player[0].Dispose();
                        playerSPCustom[0] = nullVector;
                        playerSOCustom[0] = nullVector;
                    }
                    if (player[1] != null)
                    {
                        sndBoardI[1].Volume = 0.0f;
                        sndBoosterI[1].Volume = 0.0f;
                        bepu.Camera[1].DeactivateChaseCameraMode();
                        player[1].Dispose();
                        playerSPCustom[1] = nullVector;
                        playerSOCustom[1] = nullVector;
                    }
                    gameTerrain.Dispose();
                    // Three threads are removed from the physics space's thread manager before the
                    // physics system itself is disposed.
                    bepu.Space.ThreadManager.RemoveThread();
                    bepu.Space.ThreadManager.RemoveThread();
                    bepu.Space.ThreadManager.RemoveThread();
                    bepu.Dispose();
                    playerCameraDistance[0] = -9999.0f;
                    playerCameraDistance[1] = -9999.0f;
                    // A full garbage collection is forced here, during the transition frame, after
                    // the large teardown.
                    System.GC.Collect();
                    menuDone = false;
                    tActor = 0.0f;
                    isPaused = false;
                    ps = null;
                    // Default lighting, identical to the values doNewLevel restores: a neutral
                    // ambient and two directional lights.
                    lAmbientColor = new Vector3(0.4f, 0.4f, 0.4f);
                    lDiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);
                    lEmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
                    lSpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                    l0Enabled = true;
                    l0Direction = new Vector3(1f, -0.75f, -0.5f);
                    l0DiffuseColor = new Vector3(0.9f, 0.9f, 0.9f);
                    l0SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
                    l0SpecularPower = 16.0f;
                    l0Pitch = 0.0f;
                    l0Yaw = 0.0f;
                    l1Enabled = true;
                    l1Direction = new Vector3(-1f, -0.3f, -0.5f);
                    l1DiffuseColor = new Vector3(0.4f, 0.4f, 0.4f);
                    l1SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
                    l1SpecularPower = 16.0f;
                    l1Pitch = 0.0f;
                    l1Yaw = 0.0f;
                    // Each loaded avatar's renderer takes its direction and colour from light 0
                    // plus the ambient colour, and gets a fresh expression; light 1 is not passed
                    // to the renderers.
                    if (avatars[0] != null && avatars[0].isAvatarLoaded)
                    {
                        avatars[0].avatarRenderer.LightDirection = l0Direction;
                        avatars[0].avatarRenderer.LightColor = l0DiffuseColor;
                        avatars[0].avatarRenderer.AmbientLightColor = lAmbientColor;
                        avatars[0].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[1] != null && avatars[1].isAvatarLoaded)
                    {
                        avatars[1].avatarRenderer.LightDirection = l0Direction;
                        avatars[1].avatarRenderer.LightColor = l0DiffuseColor;
                        avatars[1].avatarRenderer.AmbientLightColor = lAmbientColor;
                        avatars[1].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[2] != null && avatars[2].isAvatarLoaded)
                    {
                        avatars[2].avatarRenderer.LightDirection = l0Direction;
                        avatars[2].avatarRenderer.LightColor = l0DiffuseColor;
                        avatars[2].avatarRenderer.AmbientLightColor = lAmbientColor;
                        avatars[2].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[3] != null && avatars[3].isAvatarLoaded)
                    {
                        avatars[3].avatarRenderer.LightDirection = l0Direction;
                        avatars[3].avatarRenderer.LightColor = l0DiffuseColor;
                        avatars[3].avatarRenderer.AmbientLightColor = lAmbientColor;
                        avatars[3].avatarExpression = new AvatarExpression();
                    }
                    if (menuAvatar != null && menuAvatar.isAvatarLoaded)
                    {
                        menuAvatar.avatarRenderer.LightDirection = l0Direction;
                        menuAvatar.avatarRenderer.LightColor = l0DiffuseColor;
                        menuAvatar.avatarRenderer.AmbientLightColor = lAmbientColor;
                        menuAvatar.avatarExpression = new AvatarExpression();
                    }
                    if (avatars[0] != null && avatars[0].isAvatarLoaded)
                    {
                        avatars[0].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[1] != null && avatars[1].isAvatarLoaded)
                    {
                        avatars[1].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[2] != null && avatars[2].isAvatarLoaded)
                    {
                        avatars[2].avatarExpression = new AvatarExpression();
                    }
                    if (avatars[3] != null && avatars[3].isAvatarLoaded)
                    {
                        avatars[3].avatarExpression = new AvatarExpression();
                    }
                    // With menuDone false and menuScreen set, next frame's chain routes to the
                    // main menu branch.
                    menuScreen = new MainMenuScreen(0, 0.0f);
                }

                // During play the menu music fades out at 10% per frame. Once it falls below 0.05
                // it is zeroed and stopped immediately.
                if (sndMusic1I.State == SoundState.Playing && sndMusic1I.Volume > 0.05f)
                {
                    sndMusic1I.Volume = MathHelper.Lerp(sndMusic1I.Volume, 0.0f, 0.1f);
                }
                else if (sndMusic1I.State == SoundState.Playing && sndMusic1I.Volume < 0.05f)
                {
                    sndMusic1I.Volume = 0.0f;
                    sndMusic1I.Stop(true);
                }
            }

            // Exit is requested, but the rest of this frame's update still runs.
            if (doExit)
            {
                Exit();
            }

            // Restart resets players in place without tearing down terrain or physics.
            if (doRestart)
            {
                winner = -1;
                doRestart = false;
                if (numPlayers == 1)
                {
                    if (player[0] != null)
                    {
                        player[0].ResetPlayer();
                        player[0].xFade = 0.0f;
                        player[0].yFade = 0.0f;
                    }
                }
                else if (numPlayers == 2)
                {
                    // In two-player mode each existing player is reset in turn, and both players'
                    // fades and the vote states are cleared after each reset.
                    if (player[0] != null)
                    {
                        player[0].ResetPlayer();
                        player[0].xFade = 0.0f;
                        player[0].yFade = 0.0f;
                        player[1].xFade = 0.0f;
                        player[1].yFade = 0.0f;
                        downXPlayer = -1;
                        downYPlayer = -1;
                        winner = -1;
                    }
                    if (player[1] != null)
                    {
                        player[1].ResetPlayer();
                        player[0].xFade = 0.0f;
                        player[0].yFade = 0.0f;
                        player[1].xFade = 0.0f;
                        player[1].yFade = 0.0f;
                        downXPlayer = -1;
                        downYPlayer = -1;
                        winner = -1;
                    }
                }
            }

            // New level: the same teardown as the main-menu path, except that menuDone stays true.
            // No menu screen is created, and per-player level flags and a new terrain seed are
            // prepared for the next build.
            if (doNewLevel)
            {
                doNewLevel = false;
                isPaused = false;
                hasStartedCountdown = false;
                countdownTick = 3;
                countdownTimer = 0.0f;
                countdownScale = 0.0f;
                countdownFade = 0.0f;
                startSpotFade = 0.0f;
                isReadyToStart[0] = isReadyToStart[1] = false;
                if (player[0] != null)
                {
                    sndBoardI[0].Volume = 0.0f;
                    sndBoosterI[0].Volume = 0.0f;
                    bepu.Camera[0].DeactivateChaseCameraMode();
                    player[0].Dispose();
                    playerSPCustom[0] = nullVector;
                    playerSOCustom[0] = nullVector;
                }
                if (player[1] != null)
                {
                    sndBoardI[1].Volume = 0.0f;
                    sndBoosterI[1].Volume = 0.0f;
                    bepu.Camera[1].DeactivateChaseCameraMode();
                    player[1].Dispose();
                    playerSPCustom[1] = nullVector;
                    playerSOCustom[1] = nullVector;
                }
                gameTerrain.Dispose();
                bepu.Space.ThreadManager.RemoveThread();
                bepu.Space.ThreadManager.RemoveThread();
                bepu.Space.ThreadManager.RemoveThread();
                bepu.Dispose();
                playerCameraDistance[0] = -9999.0f;
                playerCameraDistance[1] = -9999.0f;
                System.GC.Collect();
                // Keeping menuDone true lets the later stages of the screen chain rebuild the
                // level rather than show a menu.
                menuDone = true;
                tActor = 0.0f;
                isPaused = false;
                ps = null;
                lAmbientColor = new Vector3(0.4f, 0.4f, 0.4f);
                lDiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);
                lEmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
                lSpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                l0Enabled = true;
                l0Direction = new Vector3(1f, -0.75f, -0.5f);
                l0DiffuseColor = new Vector3(0.9f, 0.9f, 0.9f);
                l0SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
                l0SpecularPower = 16.0f;
                l0Pitch = 0.0f;
                l0Yaw = 0.0f;
                l1Enabled = true;
                l1Direction = new Vector3(-1f, -0.3f, -0.5f);
                l1DiffuseColor = new Vector3(0.4f, 0.4f, 0.4f);
                l1SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
                l1SpecularPower = 16.0f;
                l1Pitch = 0.0f;
                l1Yaw = 0.0f;
                if (avatars[0] != null && avatars[0].isAvatarLoaded)
                {
                    avatars[0].avatarRenderer.LightDirection = l0Direction;
                    avatars[0].avatarRenderer.LightColor = l0DiffuseColor;
                    avatars[0].avatarRenderer.AmbientLightColor = lAmbientColor;
                    avatars[0].avatarExpression = new AvatarExpression();
                }
                if (avatars[1] != null && avatars[1].isAvatarLoaded)
                {
                    avatars[1].avatarRenderer.LightDirection = l0Direction;
                    avatars[1].avatarRenderer.LightColor = l0DiffuseColor;
                    avatars[1].avatarRenderer.AmbientLightColor = lAmbientColor;
                    avatars[1].avatarExpression = new AvatarExpression();
                }
                if (avatars[2] != null && avatars[2].isAvatarLoaded)
                {
                    avatars[2].avatarRenderer.LightDirection = l0Direction;
                    avatars[2].avatarRenderer.LightColor = l0DiffuseColor;
                    avatars[2].avatarRenderer.AmbientLightColor = lAmbientColor;
                    avatars[2].avatarExpression = new AvatarExpression();
                }
                if (avatars[3] != null && avatars[3].isAvatarLoaded)
                {
                    avatars[3].avatarRenderer.LightDirection = l0Direction;
                    avatars[3].avatarRenderer.LightColor = l0DiffuseColor;
                    avatars[3].avatarRenderer.AmbientLightColor = lAmbientColor;
                    avatars[3].avatarExpression = new AvatarExpression();
                }
                if (menuAvatar != null && menuAvatar.isAvatarLoaded)
                {
                    menuAvatar.avatarRenderer.LightDirection = l0Direction;
                    menuAvatar.avatarRenderer.LightColor = l0DiffuseColor;
                    menuAvatar.avatarRenderer.AmbientLightColor = lAmbientColor;
                    menuAvatar.avatarExpression = new AvatarExpression();
                }
                if (avatars[0] != null && avatars[0].isAvatarLoaded)
                {
                    avatars[0].avatarExpression = new AvatarExpression();
                }
                if (avatars[1] != null && avatars[1].isAvatarLoaded)
                {
                    avatars[1].avatarExpression = new AvatarExpression();
                }
                if (avatars[2] != null && avatars[2].isAvatarLoaded)
                {
                    avatars[2].avatarExpression = new AvatarExpression();
                }
                if (avatars[3] != null && avatars[3].isAvatarLoaded)
                {
                    avatars[3].avatarExpression = new AvatarExpression();
                }
                // Start and booster flags are cleared for both players, so the countdown can arm
                // again in the new level.
                hasStartedLevel[0] = hasStartedLevel[1] = false;
                canUseBooster[0] = canUseBooster[1] = false;
                // A new terrainSeed is drawn here; only non-trial terrain builds read it.
                terrainSeed = r.Next(1, 999999999);
            }
            // Pose transfer: for each physics bone that has a parent, its rotation relative to the
            // parent is written into the matching avatar bone. The avatar is the one indexed by
            // the player's playerIndex. Root bones, with parent index −1, are left untouched.
            if (player[0] != null && avatars[(int)player[0].playerIndex] != null
                && avatars[(int)player[0].playerIndex].isAvatarLoaded)
            {
                foreach (Bone b in player[0].Bones)
                {
                    if (b.bParentIndex != -1)
                    {
                        Quaternion q = b.bEntity.Orientation;
                        Quaternion qp = b.bParentEntity.Orientation;
                        // X and Z are negated on both quaternions. For a unit quaternion this is
                        // the same rotation expressed in a frame turned half a turn about Y.
                        Matrix m = Matrix.CreateFromQuaternion(new Quaternion(-q.X, q.Y, -q.Z, q.W));
                        Matrix mp = Matrix.CreateFromQuaternion(new Quaternion(-qp.X, qp.Y, -qp.Z, qp.W));
                        // Child matrix times the inverse of the parent matrix gives the local
                        // rotation. If child and parent have the same orientation the result is
                        // the identity, so the bone shows no local bend.
                        avatars[(int)player[0].playerIndex].bonesLocalSpace[b.avatarBoneID] = m * Matrix.Invert(mp);
                    }
                }
            }
            if (player[1] != null && avatars[(int)player[1].playerIndex] != null
                && avatars[(int)player[1].playerIndex].isAvatarLoaded)
            {
                foreach (Bone b in player[1].Bones)
                {
                    if (b.bParentIndex != -1)
                    {
                        Quaternion q = b.bEntity.Orientation;
                        Quaternion qp = b.bParentEntity.Orientation;
                        Matrix m = Matrix.CreateFromQuaternion(new Quaternion(-q.X, q.Y, -q.Z, q.W));
                        Matrix mp = Matrix.CreateFromQuaternion(new Quaternion(-qp.X, qp.Y, -qp.Z, qp.W));
                        avatars[(int)player[1].playerIndex].bonesLocalSpace[b.avatarBoneID] = m * Matrix.Invert(mp);
                    }
                }
            }
            // A third player object, if present, drives the menu avatar's bones the same way.
            if (player[2] != null && menuAvatar != null && menuAvatar.isAvatarLoaded)
            {
                foreach (Bone b in player[2].Bones)
                {
                    if (b.bParentIndex != -1)
                    {
                        Quaternion q = b.bEntity.Orientation;
                        Quaternion qp = b.bParentEntity.Orientation;
                        Matrix m = Matrix.CreateFromQuaternion(new Quaternion(-q.X, q.Y, -q.Z, q.W));
                        Matrix mp = Matrix.CreateFromQuaternion(new Quaternion(-qp.X, qp.Y, -qp.Z, qp.W));
                        menuAvatar.bonesLocalSpace[b.avatarBoneID] = m * Matrix.Invert(mp);
                    }
                }
            }

            // Saved last so that every press check in the next frame compares against this frame's
            // states; gps[2] is copied too although it is not polled here.
            lastGPS[0] = gps[0];
            lastGPS[1] = gps[1];
            lastGPS[2] = gps[2];

            // Lets XNA update the registered game components after the game's own logic.
            base.Update(gameTime);
        }
    }
}
