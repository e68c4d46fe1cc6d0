// Stands in for BEPUphysics v1's SingleEntityAngularMotor: a servo that turns one entity to a
// goal orientation in world space, done by Jitter2's AngularServo against the world.
using BEPUphysics.Constraints.TwoEntity.Motors;
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.SingleEntity
{
    /// <summary>
    /// Made with the entity's current orientation as its goal; acts only as a servo.
    /// </summary>
    public class SingleEntityAngularMotor : SolverUpdateable
    {
        MotorSettingsOrientation settings = new MotorSettingsOrientation();
        JQuaternion target;

        public SingleEntityAngularMotor(Entity entity)
        {
            entityA = entity;
            settings.Servo.Goal = entity.Orientation;
        }

        public MotorSettingsOrientation Settings
        {
            get { return settings; }
        }

        internal override bool IsSolved
        {
            get { return IsActive && settings.Mode == MotorMode.Servomechanism; }
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            // Body 1 is the world's null body, whose orientation is the identity.
            AngularServo servo = world.CreateConstraint<AngularServo>(b, a);
            target = Conversions.ToJ(Quaternion.Normalize(settings.Servo.Goal));
            servo.Initialize(target);
            servo.MaximumTorque = float.PositiveInfinity;
            return new Constraint[] { servo };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            AngularServo servo = (AngularServo)pieces[0];
            JQuaternion next = Conversions.ToJ(Quaternion.Normalize(settings.Servo.Goal));
            if (!next.Equals(target))
            {
                target = next;
                servo.TargetRelativeOrientation = target;
            }
            float softness, errorReduction;
            settings.Servo.SpringSettings.Compute(dt, out softness, out errorReduction);
            servo.Softness = softness;
            servo.Bias = errorReduction;
        }
    }
}
