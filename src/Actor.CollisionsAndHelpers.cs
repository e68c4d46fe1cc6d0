/*
 * Handles snowboard contact events for an actor and supplies small angle and ray-cast helpers. The
 * contact handlers keep isBoardTouchingGround current, and a fast hit on a tree triggers
 * FallAndDie once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using BEPUphysics;
using BEPUphysics.Entities;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.CollisionShapes;
using BEPUphysics.DataStructures;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework.Input;
using BEPUphysics.Entities.Prefabs;
using AvatarPoser.BEPUSystems;
using BEPUphysics.Constraints;
using BEPUphysics.Vehicle;
using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace AvatarPoser
{
    public partial class Actor
    {
        /// <summary>
        /// Raised when a board contact begins. It always marks the board as grounded. A contact
        /// with the tree group kills the actor only when it is still alive and moving faster than
        /// half of fallSpeed.
        /// </summary>
        public void cBoardStart(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, CollidablePairHandler collisionPair)
        {
            isBoardTouchingGround = true;
            if (other.CollisionRules.Group == Game1.gTrees)
            {
                if (isDead == false)
                {

                    // The speed is taken from the first bone's body as the ragdoll's overall
                    // speed. For example, with fallSpeed 20, any tree hit above 10 units per
                    // second is fatal.
                    if (Bones[0].bEntity.LinearVelocity.Length() > fallSpeed / 2)
                    {
                        isDead = true;
                        FallAndDie();
                        Game1.pPart[playerNumber] = "Snowboard";
                    }
                }
            }
        }
        /// <summary>
        /// Any ending contact pair clears the grounded flag.
        /// </summary>
        public void cBoardEnd(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, CollidablePairHandler collisionPair)
        {
            isBoardTouchingGround = false;
        }
        
        public Vector3 ToRads(float xDegrees, float yDegrees, float zDegrees)
        {
            return new Vector3(MathHelper.ToRadians(xDegrees), MathHelper.ToRadians(yDegrees), MathHelper.ToRadians(zDegrees));
        }
        public float ToDegs(float radians)
        {
            return MathHelper.ToDegrees(radians);
        }

        /// <summary>
        /// Angle 0 gives (1,0) and π/2 gives (0,1).
        /// </summary>
        private Vector2 AngleToVector(float angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        /// <summary>
        /// The inverse of AngleToVector, computed with Atan2, so the result lies in (-π, π].
        /// </summary>
        private float VectorToAngle(Vector2 vector)
        {
            return (float)Math.Atan2(vector.Y, vector.X);
        }

        /// <summary>
        /// Lets a ray cast report hits on terrain-group entries and nothing else.
        /// </summary>
        private bool RayCastFilter(BEPUphysics.BroadPhaseSystems.BroadPhaseEntry entry)
        {
            return entry.CollisionRules.Group == Game1.gameTerrain.gTerrain;
        }
    }
}
