/*
 * Handles the game-time lifecycle of one player's ragdoll and snowboard: StartLevel records the
 * starting pose, Draw renders the shadow, boards, avatars and particles, FallAndDie turns the body
 * into a limp ragdoll, ResetPlayer puts everything back, and Dispose tears it all out of the
 * physics space. StartLevel's saved bone and board poses are what ResetPlayer restores, so
 * StartLevel must have run at least once before a reset gives a meaningful pose. FallAndDie and
 * ResetPlayer are paired: the first loosens motors, enables extra constraints and detaches the
 * board joints, and the second restores motor settings from stored originals and reattaches.
 * Per-player state is shared through static Game1 arrays, indexed by playerNumber in most places
 * and by the controller playerIndex for avatars.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using BEPUphysics;
using BEPUphysics.CollisionTests.Manifolds;
using BEPUphysics.Vehicle;
namespace AvatarPoser
{
    public partial class Actor
    {
        //this class should contain all the needed information to determine ragdoll behavior.

        public void StartLevel()
        {
            // Snapshot every bone's rendered (interpolated) pose as its starting pose; ResetPlayer
            // copies these back into the entities.
            foreach (Bone b in Bones)
            {
                // Orientation is stored as a matrix, so ResetPlayer has to convert it back with
                // Quaternion.CreateFromRotationMatrix.
                b.startingOrientation = Matrix.CreateFromQuaternion(b.bEntity.BufferedStates.InterpolatedStates.Orientation);
                b.startingPosition = b.bEntity.BufferedStates.InterpolatedStates.Position;
            }

            //Save Snowboard-only variables
            eBoard1SO = eBoard1.BufferedStates.InterpolatedStates.Orientation;
            // eBoard1SP and eBoard1SO are reused by ResetPlayer both to place the board and as
            // servo goals; tsa takes the raw, non-interpolated orientation instead.
            eBoard1SP = eBoard1.BufferedStates.InterpolatedStates.Position;
            tsa = eBoard1.Orientation;

            //Activate 'sl' and 'sa'
            sl.IsActive = !sl.IsActive;
            // These are toggles, not assignments. ResetPlayer leaves both active, so a call here
            // after a reset switches them off and frees the board. The goals below are only
            // written when the toggle turns them on.
            sa.IsActive = !sa.IsActive;
            if (sl.IsActive)
            {
                sl.Settings.Servo.Goal = eBoard1SP; // Instead of loading a position that was set when the player died, it should be the same as the position when the level started.
                sa.Settings.Servo.Goal = eBoard1SO; // Instead of loading an orientation that was set when the player died, it should be the same as the orientation when the level started.
            }

            // Cleared again by ResetPlayer, so this flag marks whether the current attempt has
            // begun.
            Game1.hasStartedLevel[playerNumber] = true;
        }

        private void UpdateTrails()
        {
            // Trail particles only appear at 20 units per second or more, measured on the board's
            // linear velocity.
            if (eBoard1.LinearVelocity.Length() >= 20)
            {
                // The random offset lies in a board-space box: x in [-1, 1), y in [-1, 0), z in
                // [-4, 4). It is rotated by the board orientation, so the spray follows the
                // board's length, and each particle inherits the board velocity.
                Game1.TrailParticles[playerNumber].AddParticle(eBoard1.Position + Vector3.Transform(new Vector3(((float)r.NextDouble() * 2) - 1, -1 + (float)r.NextDouble(), (((float)r.NextDouble() * 8f) - 4)), eBoard1.Orientation), eBoard1.LinearVelocity);
            }
        }

        private void UpdateFireTrails()
        {
            // Fire spawns 6 units along the board's local +Z axis and is launched 50 units per
            // second along that same axis on top of the board velocity.
            Vector3 SPos = Vector3.Transform(new Vector3(0, 0, 6), eBoard1.Orientation);
            Vector3 SDir = Vector3.Transform(new Vector3(0, 0, 50), eBoard1.Orientation);
            // Four particles per call, all with the same position and velocity; the particle
            // system supplies any spread.
            for (int i = 0; i < 4; i++)
            {
                Game1.FireParticles[playerNumber].AddParticle(eBoard1.Position + SPos, eBoard1.LinearVelocity + SDir);
            }
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime, Matrix ViewMatrix, Matrix ProjectionMatrix)
        {
            //seriously, this is where I draw the actual player.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            // Opaque blending with normal depth testing for the solid geometry drawn first.
            Game1.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            // The shadow is drawn only during play on loaded terrain, not in pose mode or the
            // menu.
            if (Game1.menuDone && Game1.gameTerrain != null && Game1.makePose == false)
            {
                // Cast straight down from the root bone. On a miss, shadowDistance and
                // shadowMatrix keep last frame's values, so the shadow stays where it was.
                if (Game1.bepu.Space.RayCast(new Ray(Bones[0].bEntity.Position, Vector3.Down), 100000f, rayCastFilter, out shadowResult))
                {
                    // Down is a unit vector, so T is the distance in world units from the root
                    // bone to the ground hit.
                    shadowDistance = shadowResult.HitData.T;

                    shadowNormal = Vector3.Normalize(new Vector3(shadowResult.HitData.Normal.X, shadowResult.HitData.Normal.Y, shadowResult.HitData.Normal.Z));
                    // Up × normal is zero on flat ground and grows with the sine of the slope. Its
                    // components are then used directly as yaw, pitch and roll angles.
                    shadowSlope = Vector3.Cross(Vector3.Up, shadowNormal);
                    // Each frame moves 10% toward the target tilt, so the shadow eases onto a new
                    // slope instead of snapping to it.
                    shadowMatrix = Matrix.Lerp(shadowMatrix, Matrix.CreateFromYawPitchRoll(shadowSlope.Y, shadowSlope.X, shadowSlope.Z), 0.1f);
                }

                Game1.effect.GraphicsDevice.DepthStencilState = DepthStencilState.None;
                // With depth testing off, the quad lies on the terrain without fighting it; it is
                // blended translucently over what is already drawn.
                Game1.effect.GraphicsDevice.BlendState = BlendState.NonPremultiplied;

                // Alpha fades with height: at distance 0 it is 0.75, and from 500 up it is 0.75 -
                // 500/1200 ≈ 0.33.
                Game1.qeShadow.Alpha = 0.75f - MathHelper.Clamp(shadowDistance, 0, 500) / 1200;
                Game1.qeShadow.View = ViewMatrix;
                // Scale grows with height, from 0.5 at distance 0 to 0.5 + 400/300 ≈ 1.83 at 400
                // or more. The quad is then tilted by shadowMatrix and moved to the hit point
                // below the root bone.
                Game1.qeShadow.World = Matrix.CreateScale(0.5f + MathHelper.Clamp(shadowDistance, 0, 400) / 300) * shadowMatrix * Matrix.CreateTranslation(Bones[0].bEntity.Position + (Vector3.Down * shadowDistance));
                Game1.qeShadow.Projection = ProjectionMatrix;
                foreach (EffectPass pass in Game1.qeShadow.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Four vertices and two triangles: a single quad.
                    graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, Game1.qShadow.Vertices, 0, 4, Game1.qShadow.Indexes, 0, 2);
                }
                // Restore the states the rest of Draw expects.
                Game1.effect.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                Game1.effect.GraphicsDevice.BlendState = BlendState.Opaque;
            }

            // This player's board is always drawn. The second player's board is drawn only in a
            // two-player game after the menu.
            DrawSnowboard(ViewMatrix, ProjectionMatrix);
            if (Game1.numPlayers == 2 && Game1.player[playerNumber2] != null && Game1.menuDone == true)
            {
                DrawSnowboard2(ViewMatrix, ProjectionMatrix);
            }


            // Debug view: each vehicle wheel is shown as a textured quad aligned to the wheel's
            // shape transform.
            if (Game1.bepu.debugPhysics)
            {
                graphics.BlendState = BlendState.AlphaBlend;

                qeWheel.View = ViewMatrix;
                qeWheel.Projection = ProjectionMatrix;
                int i = 0;
                // i counts wheels. The first two are shifted -0.1 along their local Y axis, the
                // rest +0.1.
                foreach (Wheel w in vehicle.Wheels)
                {
                    if (i == 0 || i == 1)
                    {
                        // Each quad is drawn twice, rotated +90° and then -90° about X. The two
                        // copies share a plane but face opposite ways, so the quad is visible from
                        // both sides.
                        Matrix temp = Matrix.CreateRotationX(MathHelper.ToRadians(90));
                        // Matrices apply left to right: local rotation, then the small offset,
                        // then the wheel's world transform.
                        qeWheel.World = temp * Matrix.CreateTranslation(0, -0.1f, 0) * w.Shape.WorldTransform;
                        foreach (EffectPass pass in qeWheel.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, qWheel.Vertices, 0, 4, qWheel.Indexes, 0, 2);
                        }
                        qeWheel.World = Matrix.Invert(temp) * Matrix.CreateTranslation(0, -0.1f, 0) * w.Shape.WorldTransform;
                        foreach (EffectPass pass in qeWheel.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, qWheel.Vertices, 0, 4, qWheel.Indexes, 0, 2);
                        }
                    }
                    else
                    {
                        // 270° equals -90°, so these wheels get the same pair of orientations as
                        // the first two, just drawn in the opposite order.
                        Matrix temp = Matrix.CreateRotationX(MathHelper.ToRadians(270));
                        qeWheel.World = temp * Matrix.CreateTranslation(0, 0.1f, 0) * w.Shape.WorldTransform;
                        foreach (EffectPass pass in qeWheel.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, qWheel.Vertices, 0, 4, qWheel.Indexes, 0, 2);
                        }
                        qeWheel.World = Matrix.Invert(temp) * Matrix.CreateTranslation(0, 0.1f, 0) * w.Shape.WorldTransform;
                        foreach (EffectPass pass in qeWheel.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, qWheel.Vertices, 0, 4, qWheel.Indexes, 0, 2);
                        }
                    }
                    i++;
                }
                // Restore opaque blending after the translucent debug quads.
                graphics.BlendState = BlendState.Opaque;
            }

            // Actor number 2 is drawn with the shared menu avatar. Other actors look up their
            // avatar by controller index, cast from playerIndex.
            if (playerNumber != 2)
            {
                if(Game1.avatars[(int)this.playerIndex] != null)
                if (Game1.avatars[(int)this.playerIndex].isAvatarLoaded)
                {
                    // Scale the avatar by 5, then drop it by h × 2.6875 (h/2 × 2.15 × 2.5).
                    // Because the drop comes before the root rotation, the offset tilts with the
                    // body. The whole model is then placed at the root bone.
                    Matrix world = Matrix.CreateScale(5) * Matrix.CreateTranslation(0, -h / 2f * 2.15f * 2.5f, 0) * Matrix.CreateFromQuaternion(Bones[0].bEntity.Orientation) * Matrix.CreateTranslation(Bones[0].bEntity.Position);

                    Game1.avatars[(int)this.playerIndex].Draw(graphics, world, ViewMatrix, ProjectionMatrix);
                }

                //For 2 players
                if (Game1.numPlayers == 2 && Game1.player[playerNumber2] != null)
                {
                    // The other player's avatar is found by that player's controller index.
                    if (Game1.avatars[(int)Game1.player[playerNumber2].playerIndex] != null && Game1.avatars[(int)Game1.player[playerNumber2].playerIndex].isAvatarLoaded)
                    {
                        // Same placement as above, using the other player's height h and root
                        // bone, so both riders appear in this view.
                        Matrix world = Matrix.CreateScale(5) * Matrix.CreateTranslation(0, -Game1.player[playerNumber2].h / 2f * 2.15f * 2.5f, 0) * Matrix.CreateFromQuaternion(Game1.player[playerNumber2].Bones[0].bEntity.Orientation) * Matrix.CreateTranslation(Game1.player[playerNumber2].Bones[0].bEntity.Position);

                        Game1.avatars[(int)Game1.player[playerNumber2].playerIndex].Draw(graphics, world, ViewMatrix, ProjectionMatrix);
                    }
                }
            }
            else
            {
                if (Game1.menuAvatar != null)
                {
                    if (Game1.menuAvatar.isAvatarLoaded)
                    {
                        Matrix world = Matrix.CreateScale(5) * Matrix.CreateTranslation(0, -h / 2f * 2.15f * 2.5f, 0) * Matrix.CreateFromQuaternion(Bones[0].bEntity.Orientation) * Matrix.CreateTranslation(Bones[0].bEntity.Position);

                        Game1.menuAvatar.Draw(graphics, world, ViewMatrix, ProjectionMatrix);
                    }
                }
            }

            // Both players' trail, fire and cloud systems are given this view's camera before
            // drawing, so each viewport shows every rider's effects.
            if (Game1.particlesEnabled)
            {
                Game1.TrailParticles[playerNumber].SetCamera(ViewMatrix, ProjectionMatrix);
                Game1.FireParticles[playerNumber].SetCamera(ViewMatrix, ProjectionMatrix);
                Game1.CloudParticles[playerNumber].SetCamera(ViewMatrix, ProjectionMatrix);
                Game1.TrailParticles[playerNumber].Draw(gameTime);
                Game1.FireParticles[playerNumber].Draw(gameTime);
                Game1.CloudParticles[playerNumber].Draw(gameTime);

                if (Game1.numPlayers == 2 && Game1.player[playerNumber2] != null)
                {
                    Game1.TrailParticles[playerNumber2].SetCamera(ViewMatrix, ProjectionMatrix);
                    Game1.FireParticles[playerNumber2].SetCamera(ViewMatrix, ProjectionMatrix);
                    Game1.CloudParticles[playerNumber2].SetCamera(ViewMatrix, ProjectionMatrix);
                    Game1.TrailParticles[playerNumber2].Draw(gameTime);
                    Game1.FireParticles[playerNumber2].Draw(gameTime);
                    Game1.CloudParticles[playerNumber2].Draw(gameTime);
                }
            }
        }

        private void DrawBoxModel(Model m)
        {

        }

        /// <summary>
        /// Draws only the first mesh of this player's snowboard model, with lighting copied from
        /// the shared Game1 light settings.
        /// </summary>
        public void DrawSnowboard(Matrix view, Matrix projection)
        {

            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            Game1.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;


            // Only Meshes[0] is configured and drawn; any further meshes in the model are ignored.
            ModelMesh m = Game1.mSnowboard[playerNumber].Meshes[0];
            foreach (BasicEffect b in m.Effects)
            {
                b.EnableDefaultLighting();
                b.LightingEnabled = true;
                b.PreferPerPixelLighting = true;
                b.View = view;
                // Scale is non-uniform (0.1 along X, 0.085 along Y and Z) and the model is lowered
                // 0.3 before following the physics board's world transform.
                b.World = Matrix.CreateScale(0.1f, 0.085f, 0.085f) * Matrix.CreateTranslation(new Vector3(0, -0.3f, 0)) * eBoard1.WorldTransform;
                b.Projection = projection;
                b.FogEnabled = false;
                b.AmbientLightColor = Game1.lAmbientColor;
                b.DiffuseColor = Game1.lDiffuseColor;
                b.EmissiveColor = Game1.lEmissiveColor;
                b.SpecularColor = Game1.lSpecularColor;
                b.DirectionalLight0.Enabled = Game1.l0Enabled;
                // BasicEffect lights take a direction vector, so the shared settings are
                // normalized here in case they are not unit length.
                b.DirectionalLight0.Direction = Vector3.Normalize(Game1.l0Direction);
                b.DirectionalLight0.DiffuseColor = Game1.l0DiffuseColor;
                b.DirectionalLight0.SpecularColor = Game1.l0SpecularColor;
                b.DirectionalLight1.Enabled = Game1.l1Enabled;
                b.DirectionalLight1.Direction = Vector3.Normalize(Game1.l1Direction);
                b.DirectionalLight1.DiffuseColor = Game1.l1DiffuseColor;
                b.DirectionalLight1.SpecularColor = Game1.l1SpecularColor;
                b.TextureEnabled = true;

                // The player's chosen board texture is used once the menu is finished or while the
                // level-select screen exists. Otherwise the shared random board index is used.
                if (Game1.menuDone || Game1.levelSelectScreen != null)
                {
                    //Use the board property
                    b.Texture = Game1.texSnowboard[Game1.playerSnowboard[playerNumber]];
                }
                else
                {
                    b.Texture = Game1.texSnowboard[Game1.randomBoard];
                }
            }

            // Draw runs only after every effect of the mesh has been set up in the loop above.
            m.Draw();
        }

        /// <summary>
        /// Draws the second player's board in this view. Unlike DrawSnowboard, it doesn't call
        /// EnableDefaultLighting or set fog, and its texture always follows that player's
        /// selection.
        /// </summary>
        public void DrawSnowboard2(Matrix view, Matrix projection)
        {

            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            Game1.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;


            ModelMesh m = Game1.mSnowboard[playerNumber2].Meshes[0];
            foreach (BasicEffect b in m.Effects)
            {
                b.LightingEnabled = true;
                b.PreferPerPixelLighting = true;
                b.View = view;
                // Same scale and offset as DrawSnowboard, applied to the other player's board
                // entity.
                b.World = Matrix.CreateScale(0.1f, 0.085f, 0.085f) * Matrix.CreateTranslation(new Vector3(0, -0.3f, 0)) * Game1.player[playerNumber2].eBoard1.WorldTransform;
                b.Projection = projection;
                b.AmbientLightColor = Game1.lAmbientColor;
                b.DiffuseColor = Game1.lDiffuseColor;
                b.EmissiveColor = Game1.lEmissiveColor;
                b.SpecularColor = Game1.lSpecularColor;
                b.DirectionalLight0.Enabled = Game1.l0Enabled;
                b.DirectionalLight0.Direction = Vector3.Normalize(Game1.l0Direction);
                b.DirectionalLight0.DiffuseColor = Game1.l0DiffuseColor;
                b.DirectionalLight0.SpecularColor = Game1.l0SpecularColor;
                b.DirectionalLight1.Enabled = Game1.l1Enabled;
                b.DirectionalLight1.Direction = Vector3.Normalize(Game1.l1Direction);
                b.DirectionalLight1.DiffuseColor = Game1.l1DiffuseColor;
                b.DirectionalLight1.SpecularColor = Game1.l1SpecularColor;
                b.TextureEnabled = true;

                //Use the board property
                b.Texture = Game1.texSnowboard[Game1.playerSnowboard[playerNumber2]];
            }

            m.Draw();
        }

        /// <summary>
        /// Turns the rider into a ragdoll: mutes the board sound, makes bones grippy, loosens or
        /// disables joint motors, randomizes the avatar's face and detaches the board.
        /// </summary>
        public void FallAndDie()
        {
            if (playerNumber != 2)
            {
                // The looping board sound is silenced by setting its volume to zero rather than
                // stopping it; actor 2 has no board sound entry to touch.
                if (Game1.sndBoardI[this.playerNumber].State == SoundState.Playing)
                {
                    Game1.sndBoardI[this.playerNumber].Volume = 0f;
                }
            }

            //Set the ragdoll for all Bones
            int i = 0;
            foreach (Bone b in Bones)
            {
                // Full friction with little bounce makes limbs grip the ground instead of sliding.
                // ResetPlayer sets friction back to 0.
                b.bEntity.Material.KineticFriction = 1f;
                b.bEntity.Material.StaticFriction = 1f;
                b.bEntity.Material.Bounciness = 0.075f;

                if (Game1.menuDone)
                {
                    // In play the inverse inertia is 5, so limbs spin more easily; in the menu it
                    // is 1. ResetPlayer uses 0.5.
                    b.bEntity.LocalInertiaTensorInverse = BEPUphysics.MathExtensions.Matrix3X3.CreateScale(5);
                }
                else
                {
                    b.bEntity.LocalInertiaTensorInverse = BEPUphysics.MathExtensions.Matrix3X3.CreateScale(1);
                }

                // Bone 0 is the root and has no motor, so it is skipped.
                if (i != 0)
                {
                    // Three cases. In the menu without splash screens, motors switch off entirely.
                    // With splash screens, softness is scaled by 50 for bones 11 and 14, 200 for
                    // 12 and 15, and 1500 for all others. In play, softness is scaled by 20.
                    if (!Game1.menuDone && Game1.splashScreens == null)
                    {
                        b.bMotor.IsActive = false;
                    }
                    else if (!Game1.menuDone && Game1.splashScreens != null)
                    {
                        if (i == 11 || i == 14)
                        {
                            // Softness is multiplied, not set, so repeated deaths without a reset
                            // would compound. ResetPlayer avoids this by restoring bMotorSoftnessO
                            // first.
                            b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 50;
                        }
                        else if (i == 12 || i == 15)
                        {
                            b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 200;
                        }
                        else
                        {
                            b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 1500;
                        }
                    }
                    else if(Game1.menuDone)
                    {
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= 20;
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= 1f;
                    }
                    b.MakeDead();
                    // The sw and tw constraints, where a bone has them, switch on only while dead;
                    // ResetPlayer turns them off again.
                    b.sw?.IsActive = true;
                    b.tw?.IsActive = true;
                }
                i++;
            }

            // The expression is randomized only outside the splash screens. Next(0, 14) yields
            // 0–13 and Next(0, 5) yields 0–4; any exception from the avatar lookup is swallowed.
            if (Game1.splashScreens == null)
            {
                //Also, change expression to looking shocked, pained, etc.
                try
                {
                    Game1.avatars[this.playerNumber].avatarExpression.Mouth = (AvatarMouth)Game1.r.Next(0, 14);
                    Game1.avatars[this.playerNumber].avatarExpression.LeftEye = (AvatarEye)Game1.r.Next(0, 14);
                    Game1.avatars[this.playerNumber].avatarExpression.RightEye = (AvatarEye)Game1.r.Next(0, 14);
                    
                    Game1.avatars[this.playerNumber].avatarExpression.LeftEyebrow = (AvatarEyebrow)Game1.r.Next(0, 5);
                    Game1.avatars[this.playerNumber].avatarExpression.RightEyebrow = (AvatarEyebrow)Game1.r.Next(0, 5);
                }
                catch { }
            }

            try
            {
                // Deactivating both board joints lets the board separate from the body.
                // ResetPlayer reactivates them.
                jBoard1.IsActive = false;
                jBoard2.IsActive = false;

            }
            catch { }
        }

        /// <summary>
        /// Restores the state saved by StartLevel and undoes what FallAndDie changed, then resets
        /// the camera and avatar expression.
        /// </summary>
        public void ResetPlayer()
        {
            /*
             * Here's how the player is reset:
             * Set position to resting pose
             * Set orientation to resting pose
             * Set ANGULAR velocity and LINEAR velocity to zero.
             * Clear all active keys (this is done in Game1)
             */

            int i = 0;
            // Velocity and momentum are both zeroed so no leftover motion carries over into the
            // restored pose.
            foreach (Bone b in Bones)
            {
                b.bEntity.Position = b.startingPosition;
                b.bEntity.Orientation = Quaternion.CreateFromRotationMatrix(b.startingOrientation);

                b.bEntity.AngularVelocity = Vector3.Zero;
                b.bEntity.AngularMomentum = Vector3.Zero;
                b.bEntity.LinearVelocity = Vector3.Zero;
                b.bEntity.LinearMomentum = Vector3.Zero;
                // Frictionless bones with inverse inertia 0.5 are the riding setup, replacing the
                // grippy ragdoll values.
                b.bEntity.LocalInertiaTensorInverse = BEPUphysics.MathExtensions.Matrix3X3.CreateScale(0.5f);
                b.bEntity.Material.KineticFriction = 0f;
                b.bEntity.Material.StaticFriction = 0f;
                b.timeOnGround = 0f;

                // Each non-root motor first gets its original softness and error factor back, then
                // one multiplier set: arm multipliers for bones 5–10, the general ones for every
                // other bone.
                if (i > 0)
                {
                    b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness = b.bMotorSoftnessO;
                    b.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor = b.bMotorErrorO;
                    if (i >= 11 && i <= 16)
                    {
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMult;
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMult;
                    }
                    else if (i >= 5 && i <= 10)
                    {
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMultArms;
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMultArms;
                    }
                    else
                    {
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMult;
                        b.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMult;
                    }
                    // Motors go back on, and the death-only sw and tw constraints go off.
                    b.MakeAlive();
                    b.bMotor.IsActive = true;

                    b.sw?.IsActive = false;
                    b.tw?.IsActive = false;
                }
                i++;
            }


            //Reset Snowboard board variables and other things here
            eBoard1.Position = eBoard1SP;
            eBoard1.Orientation = eBoard1SO;
            eBoard1.AngularVelocity = Vector3.Zero;
            eBoard1.AngularMomentum = Vector3.Zero;
            eBoard1.LinearVelocity = Vector3.Zero;
            eBoard1.LinearMomentum = Vector3.Zero;
            // Reattach the board joints that FallAndDie switched off.
            if (!jBoard1.IsActive)
            {
                jBoard1.IsActive = true;
            }
            if (!jBoard2.IsActive)
            {
                jBoard2.IsActive = true;
            }
            this.isDead = false;
            this.isFinished = false;
            this.totalTime = 0f;
            this.hintFade = 0f;
            this.hintFadeGoal = 0f;

            // downTimeY is a single shared Game1 value, so resetting either player clears it.
            Game1.downTimeY = 0f;
            Game1.hasStartedLevel[playerNumber] = false;
            Game1.canUseBooster[playerNumber] = false;
            // Both servos are forced on and pinned to the level-start pose. The next StartLevel
            // toggles them off.
            sl.IsActive = true;
            sa.IsActive = true;
            sa.Settings.Servo.Goal = eBoard1SO; // Instead of loading an orientation that was set when the player died, it should be the same as the orientation when the level started.
            sl.Settings.Servo.Goal = eBoard1SP; // Instead of loading a position that was set when the player died, it should be the same as the position when the level started.

            //the next section is for resetting the camera after the player resets
            Game1.bepu.Camera[this.playerNumber].Pitch = Game1.bepu.Camera[playerNumber].PitchO;
            // Camera yaw and distance multipliers return to neutral, and the camera's side vector
            // is taken from the chased entity's Left axis.
            Game1.bepu.Camera[this.playerNumber].Yaw = 0f;
            Game1.bepu.Camera[this.playerNumber].vDist = 1f;
            Game1.bepu.Camera[this.playerNumber].oDist = 1f;
            Game1.bepu.Camera[this.playerNumber].v = Game1.bepu.Camera[this.playerNumber].entityToChase.WorldTransform.Left;
            Game1.bepu.Camera[this.playerNumber].distanceToTarget = (Game1.bepu.Camera[this.playerNumber].distanceToTargetO +
                (MathHelper.Clamp(Game1.bepu.Camera[this.playerNumber].entityToChase.LinearVelocity.Length() / 20f, 0, 40)) + Game1.bepu.Camera[playerNumber].distMove) * Game1.bepu.Camera[playerNumber].vDist;
            Game1.bepu.Camera[this.playerNumber].timeSinceStart = 0f;
            // Both the base and current camera distance are set to the player's configured
            // distance.
            Game1.bepu.Camera[this.playerNumber].distanceToTargetO = Game1.playerCameraDistance[playerNumber];
            Game1.bepu.Camera[this.playerNumber].distanceToTarget = Game1.playerCameraDistance[playerNumber];

            // Avatars are looked up by controller index here, while FallAndDie changed the one at
            // playerNumber.
            if (Game1.avatars[(int)playerIndex] != null)
            {
                if (Game1.avatars[(int)playerIndex].isAvatarLoaded)
                {
                    Game1.avatars[(int)playerIndex].ResetExpression();
                }
            }
        }

        /// <summary>
        /// Removes this actor's constraints, bones, vehicle and board handlers from the physics
        /// space and clears its Game1 slots, leaving the object unusable.
        /// </summary>
        public void Dispose()
        {
            // Each removal is wrapped separately so one failure, such as an object not being in
            // the space, doesn't stop the rest.
            try
            {
                Game1.bepu.Space.Remove(sa);
            }
            catch { }
            try
            {
                Game1.bepu.Space.Remove(sl);
            }
            catch { }
            try
            {
                Game1.bepu.Space.Remove(saBoard);
            }
            catch { }
            try
            {
                // utSpring is removed from the space only when the menu is finished.
                if (Game1.menuDone)
                {
                    Game1.bepu.Space.Remove(utSpring);
                }
            }
            catch { }
            try
            {
                Game1.bepu.Space.Remove(jBoard1);
            }
            catch { }
            try
            {
                Game1.bepu.Space.Remove(jBoard2);
            }
            catch { }
            sa = null;
            sl = null;
            saBoard = null;
            usBoard = null;
            utSpring = null;
            jBoard1 = null;
            jBoard2 = null;

            int i = 0;
            foreach (Bone b in Bones)
            {
                // For non-root bones the constraints are removed before the entity they act on;
                // the root bone has only its entity.
                if (i > 0)
                {
                    try
                    {
                        Game1.bepu.Space.Remove(b.sw);
                    }
                    catch { }
                    try
                    {
                        Game1.bepu.Space.Remove(b.tw);
                    }
                    catch { }
                    try
                    {
                        Game1.bepu.Space.Remove(b.bMotor);
                    }
                    catch { }
                    try
                    {
                        Game1.bepu.Space.Remove(b.bJoint);
                    }
                    catch { }
                    try
                    {
                        Game1.bepu.Space.Remove(b.bEntity);
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        Game1.bepu.Space.Remove(b.bEntity);
                    }
                    catch { }
                }
                b.bEntity = null;
                i++;
            }
            nullEntity = null;

            // Wheels are detached individually and the list cleared before the vehicle itself
            // leaves the space.
            vehicle.RemoveWheel(w1);
            vehicle.RemoveWheel(w2);
            vehicle.RemoveWheel(w3);
            vehicle.RemoveWheel(w4);
            vehicle.Wheels.Clear();
            w1 = null;
            w2 = null;
            w3 = null;
            w4 = null;
            try
            {
                Game1.bepu.Space.Remove(vehicle);
            }
            catch { }
            vehicle = null;

            //Dispose the testing wheel
            qWheel.Dispose();
            qeWheel.Dispose();
            qeWheel = null;

            //And the ragdoll:
            for (i = Bones.Count - 1; i >= 0; i--)
            {
                Bones[i].bParentEntity = null;

                Bones[i] = null;
                Bones.RemoveAt(i);
            }
            Bones.Clear();
            Bones = null;

            //remove events
            eBoard1.CollisionInformation.Events.InitialCollisionDetected -= cBoardStart;
            eBoard1.CollisionInformation.Events.CollisionEnded -= cBoardEnd;
            eBoard1 = null;

            rayCastFilter = null;

            r = null;
            // Clears this player's camera and slot in Game1, so other code has to check them for
            // null.
            Game1.bepu.Camera[playerNumber] = null;
            Game1.player[playerNumber] = null;
        }
    }
}
