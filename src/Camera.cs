using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Entities;

namespace AvatarPoser
{
    /// <summary>
    /// One camera per player slot (0, 1, 2). Until ActivateChaseCameraMode is called it looks
    /// from Position along Yaw and Pitch. In chase mode it orbits the chased entity at
    /// distanceToTarget, behind its heading v, and the right stick turns Yaw and Pitch.
    /// </summary>
    public class Camera
    {
        #region Variables

        public int playerNumber;

        public Vector3 Position;
        public float Yaw, Pitch, PitchO, YawAngle;

        public Matrix ViewMatrix;
        public Matrix ProjectionMatrix;
        public Matrix WorldMatrix;

        //Chase
        public bool isChaseCameraMode;
        public Entity entityToChase;
        public Vector3 offsetFromChaseTarget;
        public bool transformOffset;
        public float distanceToTarget, distanceToTargetO, distMove;
        public float vDist = 1, oDist = 1;
        public Vector3 v;
        public float timeSinceStart;
        private Func<BroadPhaseEntry, bool> terrainFilter;

        #endregion

        /// <summary>
        /// The speed of the demos' free-flying camera is not used: outside chase mode the camera
        /// stays where it was put.
        /// </summary>
        public Camera(int player, Vector3 position, float speed, float pitch, float yaw, Matrix projection)
        {
            playerNumber = player;
            Position = position;
            Pitch = pitch;
            PitchO = pitch;
            Yaw = yaw;
            ProjectionMatrix = projection;

            // The view is valid before the first Update, since some screens draw first.
            Update(0, new GamePadState());
        }

        public void ActivateChaseCameraMode(Entity target, Vector3 offset, bool TransformOffset, float distance)
        {
            entityToChase = target;
            offsetFromChaseTarget = offset;
            transformOffset = TransformOffset;
            distanceToTarget = distance;
            distanceToTargetO = distance;
            v = target.WorldTransform.Left;
            timeSinceStart = 0;
            isChaseCameraMode = true;
        }

        public void DeactivateChaseCameraMode()
        {
            isChaseCameraMode = false;
            entityToChase = null;
        }

        private bool TerrainFilter(BroadPhaseEntry entry)
        {
            return entry.CollisionRules.Group == Game1.gameTerrain.gTerrain;
        }

        public void Update(float dt, GamePadState gps)
        {
            if (isChaseCameraMode)
            {
                // Right stick: pushing right turns the view right, pushing up raises it. Pitch stays
                // short of straight down and only a little above level, so the camera keeps over
                // the ground.
                Yaw -= gps.ThumbSticks.Right.X * 2f * dt;
                Pitch = MathHelper.Clamp(Pitch + gps.ThumbSticks.Right.Y * 1.5f * dt, -1.4f, 0.2f);

                // The heading v eases toward the direction of travel on the ground plane, once the
                // rider moves faster than 1 unit per second.
                Vector3 velocity = entityToChase.LinearVelocity;
                velocity.Y = 0;
                if (velocity.Length() > 1)
                {
                    v = Vector3.Lerp(v, Vector3.Normalize(velocity), MathHelper.Clamp(2f * dt, 0, 1));
                }
                v.Y = 0;
                if (v.LengthSquared() < 0.0001f)
                {
                    v = Vector3.Forward;
                }
                v.Normalize();

                // The distance grows with speed, up to 40 units more at 800 units per second.
                distanceToTarget = (distanceToTargetO + MathHelper.Clamp(entityToChase.LinearVelocity.Length() / 20f, 0, 40) + distMove) * vDist;

                Vector3 target = entityToChase.Position + offsetFromChaseTarget;
                if (transformOffset)
                {
                    target = entityToChase.Position + Vector3.Transform(offsetFromChaseTarget, entityToChase.Orientation);
                }

                // The heading angle turns Forward onto v; Yaw and Pitch orbit from there.
                Matrix rotation = Matrix.CreateFromYawPitchRoll((float)Math.Atan2(-v.X, -v.Z) + Yaw, Pitch, 0);
                Vector3 goal = target + rotation.Backward * distanceToTarget;

                // The first update after the chase starts (or restarts) puts the camera in place at
                // once; after that it follows smoothly. A frozen camera (right-stick click) stays
                // where it is and only turns to keep the rider in view.
                if (timeSinceStart == 0)
                {
                    Position = goal;
                }
                else if (!Game1.playerFreezeCam[playerNumber])
                {
                    Position = Vector3.Lerp(Position, goal, MathHelper.Clamp(8f * dt, 0, 1));
                }
                timeSinceStart += dt;

                // Behind a rider going downhill the slope rises, so a camera level with the rider
                // would sit inside the mountain: it is kept a few units above the snow under it.
                if (Game1.menuDone && Game1.gameTerrain != null && Game1.gameTerrain.isTerrainLoaded)
                {
                    if (terrainFilter == null)
                    {
                        terrainFilter = TerrainFilter;
                    }
                    RayCastResult ground;
                    if (Game1.bepu.Space.RayCast(new Ray(Position + Vector3.Up * 10000, Vector3.Down), 20000, terrainFilter, out ground))
                    {
                        Position.Y = Math.Max(Position.Y, ground.HitData.Location.Y + 4);
                    }
                }

                ViewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
                WorldMatrix = Matrix.Invert(ViewMatrix);
            }
            else
            {
                WorldMatrix = Matrix.CreateFromYawPitchRoll(Yaw, Pitch, 0) * Matrix.CreateTranslation(Position);
                ViewMatrix = Matrix.Invert(WorldMatrix);
            }

            // The heading of the camera's Backward vector, as IntroCamera.YawAngle; WorldMatrix is
            // the inverse view.
            YawAngle = (float)Math.Atan2(WorldMatrix.Backward.X, WorldMatrix.Backward.Z);
        }
    }
}
