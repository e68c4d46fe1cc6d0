// Stands in for BEPUphysics v1's SingleEntityLinearMotor: a servo that pulls a point fixed on one
// entity to a goal position in world space, done by Jitter2's LinearServo against the world.
using BEPUphysics.Constraints.TwoEntity.Motors;
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.SingleEntity
{
    /// <summary>
    /// The world point given at construction is fixed to the entity in its local frame, and is
    /// also the first goal; acts only as a servo.
    /// </summary>
    public class SingleEntityLinearMotor : SolverUpdateable
    {
        MotorSettings3D settings = new MotorSettings3D();
        Vector3 localPoint;
        Vector3 target;

        public SingleEntityLinearMotor(Entity entity, Vector3 point)
        {
            entityA = entity;
            localPoint = Vector3.Transform(point - entity.Position, Quaternion.Conjugate(entity.Orientation));
            settings.Servo.Goal = point;
        }

        public MotorSettings3D Settings
        {
            get { return settings; }
        }

        internal override bool IsSolved
        {
            get { return IsActive && settings.Mode == MotorMode.Servomechanism; }
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            // Body 1 is the world's null body at the origin, so its anchor is the goal itself.
            LinearServo servo = world.CreateConstraint<LinearServo>(b, a);
            target = settings.Servo.Goal;
            Vector3 attached = entityA.Position + Vector3.Transform(localPoint, entityA.Orientation);
            servo.Initialize(Conversions.ToJ(target), Conversions.ToJ(attached));
            servo.MaximumForce = float.PositiveInfinity;
            return new Constraint[] { servo };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            LinearServo servo = (LinearServo)pieces[0];
            if (settings.Servo.Goal != target)
            {
                target = settings.Servo.Goal;
                servo.Anchor1 = Conversions.ToJ(target);
            }
            float softness, errorReduction;
            settings.Servo.SpringSettings.Compute(dt, out softness, out errorReduction);
            servo.Softness = softness;
            servo.Bias = errorReduction;
        }
    }
}
