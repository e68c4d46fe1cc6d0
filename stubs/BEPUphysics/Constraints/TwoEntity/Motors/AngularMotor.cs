// Stands in for BEPUphysics v1's AngularMotor: a servo that turns entity A (the child) to a goal
// orientation relative to entity B (the parent), done by Jitter2's AngularServo.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    /// <summary>
    /// In servo mode the child is held at R * Goal relative to the parent, R being the Basis
    /// rotation: a goal of identity is the rest pose the basis sets up. Made with the child's
    /// current orientation relative to the parent as its goal.
    /// </summary>
    public class AngularMotor : SolverUpdateable
    {
        MotorSettingsOrientation settings = new MotorSettingsOrientation();
        JointBasis3D basis = new JointBasis3D();
        JQuaternion target;

        public AngularMotor(Entity connectionA, Entity connectionB)
        {
            entityA = connectionA;
            entityB = connectionB;
            settings.Servo.Goal = Quaternion.Normalize(Quaternion.Conjugate(connectionB.Orientation) * connectionA.Orientation);
        }

        public MotorSettingsOrientation Settings
        {
            get { return settings; }
        }

        public JointBasis3D Basis
        {
            get { return basis; }
        }

        internal override bool IsSolved
        {
            get { return IsActive && settings.Mode == MotorMode.Servomechanism; }
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            // Jitter2 turns body 2 relative to body 1, so the parent is body 1.
            AngularServo servo = world.CreateConstraint<AngularServo>(b, a);
            target = Target();
            servo.Initialize(target);
            servo.MaximumTorque = float.PositiveInfinity;
            return new Constraint[] { servo };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            AngularServo servo = (AngularServo)pieces[0];
            JQuaternion next = Target();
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

        JQuaternion Target()
        {
            return Conversions.ToJ(Quaternion.Normalize(basis.rotation * settings.Servo.Goal));
        }
    }
}
