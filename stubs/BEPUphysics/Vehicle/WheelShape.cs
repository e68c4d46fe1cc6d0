// Stands in for BEPUphysics v1's WheelShape: what a wheel's ray collides with, how fast it spins,
// where it steers and where it is drawn.
using BEPUphysics.CollisionRuleManagement;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Vehicle
{
    /// <summary>
    /// The collision rules the game gives the shape are the ones the suspension ray honours.
    /// </summary>
    public abstract class WheelShape
    {
        internal Wheel wheel;
        internal float radius;
        internal Matrix localGraphicTransform;
        internal float spinAngle;
        CollisionRules collisionRules = new CollisionRules();

        public CollisionRules CollisionRules
        {
            get { return collisionRules; }
        }

        /// <summary>
        /// Rolling speed over the ground divided by the radius, in radians a second: positive
        /// rolling along the body's local forward (-Z), negative backward. It slows down while
        /// the wheel is in the air.
        /// </summary>
        public float SpinVelocity { get; internal set; }

        /// <summary>
        /// Radians about the suspension direction; turns the rolling and sideways directions.
        /// </summary>
        public float SteeringAngle { get; set; }

        /// <summary>
        /// The local graphic transform, spun and steered, turned with the body and placed where
        /// the suspension holds the wheel's centre.
        /// </summary>
        public Matrix WorldTransform
        {
            get
            {
                WheelSuspension suspension = wheel.Suspension;
                Quaternion orientation = wheel.vehicle.Body.Orientation;
                Matrix transform = localGraphicTransform
                    * Matrix.CreateFromAxisAngle(Vector3.Right, spinAngle)
                    * Matrix.CreateFromAxisAngle(suspension.localDirection, SteeringAngle)
                    * Matrix.CreateFromQuaternion(orientation);
                Vector3 direction = Vector3.Transform(suspension.localDirection, orientation);
                transform.Translation = wheel.vehicle.Body.Position
                    + Vector3.Transform(suspension.localAttachmentPoint, orientation)
                    + direction * (suspension.currentLength - radius);
                return transform;
            }
        }
    }
}
