/*
 * Runs one frame of a player's board-and-body actor. It reads the gamepad into stick and trigger
 * fields and sets the rolling, sliding and booster sound levels. It also tracks ground contact,
 * kills and pushes back a body that crosses the terrain edge, handles start placement, readiness,
 * bailing and finishing, and turns the inputs into wheel steering and bone servo goals. Per-player
 * state lives in Game1 arrays indexed by playerNumber. The sound block reads isBoardOnGround
 * before the contact block rewrites it, so it uses the previous frame's contact. The pose code at
 * the end reads the input fields set earlier in the same call.
 */
using System;
using BEPUphysics;
using BEPUphysics.Constraints.TwoEntity.Joints;
using BEPUphysics.Constraints.TwoEntity.JointLimits;
using BEPUphysics.Constraints.TwoEntity.Motors;
using BEPUphysics.Constraints.TwoEntity;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Collidables.MobileCollidables;
using Microsoft.Xna.Framework.Audio;
using StockEffects;
using BEPUphysicsDrawer.Lines;
using BEPUphysics.Vehicle;
using BEPUphysics.MathExtensions;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Materials;

namespace AvatarPoser
{
    public partial class Actor
    {
		/// <summary>
		/// Called once per frame with the step dt, which is added to every timer here. gps is this
		/// frame's pad state and lastGPS is the previous one; comparing the two detects a button
		/// that was pressed or released this frame.
		/// </summary>
		public void Update(float dt, GamePadState gps, GamePadState lastGPS)
        {
            // The hint overlay is driven only in single-player games, and only once terrain
            // exists.
            if (Game1.gameTerrain != null)
            {
                if (Game1.numPlayers == 1)
                {
                    // The hint is shown in three cases, each needing a started level: after 5
                    // seconds of play the root bone moves slower than 25, or the run is finished,
                    // or Y is held.
                    if (((totalTime > 5.0f && Bones[0].bEntity.LinearVelocity.Length() < 25.0f) || isFinished || gps.IsButtonDown(Buttons.Y)) && Game1.hasStartedLevel[playerNumber])
                    {
                        hintFadeGoal = 0.8f;
                    }
                    // This is not the exact opposite of the show test. Before 5 seconds, or at a
                    // speed of exactly 25, neither branch fires and hintFadeGoal keeps its
                    // previous value.
                    if (totalTime > 5.0f && Bones[0].bEntity.LinearVelocity.Length() > 25.0f && !isFinished && gps.IsButtonUp(Buttons.Y))
                    {
                        hintFadeGoal = 0.0f;
                    }
                    // downTimeY counts how long Y has been held in a started level. Releasing Y
                    // resets it, but while dead neither branch runs, so the count stays frozen.
                    if (gps.IsButtonDown(Buttons.Y) && !isDead && Game1.hasStartedLevel[playerNumber])
                    {
                        Game1.downTimeY += dt;
                    }
                    if (gps.IsButtonUp(Buttons.Y) && !isDead)
                    {
                        Game1.downTimeY = 0.0f;
                    }
                }
                // hintFade eases toward its goal. SmoothStep with amount 0.1 weights by
                // 0.1²·(3−0.2)=0.028, so each frame closes about 2.8% of the gap.
                if (Game1.menuDone == true)
                {
                    hintFade = MathHelper.SmoothStep(hintFade, hintFadeGoal, 0.1f);
                }
            }
            // Rolling sound. isBoardOnGround still holds last frame's contact here, because the
            // contact block further down sets it afterwards.
            if (Game1.gameTerrain != null)
            {
                if (isBoardOnGround == false)
                {
                    if (!isDead)
                    {
                        // While airborne and alive, the rolling volume closes a quarter of its
                        // distance to silence each frame.
                        Game1.sndBoardI[playerNumber].Volume = MathHelper.Lerp(Game1.sndBoardI[playerNumber].Volume, 0.0f, 0.25f);
                    }
                }
                else
                {
                    if (!Game1.isPaused)
                    {
                        if (!isDead)
                        {
                            // The target volume is board speed/2000, clamped to [0,
                            // 0.55·soundVolume]. For example, a speed of 600 gives 0.3, and 0.3
                            // stays below the cap while soundVolume is at least 0.55. Pitch is
                            // reset because the slide branch below lowers it.
                            Game1.sndBoardI[playerNumber].Volume = MathHelper.Lerp(Game1.sndBoardI[playerNumber].Volume, MathHelper.Clamp(eBoard1.LinearVelocity.Length() / 2000.0f, 0.0f, 0.55f * Game1.soundVolume), 0.25f);
                            Game1.sndBoardI[playerNumber].Pitch = 0.0f;
                        }
                    }
                    else
                    {
                        // While paused, the sound fades the same way, whether or not the actor is
                        // dead.
                        Game1.sndBoardI[playerNumber].Volume = MathHelper.Lerp(Game1.sndBoardI[playerNumber].Volume, 0.0f, 0.25f);
                    }
                }
                // After death the same sound instance plays the body sliding, based on bones 0, 1,
                // 2 and 4.
                if (isDead)
                {
                    if (!Bones[0].isSliding && !Bones[1].isSliding && !Bones[2].isSliding && !Bones[4].isSliding)
                    {
                        // If none of the four bones is sliding, SmoothStep with 0.25 weights by
                        // 0.15625, so about 16% of the volume goes each frame.
                        Game1.sndBoardI[playerNumber].Volume = MathHelper.SmoothStep(Game1.sndBoardI[playerNumber].Volume, 0.0f, 0.25f);
                    }
                    else
                    {
                        // These accumulate the average speed of the sliding bones among the four
                        // checked.
                        float slideSpeed = 0;
                        int slidingBoneCount = 0;

                        if (Bones[0].isSliding)
                        {
                            slideSpeed += Bones[0].bEntity.LinearVelocity.Length();

                            slidingBoneCount++;
                        }
                        if (Bones[1].isSliding)
                        {
                            slideSpeed += Bones[1].bEntity.LinearVelocity.Length();

                            slidingBoneCount++;
                        }
                        if (Bones[2].isSliding)
                        {
                            slideSpeed += Bones[2].bEntity.LinearVelocity.Length();

                            slidingBoneCount++;
                        }
                        if (Bones[4].isSliding)
                        {
                            slideSpeed += Bones[4].bEntity.LinearVelocity.Length();

                            slidingBoneCount++;
                        }

                        // This branch runs only when at least one of the four is sliding, so the
                        // count is never zero here. For example, bones 0 and 4 sliding at 300 and
                        // 500 average 400, which gives a target of 0.2, capped at 0.5·soundVolume;
                        // the pitch is dropped to −0.5.
                        slideSpeed /= slidingBoneCount;
                        Game1.sndBoardI[playerNumber].Volume = MathHelper.SmoothStep(Game1.sndBoardI[playerNumber].Volume, MathHelper.Clamp(slideSpeed / 2000.0f, 0.0f, 0.5f * Game1.soundVolume), 0.25f);
                        Game1.sndBoardI[playerNumber].Pitch = -0.5f;
                    }
                }
            }
            // Samples pad input into xpl, ypl, xpr, ypr, lt, rt, ls, rs, sp and zp, which the body
            // control block further down reads.
            if (Game1.menuDone == true && Game1.gameTerrain != null)
            {
                // In normal mode each stick axis has its own 0.1 dead zone. Values outside it pass
                // through unscaled, so 0.09 becomes 0 while 0.1 stays 0.1.
                if (!Game1.makePose)
                {
                    // The else-if tests the exact complement of the if, so for any ordinary value
                    // one of the two assignments runs.
                    if (gps.ThumbSticks.Left.X <= -0.1f || gps.ThumbSticks.Left.X >= 0.1f)
                    {
                        xpl = gps.ThumbSticks.Left.X;
                    }
                    else if (gps.ThumbSticks.Left.X > -0.1f && gps.ThumbSticks.Left.X < 0.1f)
                    {
                        xpl = 0.0f;
                    }
                    if (gps.ThumbSticks.Left.Y <= -0.1f || gps.ThumbSticks.Left.Y >= 0.1f)
                    {
                        ypl = gps.ThumbSticks.Left.Y;
                    }
                    else if (gps.ThumbSticks.Left.Y > -0.1f && gps.ThumbSticks.Left.Y < 0.1f)
                    {
                        ypl = 0.0f;
                    }
                    if (gps.ThumbSticks.Right.X <= -0.1f || gps.ThumbSticks.Right.X >= 0.1f)
                    {
                        xpr = gps.ThumbSticks.Right.X;
                    }
                    else if (gps.ThumbSticks.Right.X > -0.1f && gps.ThumbSticks.Right.X < 0.1f)
                    {
                        xpr = 0.0f;
                    }
                    if (gps.ThumbSticks.Right.Y <= -0.1f || gps.ThumbSticks.Right.Y >= 0.1f)
                    {
                        ypr = gps.ThumbSticks.Right.Y;
                    }
                    else if (gps.ThumbSticks.Right.Y > -0.1f && gps.ThumbSticks.Right.Y < 0.1f)
                    {
                        ypr = 0.0f;
                    }
                    // The triggers share the same 0.1 threshold, but a trigger is never negative,
                    // so only the lower bound is tested.
                    if (gps.Triggers.Left >= 0.1f)
                    {
                        lt = gps.Triggers.Left;
                    }
                    else
                    {
                        lt = 0.0f;
                    }
                    if (gps.Triggers.Right >= 0.1f)
                    {
                        rt = gps.Triggers.Right;
                    }
                    else
                    {
                        rt = 0.0f;
                    }
                }
                else
                {
                    // In pose mode the sticks move the stored values instead of setting them. Each
                    // axis changes by stick·dt·0.5, clamped to ±1, so full deflection takes 2
                    // seconds to go from 0 to 1, and the values stay put when the stick is
                    // released.
                    if (gps.ThumbSticks.Left.Length() > 0.05f)
                    {
                        xpl = MathHelper.Clamp(xpl + gps.ThumbSticks.Left.X * dt * 0.5f, -1.0f, 1.0f);
                        ypl = MathHelper.Clamp(ypl + gps.ThumbSticks.Left.Y * dt * 0.5f, -1.0f, 1.0f);
                    }
                    if (gps.ThumbSticks.Right.Length() > 0.05f)
                    {
                        xpr = MathHelper.Clamp(xpr + gps.ThumbSticks.Right.X * dt * 0.5f, -1.0f, 1.0f);
                        ypr = MathHelper.Clamp(ypr + gps.ThumbSticks.Right.Y * dt * 0.5f, -1.0f, 1.0f);
                    }
                    // Both triggers adjust lt in pose mode, left lowering it and right raising it,
                    // by half the trigger value per unit of time, clamped to ±1.
                    if (gps.Triggers.Left >= 0.05f)
                    {
                        lt = MathHelper.Clamp(lt - gps.Triggers.Left * dt * 0.5f, -1.0f, 1.0f);
                    }
                    if (gps.Triggers.Right >= 0.05f)
                    {
                        lt = MathHelper.Clamp(lt + gps.Triggers.Right * dt * 0.5f, -1.0f, 1.0f);
                    }
                }
                // ls and rs become 0 or 1 from the shoulder buttons, so sp, computed as rs − ls,
                // is −1, 0 or 1.
                if (gps.IsButtonDown(Buttons.LeftShoulder))
                {
                    ls = 1.0f;
                }
                else if (gps.IsButtonUp(Buttons.LeftShoulder))
                {
                    ls = 0.0f;
                }
                if (gps.IsButtonDown(Buttons.RightShoulder))
                {
                    rs = 1.0f;
                }
                else if (gps.IsButtonUp(Buttons.RightShoulder))
                {
                    rs = 0.0f;
                }
                sp = -ls + rs;
                // zp is the right trigger minus the left with a 0.1 dead zone on the difference,
                // in either input mode. For example, left 0.3 and right 0.35 give 0.05, so zp is
                // 0.
                if (-gps.Triggers.Left + gps.Triggers.Right <= -0.1f || -gps.Triggers.Left + gps.Triggers.Right >= 0.1f)
                {
                    zp = -gps.Triggers.Left + gps.Triggers.Right;
                }
                else if (-gps.Triggers.Left + gps.Triggers.Right > -0.1f && -gps.Triggers.Left + gps.Triggers.Right < 0.1f)
                {
                    zp = 0.0f;
                }
            }
            // Ground contact: any of w1–w4 reporting support, or isBoardTouchingGround, counts as
            // being on the ground.
            if (Game1.gameTerrain != null)
            {
                // While dead, a contact changes neither flag, so isBoardOnGround keeps whatever it
                // held when the actor died.
                if (w1.HasSupport || w2.HasSupport || w3.HasSupport || w4.HasSupport || isBoardTouchingGround)
                {
                    if (!isDead)
                    {
                        isBoardOnGround = true;
                        if (hitGround == false)
                        {
                            hitGround = true;

                        }
                        if (!isDead)
                        {
                            // Play is called again on every grounded frame while alive; the
                            // rolling volume above controls how loud it is.
                            Game1.sndBoardI[playerNumber].Play();
                        }
                    }
                }
                else if (!w1.HasSupport && !w2.HasSupport && !w3.HasSupport && !w4.HasSupport && !isBoardTouchingGround)
                {
                    isBoardOnGround = false;
                    hitGround = false;
                }
                // numWheelsOnGround is recounted from zero each frame to a value from 0 to 4.
                // isAllWheelsOnGround is true only at 4.
                numWheelsOnGround = 0;
                if (w1.HasSupport)
                {
                    numWheelsOnGround++;
                }
                if (w2.HasSupport)
                {
                    numWheelsOnGround++;
                }
                if (w3.HasSupport)
                {
                    numWheelsOnGround++;
                }
                if (w4.HasSupport)
                {
                    numWheelsOnGround++;
                }
                if (numWheelsOnGround == 4)
                {
                    isAllWheelsOnGround = true;
                }
                else
                {
                    isAllWheelsOnGround = false;
                }
                // totalTime only runs after the level starts. The hint logic at the top reads it
                // on the next frame, against its 5-second threshold.
                if (Game1.hasStartedLevel[playerNumber])
                {
                    totalTime += dt;
                }
                // The current contact is stored in lastBoardOnGround for later frames; nothing in
                // this method reads it back.
                lastBoardOnGround = isBoardOnGround;
            }
            // Boundary handling. The terrain is treated as centred on the origin with half-extent
            // length·spacing/2. The kill line is one spacing inside the edge and the warning line
            // is 20 spacings inside. For example, zLength 100 and zSpacing 10 give a half-extent
            // of 500, a kill line at 490 and a warning line at 300.
            if (Game1.menuDone == true && Game1.hasStartedLevel[playerNumber] && Game1.gameTerrain != null)
            {
                // The flag is recomputed from scratch each frame; any warning band crossed below
                // sets it again.
                isHeadingOutOfBounds = false;
                // nearest stays 0 while no warning band is crossed. Otherwise it holds the
                // smallest distance from the root bone to a kill line.
                float nearest = 0;
                float pan = -0.65f;
                float killPosition = 1.0f;
                float killWarningPosition = 20.0f;
                // Beyond the +Z kill line. The first frame kills the actor; every later frame
                // spent out there pushes it back again.
                if (Bones[0].bEntity.Position.Z > Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killPosition)
                {
                    if (!isDead)
                    {
                        // isDead is set before FallAndDie and guards the block, so the death and
                        // the explosion sound happen once per death, not once per frame.
                        isDead = true;
                        FallAndDie();
                        Game1.sndExplode[playerNumber].Play(0.5f * Game1.soundVolume, pan, 0);
                    }
                    // One random offset in [−2, 2) on each axis is shared by all bones this frame.
                    // Applying the impulse away from each body's centre adds spin as well as the
                    // push back inward.
                    Vector3 randomPoint = new Vector3((float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2);
                    Vector3 impulse = new Vector3(0, 0, -10);
                    foreach (Bone b in Bones)
                    {
                        b.bEntity.ApplyImpulse(b.bEntity.Position + randomPoint, impulse);
                    }
                    eBoard1.ApplyImpulse(eBoard1.Position + randomPoint, impulse);
                }
                // In the +Z warning band, the distance left to the kill line is stored. In the
                // example above, Z = 400 gives 490 − 400 = 90.
                if (Bones[0].bEntity.Position.Z > Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killWarningPosition)
                {
                    isHeadingOutOfBounds = true;
                    nearest = Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killPosition - Bones[0].bEntity.Position.Z;
                }
                // These blocks mirror the +Z case for the −Z edge, with the impulse pointing in
                // +Z.
                if (Bones[0].bEntity.Position.Z < -(Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killPosition))
                {
                    if (!isDead)
                    {
                        isDead = true;
                        FallAndDie();
                        Game1.sndExplode[playerNumber].Play(0.5f * Game1.soundVolume, pan, 0);
                    }
                    Vector3 randomPoint = new Vector3((float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2);
                    Vector3 impulse = new Vector3(0, 0, 10);
                    foreach (Bone b in Bones)
                    {
                        b.bEntity.ApplyImpulse(b.bEntity.Position + randomPoint, impulse);
                    }
                    eBoard1.ApplyImpulse(eBoard1.Position + randomPoint, impulse);
                }
                if (Bones[0].bEntity.Position.Z < -(Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killWarningPosition))
                {
                    isHeadingOutOfBounds = true;
                    // |kill line| − |Z| is positive while the root bone is still inside the line.
                    // For example, Z = −450 with a line at 490 gives 40.
                    float dist = Math.Abs(Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2 - Game1.gameTerrain.zSpacing * killPosition) - Math.Abs(Bones[0].bEntity.Position.Z);
                    // The smallest distance wins. A stored 0 is read as no value yet, so a
                    // distance of exactly 0 is replaced by the next band's value.
                    if (nearest != 0 && dist < nearest)
                    {
                        nearest = dist;
                    }
                    else if (nearest == 0)
                    {
                        nearest = dist;
                    }
                }
                // The same kill, push and warning steps are applied to the X axis, using xLength
                // and xSpacing.
                if (Bones[0].bEntity.Position.X > Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killPosition)
                {
                    if (!isDead)
                    {
                        isDead = true;
                        FallAndDie();
                        Game1.sndExplode[playerNumber].Play(0.5f * Game1.soundVolume, pan, 0);
                    }
                    Vector3 randomPoint = new Vector3((float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2);
                    Vector3 impulse = new Vector3(-10, 0, 0);
                    foreach (Bone b in Bones)
                    {
                        b.bEntity.ApplyImpulse(b.bEntity.Position + randomPoint, impulse);
                    }
                    eBoard1.ApplyImpulse(eBoard1.Position + randomPoint, impulse);
                }
                if (Bones[0].bEntity.Position.X > Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killWarningPosition)
                {
                    isHeadingOutOfBounds = true;
                    // The same distance rule as for Z, using X and the X spacing.
                    float dist = Math.Abs(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killPosition) - Math.Abs(Bones[0].bEntity.Position.X);
                    if (nearest != 0 && dist < nearest)
                    {
                        nearest = dist;
                    }
                    else if (nearest == 0)
                    {
                        nearest = dist;
                    }
                }
                if (Bones[0].bEntity.Position.X < -(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killPosition))
                {
                    if (!isDead)
                    {
                        isDead = true;
                        FallAndDie();
                        Game1.sndExplode[playerNumber].Play(0.5f * Game1.soundVolume, pan, 0);
                    }
                    Vector3 randomPoint = new Vector3((float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2, (float)Game1.r.NextDouble() * 4 - 2);
                    Vector3 impulse = new Vector3(10, 0, 0);
                    foreach (Bone b in Bones)
                    {
                        b.bEntity.ApplyImpulse(b.bEntity.Position + randomPoint, impulse);
                    }
                    eBoard1.ApplyImpulse(eBoard1.Position + randomPoint, impulse);
                }
                if (Bones[0].bEntity.Position.X < -(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killWarningPosition))
                {

                    isHeadingOutOfBounds = true;
                    float dist = Math.Abs(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2 - Game1.gameTerrain.xSpacing * killPosition) - Math.Abs(Bones[0].bEntity.Position.X);
                    if (nearest != 0 && dist < nearest)
                    {
                        nearest = dist;
                    }
                    else if (nearest == 0)
                    {
                        nearest = dist;
                    }
                }
                // The distance is divided by 60 for display and formatted with one decimal. For
                // example, 90 becomes "1.5", and with no band crossed the text is "0.0".
                if (nearest != 0)
                {
                    nearest /= 60;
                }
                OutOfBoundsDistance = nearest.ToString("0.0");
                // If the distance grew since last frame, the actor is moving away from the edge,
                // so the warning is dropped. Both values must be nonzero; for example, 1.5
                // followed by 1.6 clears it.
                if (nearest != 0 && lastDist != 0)
                {
                    if (nearest > lastDist)
                    {
                        isHeadingOutOfBounds = false;
                    }
                }
                // lastDist is kept across frames and only updated while this boundary block runs.
                lastDist = nearest;
            }
            // Booster, used only while the game is not paused.
            if (!Game1.isPaused && Game1.gameTerrain != null)
            {
                // Holding A boosts only with particles enabled, while alive, after the menu, and
                // once canUseBooster is set further down in this method.
                if (Game1.particlesEnabled && gps.IsButtonDown(Buttons.A) && !isDead && Game1.menuDone && Game1.canUseBooster[playerNumber])
                {
                    UpdateFireTrails();
                    isBoosting = true;
                    // The booster volume moves 10% of the way toward rocketVolumeMax·soundVolume
                    // each frame, but only while it is under 0.5. Once it reaches 0.5 it stops
                    // rising. From 0 with a target of 1.0 it goes 0.1, 0.19, 0.27 and so on.
                    if (Game1.sndBoosterI[playerNumber].Volume < 0.5f)
                    {
                        Game1.sndBoosterI[playerNumber].Volume = MathHelper.Lerp(Game1.sndBoosterI[playerNumber].Volume, Game1.rocketVolumeMax[playerNumber] * Game1.soundVolume, 0.1f);
                    }
                    // Every held frame adds an impulse of 5 along the board's forward axis. It
                    // acts through the board's position, so it adds no torque.
                    eBoard1.ApplyImpulse(eBoard1.Position, eBoard1.OrientationMatrix.Forward * 5);
                }
                // On the frame A is released the boost ends and the booster goes silent at once
                // rather than fading.
                if (Game1.particlesEnabled && gps.IsButtonUp(Buttons.A) && lastGPS.IsButtonDown(Buttons.A) && Game1.menuDone)
                {
                    isBoosting = false;
                    if (Game1.sndBoosterI[playerNumber].Volume > 0)
                    {
                        Game1.sndBoosterI[playerNumber].Volume = 0.0f;
                    }
                }
                // After death the boost is also stopped and silenced, even if A is still held.
                if (isDead && Game1.sndBoosterI[playerNumber].Volume > 0.0f)
                {
                    isBoosting = false;
                    if (Game1.sndBoosterI[playerNumber].Volume > 0)
                    {
                        Game1.sndBoosterI[playerNumber].Volume = 0.0f;
                    }
                }
            }
            // Start placement runs before the level and its countdown begin, with no intro camera,
            // until this player marks ready.
            if (!Game1.hasStartedLevel[playerNumber] && !Game1.hasStartedCountdown && Game1.menuDone && Game1.gameTerrain != null && Game1.introCamera == null && !Game1.isReadyToStart[playerNumber])
            {
                if (gps.ThumbSticks.Left.Length() > 0.1f)
                {
                    // The stick vector (X, −Y) is rotated into a world frame built from the
                    // board's forward and up directions, so pushing up moves the start along the
                    // board's heading. The step is up to one unit per frame and is not scaled by
                    // dt.
                    Matrix m = Matrix.Identity * Matrix.CreateTranslation(new Vector3(gps.ThumbSticks.Left.X, 0, -gps.ThumbSticks.Left.Y)) * Matrix.CreateWorld(Vector3.Zero, eBoard1.OrientationMatrix.Forward, Vector3.Up);
                    startingPosition += m.Translation * 1;
                    // In two-player games a spot within 10 units of the other player's board is
                    // refused, and the previous frame's position is restored.
                    if (Game1.numPlayers == 2 && Game1.player[playerNumber2] != null)
                    {
                        if (Vector3.Distance(startingPosition, Game1.player[playerNumber2].eBoard1.Position) < 10)
                        {
                            startingPosition = lastStartingPosition;
                        }

                    }
                    // The start position is clamped to the box from startingPositionMin to
                    // startingPositionMax.
                    startingPosition = Vector3.Clamp(startingPosition, startingPositionMin, startingPositionMax);
                    // The stored custom start is the root bone's current position, not
                    // startingPosition.
                    Game1.playerSPCustom[playerNumber] = Bones[0].bEntity.Position;
                }
                if (gps.ThumbSticks.Right.Length() > 0.1f)
                {
                    // startingOrientation.Y rises by up to 2 per unit of time from the right
                    // stick. It is then wrapped through radians into [−180, 180] degrees, so 181
                    // becomes −179.
                    startingOrientation.Y += gps.ThumbSticks.Right.X * 2 * dt;
                    startingOrientation = new Vector3(startingOrientation.X, MathHelper.ToDegrees(MathHelper.WrapAngle(MathHelper.ToRadians(startingOrientation.Y))), startingOrientation.Z);
                    Game1.playerSOCustom[playerNumber] = startingOrientation;
                }
                // A ray is cast straight down from 1000 units above the start point, with a length
                // of 100000, filtered by RayCastFilter.
                rayCastFilter = RayCastFilter;
                RayCastResult e;
                if (Game1.bepu.Space.RayCast(new Ray(startingPosition + Vector3.Up * 1000, Vector3.Down), 100000, rayCastFilter, out e))
                {
                    // From the hit, sl's servo goal becomes the hit point raised by h + 2.
                    Vector3 normal = Vector3.Normalize(new Vector3(e.HitData.Normal.X, e.HitData.Normal.Y, e.HitData.Normal.Z));
                    // v is Up crossed with the surface normal; its components are passed as yaw,
                    // pitch and roll. On flat ground v is zero and only the chosen start
                    // orientation remains. sa's goal moves 10% toward the result each frame.
                    Vector3 v = Vector3.Cross(Vector3.Up, normal);
                    sl.Settings.Servo.Goal = e.HitData.Location + Vector3.Up * (h + 2.0f);
                    sa.Settings.Servo.Goal = Quaternion.Lerp(sa.Settings.Servo.Goal, Quaternion.CreateFromYawPitchRoll(v.Y, v.X, v.Z) * Quaternion.CreateFromYawPitchRoll(-startingOrientation.Y, startingOrientation.X, startingOrientation.Z), 0.1f);
                }
                // This frame's position is kept so the two-player spacing check can restore it
                // next frame.
                lastStartingPosition = startingPosition;
            }
            // Ready toggling is skipped while an intro camera exists.
            if (Game1.introCamera == null)
            {
                if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A) && !Game1.hasStartedCountdown && !Game1.hasStartedLevel[playerNumber] && Game1.menuDone && Game1.gameTerrain != null && !Game1.isReadyToStart[playerNumber])
                {
                    // An A press marks the player ready, which stops the placement block above
                    // from running.
                    Game1.isReadyToStart[playerNumber] = true;
                }
                // A B press undoes ready, with an error sound, until the countdown starts.
                if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B) && !Game1.hasStartedCountdown && !Game1.hasStartedLevel[playerNumber] && Game1.menuDone && Game1.gameTerrain != null && Game1.isReadyToStart[playerNumber])
                {
                    Game1.isReadyToStart[playerNumber] = false;
                    Game1.sndMenuError.Play(0.5f, -0.5f, 0);
                }
            }
            if (Game1.hasStartedLevel[playerNumber] && Game1.gameTerrain != null)
            {
                // Once the level starts the booster is enabled; nothing in this method disables it
                // again.
                Game1.canUseBooster[playerNumber] = true;
            }
            if (Game1.gameTerrain != null)
            {
                // An X press bails. It needs both jBoard joints active, a started level and an
                // unfinished run. While alive it stores the pad state in Game1.lastGPS, runs
                // FallAndDie and stops boosting.
                if (gps.IsButtonDown(Buttons.X) && lastGPS.IsButtonUp(Buttons.X) && jBoard1.IsActive && jBoard2.IsActive && Game1.hasStartedLevel[playerNumber] && !isFinished)
                {
                    if (!isDead)
                    {
                        Game1.lastGPS[playerNumber] = gps;
                        FallAndDie();
                        isDead = true;
                        isBoosting = false;
                    }
                }
                else if (gps.IsButtonDown(Buttons.X) && lastGPS.IsButtonUp(Buttons.X) && jBoard1.IsActive && jBoard2.IsActive && Game1.hasStartedLevel[playerNumber] && isFinished && Game1.numPlayers == 1)
                {
                    // In single-player, an X press after finishing requests the main menu.
                    Game1.doMainMenu = true;
                }
            }
            if (Game1.gameTerrain != null)
            {
                // finishTime builds while alive, with at least one wheel down and the board below
                // Y = 2; any other frame resets it to 0.
                if (!isDead && numWheelsOnGround >= 1 && eBoard1.Position.Y < 2.0f)
                {
                    finishTime += dt;
                }
                else
                {
                    finishTime = 0;
                }
                if (Game1.numPlayers == 1)
                {
                    // More than 1 second of that in a row finishes the run. The isFinished guard
                    // makes the sounds play once.
                    if (!isDead && numWheelsOnGround >= 1 && finishTime > 1 && isFinished == false)
                    {
                        isFinished = true;
                        Game1.sndWhoosh2.Play(0.7f * Game1.soundVolume, -0.1f, 0);
                        Game1.sndFinishCrowd.Play(0.5f * Game1.soundVolume, 0, 0);

                    }
                }
                else
                {
                    // In two-player games the finish also needs the other player unfinished and no
                    // winner yet (−1), so only the first to finish sets Game1.winner.
                    if (!isDead && numWheelsOnGround >= 1 && finishTime > 1 && isFinished == false && !Game1.player[playerNumber2].isFinished && Game1.winner == -1)
                    {
                        isFinished = true;
                        Game1.winner = playerNumber;
                        Game1.sndWhoosh2.Play(0.7f * Game1.soundVolume, -0.1f, 0);
                        Game1.sndFinishCrowd.Play(0.5f * Game1.soundVolume, 0, 0);
                    }
                }
            }
            if (Game1.bepu != null && Game1.gameTerrain != null)
            {
                // A click of the right stick toggles this player's freeze-cam flag.
                if (gps.IsButtonDown(Buttons.RightStick) && lastGPS.IsButtonUp(Buttons.RightStick))
                {
                    Game1.playerFreezeCam[playerNumber] = !Game1.playerFreezeCam[playerNumber];
                }
            }
            // Body and steering control, used only when controlMode is 1 and the game is not
            // paused.
            if (controlMode == 1 && !Game1.isPaused)
            {
                float bendMult = 1.25f;
                // twistAmount is set fresh from the left stick X each frame; the sideways-travel
                // term below may add to it.
                twistAmount = -xpl * 1.1f;
                if (!Game1.makePose)
                {
                    // armAmount's target is clamped to [−1, 0.1]. SmoothStep with 0.5 weights by
                    // exactly 0.5, so it closes half the gap each frame. Pose mode takes the
                    // target from lt instead of the left stick Y.
                    armAmount = MathHelper.SmoothStep(armAmount, MathHelper.Clamp(-ypl * bendMult, -1.0f, 0.1f), 0.5f);
                }
                else
                {
                    armAmount = MathHelper.SmoothStep(armAmount, MathHelper.Clamp(-lt * bendMult, -1.0f, 0.1f), 0.5f);
                }
                // The tuck target is ypl·1.25, eased with amount 0.8 (weight 0.896), then clamped
                // to [−1.25, 0.625].
                tuckAmount = MathHelper.Clamp(MathHelper.SmoothStep(tuckAmount, ypl * bendMult, 0.8f), -1.0f * bendMult, 0.5f * bendMult);
                // Above root speed 10, on the ground, with both sticks' X inside ±0.25, tDiff
                // eases toward the dot product of the travel direction and bone 4's left axis.
                // That value is in [−1, 1], so the body twists toward sideways travel. Otherwise
                // tDiff keeps its last value and is not added.
                if (Bones[0].bEntity.LinearVelocity.Length() > 10.0f && isBoardOnGround && xpl > -0.25f && xpl < 0.25f && xpr > -0.25f && xpr < 0.25f)
                {
                    tDiff = MathHelper.SmoothStep(tDiff, Vector3.Dot(Vector3.Normalize(Bones[0].bEntity.LinearVelocity), Vector3.Normalize(Bones[4].bEntity.OrientationMatrix.Left)), 0.075f);
                    twistAmount += tDiff;
                }
                if (eBoard1.LinearVelocity.Length() > 20.0f && isBoardOnGround)
                {
                    // bDiff measures how sideways the board moves: the absolute dot product of
                    // board velocity and its left axis, from 0 to 1. It decays when the board is
                    // slow or airborne.
                    bDiff = MathHelper.SmoothStep(bDiff, Math.Abs(Vector3.Dot(Vector3.Normalize(eBoard1.LinearVelocity), Vector3.Normalize(eBoard1.OrientationMatrix.Left))), 0.1f);
                }
                else
                {
                    bDiff = MathHelper.SmoothStep(bDiff, 0.0f, 0.5f);
                }
                if (bDiff > 0.05f)
                {
                    // The number of trail calls grows with bDiff. For 0.3 the loop runs while i <
                    // 2.5, giving 2 calls; for 1.0 it runs while i < 6, giving 5.
                    for (int i = 1; i < bDiff * 5.0f + 1; i++)
                    {

                        UpdateTrails();
                    }
                }
                float forceMult = 0.001f;
                float applyLerp = 0.15f;
                // tLength is the vehicle speed plus 0.1, so the lean target is not exactly zero at
                // rest.
                float tLength = vehicle.Body.LinearVelocity.Length() + 0.1f;
                if (Game1.hasStartedLevel[playerNumber])
                {
                    // A negative spin on wheel 0 flips the sign of every input here. With xpl =
                    // 0.5 and speed 100 the target is −0.05, clamped to [turnRateMin, 0] when
                    // spinning forward.
                    if (vehicle.Wheels[0].Shape.SpinVelocity >= 0)
                    {
                        if (xpl >= 0)
                        {
                            leanAmount = MathHelper.SmoothStep(leanAmount, MathHelper.Clamp(-xpl * tLength * forceMult, turnRateMin, 0.0f), applyLerp);
                        }
                        else
                        {
                            leanAmount = MathHelper.SmoothStep(leanAmount, MathHelper.Clamp(-xpl * tLength * forceMult, 0.0f, turnRateMax), applyLerp);
                        }
                        // The side and front bends follow the right stick, eased halfway each
                        // frame and inverted when the spin is negative.
                        bendAmountSide = MathHelper.SmoothStep(bendAmountSide, ypr * bendMult, 0.5f);
                        bendAmountFront = MathHelper.SmoothStep(bendAmountFront, -xpr * bendMult, 0.5f);
                    }
                    else
                    {
                        if (xpl >= 0)
                        {
                            leanAmount = MathHelper.SmoothStep(leanAmount, MathHelper.Clamp(xpl * tLength * forceMult, 0.0f, turnRateMax), applyLerp);
                        }
                        else
                        {
                            leanAmount = MathHelper.SmoothStep(leanAmount, MathHelper.Clamp(xpl * tLength * forceMult, turnRateMin, 0.0f), applyLerp);
                        }
                        bendAmountSide = MathHelper.SmoothStep(bendAmountSide, -ypr * bendMult, 0.5f);
                        bendAmountFront = MathHelper.SmoothStep(bendAmountFront, xpr * bendMult, 0.5f);
                    }
                }
                // After the menu but before the level starts, these pose amounts are zeroed so the
                // body waits in a neutral stance.
                if (Game1.menuDone && !Game1.hasStartedLevel[playerNumber])
                {
                    leanAmount = 0.0f;
                    bendAmountSide = 0.0f;
                    twistAmount = 0.0f;
                    tuckAmount = 0.0f;
                    armAmount = 0.0f;
                }
                // After death, moving either stick turns on the motors of every bone except index
                // 0. Releasing both sticks turns them off again, so the body goes limp.
                if (gps.ThumbSticks.Left.Length() > 0.1f || gps.ThumbSticks.Right.Length() > 0.1f)
                {
                    if (isDead)
                    {
                        int i = 0;
                        foreach (Bone b in Bones)
                        {
                            if (i > 0)
                            {
                                b.bMotor.IsActive = true;
                            }
                            i++;
                        }
                    }
                }
                if (!(gps.ThumbSticks.Left.Length() > 0.1f) && !(gps.ThumbSticks.Right.Length() > 0.1f))
                {
                    if (isDead)
                    {
                        int i = 0;
                        foreach (Bone b in Bones)
                        {
                            if (i > 0)
                            {
                                b.bMotor.IsActive = false;
                            }
                            i++;
                        }
                    }
                }
                float steerCap = 0.1f;
                float steerLerp = 0.2f;
                // steerSpin falls as wheel 0 spins faster, from 1.125 at rest to 0.125 at |spin|
                // 400 or more. A spin of 200 gives 0.625. The steerCap and steerLerp values set
                // here replace the earlier ones.
                float steerSpin = (450 - MathHelper.Clamp(Math.Abs(vehicle.Wheels[0].Shape.SpinVelocity), 0, 400)) / 400;
                steerLerp = 0.25f;
                // sideThing is the left stick X, negated while wheel 0's spin is zero or positive.
                float sideThing = xpl;
                if (vehicle.Wheels[0].Shape.SpinVelocity >= 0)
                {
                    sideThing = -xpl;
                }
                else if (vehicle.Wheels[0].Shape.SpinVelocity < 0)
                {
                    sideThing = xpl;
                }
                steerCap = 0.5f;
                // With a forward spin, wheels 1 and 3 ease toward −sideThing·0.5·steerSpin, while
                // wheels 0 and 2 are set outright to a quarter of +sideThing·0.5·steerSpin. At
                // rest with xpl = 1, that is 0.5625 and −0.1406.
                if (vehicle.Wheels[0].Shape.SpinVelocity >= 0)
                {
                    vehicle.Wheels[1].Shape.SteeringAngle = MathHelper.Lerp(vehicle.Wheels[1].Shape.SteeringAngle, -sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[3].Shape.SteeringAngle = MathHelper.Lerp(vehicle.Wheels[3].Shape.SteeringAngle, -sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[0].Shape.SteeringAngle = MathHelper.Lerp(0, sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[2].Shape.SteeringAngle = MathHelper.Lerp(0, sideThing * steerCap * steerSpin, steerLerp);
                }
                else
                {
                    // With a negative spin the roles swap: wheels 0 and 2 ease and wheels 1 and 3
                    // are set to a quarter of their target.
                    vehicle.Wheels[1].Shape.SteeringAngle = MathHelper.Lerp(0, -sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[3].Shape.SteeringAngle = MathHelper.Lerp(0, -sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[0].Shape.SteeringAngle = MathHelper.Lerp(vehicle.Wheels[0].Shape.SteeringAngle, sideThing * steerCap * steerSpin, steerLerp);
                    vehicle.Wheels[2].Shape.SteeringAngle = MathHelper.Lerp(vehicle.Wheels[2].Shape.SteeringAngle, sideThing * steerCap * steerSpin, steerLerp);
                }
                // While the stick is outside ±0.1, every wheel's dynamic sliding friction eases
                // toward dfTurn, and otherwise toward dfStraight, at rate dfLerp.
                if (xpl < -0.1f || xpl > 0.1f)
                {
                    foreach (Wheel w in vehicle.Wheels)
                    {
                        w.SlidingFriction.DynamicCoefficient = MathHelper.SmoothStep(w.SlidingFriction.DynamicCoefficient, dfTurn, dfLerp);
                    }
                }
                else
                {
                    foreach (Wheel w in vehicle.Wheels)
                    {
                        w.SlidingFriction.DynamicCoefficient = MathHelper.SmoothStep(w.SlidingFriction.DynamicCoefficient, dfStraight, dfLerp);
                    }
                }
                // saBoard engages in the air while boosting, starting from the board's current
                // orientation so there is no snap. It is released when boosting stops or the board
                // lands.
                if (!isBoardOnGround && isBoosting && !saBoard.IsActive)
                {
                    saBoard.Settings.Servo.Goal = eBoard1.Orientation;
                    saBoard.IsActive = true;
                }
                if (!isBoardOnGround && !isBoosting && saBoard.IsActive)
                {
                    saBoard.IsActive = false;
                }
                if (isBoardOnGround && saBoard.IsActive && !isBoosting)
                {
                    saBoard.IsActive = false;
                }
                // On the ground while boosting, the goal is refreshed and the motor is then
                // switched off.
                if (isBoardOnGround && saBoard.IsActive && isBoosting)
                {
                    saBoard.Settings.Servo.Goal = eBoard1.Orientation;
                    saBoard.IsActive = false;
                }
                if (isBoosting)
                {
                    // While boosting, the goal is rebuilt every frame from the current orientation
                    // plus a small yaw from twist and pitch from tuck. A twist of 1 gives 0.075
                    // radians of yaw.
                    saBoard.Settings.Servo.Goal = eBoard1.Orientation * Quaternion.CreateFromYawPitchRoll(twistAmount * 0.075f, -tuckAmount * 0.04f, 0.0f);
                }
                if (Game1.menuDone && utSpring != null && Game1.gameTerrain != null)
                {
                    // A fresh trigger press starts a spin boost only when less than 0.35 of the
                    // previous timer remains. The left trigger sets direction +1 for 0.5; the
                    // right sets −1 for 1.0, both with multiplier 100.
                    if (gps.IsButtonDown(Buttons.LeftTrigger) && lastGPS.IsButtonUp(Buttons.LeftTrigger) && trBoostTime <= 0.35f)
                    {
                        trBoostMult = 100;
                        trBoostTime = 0.5f;
                        trLastBoostTime = 0.5f;
                        trBoostDirection = 1.0f;
                    }
                    else if (gps.IsButtonDown(Buttons.RightTrigger) && lastGPS.IsButtonUp(Buttons.RightTrigger) && trBoostTime <= 0.35f)
                    {
                        trBoostMult = 100;
                        trBoostTime = 1.0f;
                        trLastBoostTime = 1.0f;
                        trBoostDirection = -1.0f;
                    }
                    if (trBoostTime > 0)
                    {
                        // In the same frame as the press, this block already runs, so the
                        // multiplier decays 100, 90, 81 and so on while the timer counts down by
                        // dt.
                        trBoostMult = MathHelper.Lerp(trBoostMult, 0.0f, 0.1f);
                        // The timer before this frame's step, so the reset branch below sees a
                        // positive last value once the timer runs out.
                        trLastBoostTime = trBoostTime;
                        trBoostTime -= dt;
                    }
                    else if (trBoostTime <= 0 && trLastBoostTime > 0)
                    {
                        // When the timer runs out, the multiplier returns to 1 and the direction
                        // to 0, ending the boost; the cleared last value stops this branch
                        // repeating.
                        trBoostMult = 1.0f;
                        trBoostDirection = 0.0f;
                        trBoostTime = 0;
                        trLastBoostTime = 0;
                    }
                    if (trBoostDirection == 0)
                    {
                        // With no spin boost, turnRate moves 90% of the way toward −xpl·2 each
                        // frame, clamped to [turnRateMin, turnRateMax]. tMult is scaled by the
                        // size of leanAmount.
                        utSpring.turnRate = MathHelper.Clamp(MathHelper.Lerp(utSpring.turnRate, -xpl * 2.0f, 0.9f), turnRateMin, turnRateMax);
                        utSpring.tMult = tMult * Math.Abs(leanAmount);
                    }
                    else
                    {
                        // During a spin boost the target is direction·(2 + multiplier), and the
                        // clamp range is scaled by the multiplier, so both shrink as the
                        // multiplier decays. tMult is the multiplier itself.
                        utSpring.turnRate = MathHelper.Clamp(MathHelper.Lerp(utSpring.turnRate, trBoostDirection * 2.0f + trBoostDirection * trBoostMult, 0.9f), turnRateMin * trBoostMult, turnRateMax * trBoostMult);
                        utSpring.tMult = Math.Abs(trBoostDirection * trBoostMult);
                    }
                    utSpring.isOnGround = isBoardOnGround;
                }
                // With SmoothStep these give per-frame weights of 0.15625 (goalLerpP) and 0.5
                // (goalLerpL).
                float goalLerpP = 0.25f;
                float goalLerpL = 0.5f;

                // The pose is driven only while rl is inactive or in pose mode. Each angle eases
                // toward the bone's limit times a blend of the control amounts and is clamped into
                // [bMin, bMax]. A factor of 1 reaches bMin; larger factors or opposite signs stop
                // at a limit. The angles become the motor's servo goal.
                if (!rl.IsActive || Game1.makePose)
                {
                    // Only bones 0, 1 and 4 get Update(dt) in this block.
                    Bones[0].Update(dt);
                    int bpos = 1;
                    Bones[bpos].Update(dt);
                    // Bone 1: pitch from lean, half of tuck and front bend; yaw from 0.7 of twist;
                    // roll from side bend.
                    Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + ((-tuckAmount * 0.5f) + (bendAmountFront * 0.85f))), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (twistAmount * 0.7f), goalLerpP), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (bendAmountSide * 0.85f), goalLerpP), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    Quaternion quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    bpos = 2;
                    // Bone 2 uses the same blend with 0.4 of tuck and 0.9 of twist.
                    Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + ((-tuckAmount * 0.4f) + (bendAmountFront * 0.85f))), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (twistAmount * 0.9f), goalLerpP), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (bendAmountSide * 0.85f), goalLerpP), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    bpos = 3;
                    // Bone 3 has no lean term; its pitch follows a tenth of tuck plus front bend,
                    // with full twist for yaw.
                    Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (((tuckAmount * 0.1f)) + (bendAmountFront * 0.85f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (twistAmount * 1.0f), goalLerpP), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (bendAmountSide * 0.85f), goalLerpP), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    bpos = 4;
                    Bones[bpos].Update(dt);
                    // Either sign of tuck gives bone 4 the same pitch and yaw targets; bZRot is
                    // not changed here and keeps its earlier value.
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (tuckAmount * 0.1f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (twistAmount * 1.0f), goalLerpP), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (tuckAmount * 0.1f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (twistAmount * 1.0f), goalLerpP), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 11 follows tuck only. Its yaw target is zero, and the goal combines
                    // roll about Forward with pitch about Right, leaving bYRot out. Negative tuck
                    // uses larger gains.
                    bpos = 11;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-tuckAmount * 0.5f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (-tuckAmount * 0.0f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (tuckAmount * 0.5f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-tuckAmount * 0.18f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (-tuckAmount * 0.0f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (tuckAmount * 0.2f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    quat = Quaternion.CreateFromAxisAngle(Vector3.Forward, Bones[bpos].bZRot) * Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 12 turns about Right alone, from lean plus tuck, with a gain of 0.83
                    // for negative tuck and 0.7 otherwise.
                    bpos = 12;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (tuckAmount * 0.83f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (tuckAmount * 0.7f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    }
                    quat = Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 13 blends lean with the opposite of tuck for pitch, and takes small yaw
                    // and roll from tuck; roll is zero for positive tuck.
                    bpos = 13;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (-tuckAmount * 0.35f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (-tuckAmount * 0.2f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (-tuckAmount * 0.1f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (-tuckAmount * 0.4f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (-tuckAmount * 0.11f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (tuckAmount * 0.0f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 14 repeats bone 11 with the tuck signs on pitch and roll reversed, and
                    // yaw driven by 0.38 of tuck when tuck is negative.
                    bpos = 14;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-tuckAmount * 0.5f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (tuckAmount * 0.38f * 1.0f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (-tuckAmount * 0.5f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-tuckAmount * 0.18f), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (tuckAmount * 0.0f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (-tuckAmount * 0.2f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    quat = Quaternion.CreateFromAxisAngle(Vector3.Forward, Bones[bpos].bZRot) * Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 15 repeats bone 12's hinge rule exactly.
                    bpos = 15;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (tuckAmount * 0.83f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (tuckAmount * 0.7f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    }
                    quat = Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 16 repeats bone 13 with the yaw and roll signs flipped.
                    bpos = 16;
                    if (tuckAmount < 0)
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (-tuckAmount * 0.35f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (tuckAmount * 0.2f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (tuckAmount * 0.1f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    else
                    {
                        Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f + (-tuckAmount * 0.4f)), goalLerpL), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * (tuckAmount * 0.11f), goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                        Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (tuckAmount * 0.0f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    }
                    quat = Quaternion.CreateFromYawPitchRoll(Bones[bpos].bYRot, Bones[bpos].bXRot, Bones[bpos].bZRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;

                    // Bone 5 pitches from lean at the slower rate. Its yaw blends arm, tuck and
                    // any negative side bend. For arm −0.5, tuck −0.4 and side −0.2, final is −3 −
                    // 0.6 − 0.44 = −4.04, times bMin.Y, then clamped.
                    bpos = 5;
                    Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f), goalLerpP), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    // Both branches make the tuck term −1.5·|tuck|, so tucking either way adds the
                    // same amount.
                    if (tuckAmount <= 0)
                    {
                        float final = (armAmount * 6.0f) + (tuckAmount * 1.5f);
                        if (bendAmountSide <= 0)
                        {
                            final += (bendAmountSide * 2.2f);
                        }
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * final, goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    else
                    {
                        float final = (armAmount * 6.0f) + (-tuckAmount * 1.5f);
                        if (bendAmountSide <= 0)
                        {
                            final += (bendAmountSide * 2.2f);
                        }
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMin.Y * final, goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMin.Z * (-tuckAmount * 0.25f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    // The goal applies Up, then Forward, then Right, in that order, using the Z, Y
                    // and X angles.
                    quat = Quaternion.Identity;
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Up, Bones[bpos].bZRot);
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Forward, Bones[bpos].bYRot);
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                    // Bone 8 scales by bMax rather than bMin. Side bend is subtracted only when
                    // positive, and positive tuck has no effect, because its factor is 0.
                    bpos = 8;
                    Bones[bpos].bXRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bXRot, Bones[bpos].bMin.X * (-leanAmount * 1.0f), goalLerpP), Bones[bpos].bMin.X, Bones[bpos].bMax.X);
                    if (tuckAmount <= 0)
                    {
                        float final = (armAmount * 6.0f) + (tuckAmount * 1.5f);
                        if (bendAmountSide > 0)
                        {
                            final -= (bendAmountSide * 2.2f);
                        }
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMax.Y * final, goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    else
                    {
                        float final = (armAmount * 6.0f) + ((-tuckAmount * 0.0f));
                        if (bendAmountSide > 0)
                        {
                            final -= (bendAmountSide * 2.2f);
                        }
                        Bones[bpos].bYRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bYRot, Bones[bpos].bMax.Y * final, goalLerpL), Bones[bpos].bMin.Y, Bones[bpos].bMax.Y);
                    }
                    Bones[bpos].bZRot = MathHelper.Clamp(MathHelper.SmoothStep(Bones[bpos].bZRot, Bones[bpos].bMax.Z * (-tuckAmount * 0.25f), goalLerpL), Bones[bpos].bMin.Z, Bones[bpos].bMax.Z);
                    quat = Quaternion.Identity;
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Up, Bones[bpos].bZRot);
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Forward, Bones[bpos].bYRot);
                    quat *= Quaternion.CreateFromAxisAngle(Vector3.Right, Bones[bpos].bXRot);
                    Bones[bpos].bMotor.Settings.Servo.Goal = quat;
                }
            }
        }
    }
}
