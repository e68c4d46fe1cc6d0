// Stands in for BEPUphysics v1's WeldJoint: holds two entities at the position and orientation
// they had relative to each other when it was made, done by Jitter2's BallSocket and an
// AngularServo with no torque limit.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.SolverGroups
{
    /// <summary>
    /// The ball socket sits midway between the two centres. The relative pose is taken at
    /// construction, so a weld switched back on, or made again for new bodies, pulls the
    /// entities back into it. Uses the default spring.
    /// </summary>
    public class WeldJoint : SolverUpdateable
    {
        SpringSettings springSettings = new SpringSettings();
        Vector3 localAnchorA;
        Vector3 localAnchorB;
        JQuaternion relativeOrientation;

        public WeldJoint(Entity connectionA, Entity connectionB)
        {
            entityA = connectionA;
            entityB = connectionB;
            Vector3 anchor = (connectionA.Position + connectionB.Position) / 2;
            localAnchorA = Vector3.Transform(anchor - connectionA.Position, Quaternion.Conjugate(connectionA.Orientation));
            localAnchorB = Vector3.Transform(anchor - connectionB.Position, Quaternion.Conjugate(connectionB.Orientation));
            relativeOrientation = Conversions.ToJ(Quaternion.Normalize(Quaternion.Conjugate(connectionA.Orientation) * connectionB.Orientation));
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            BallSocket socket = world.CreateConstraint<BallSocket>(a, b);
            socket.Initialize(Conversions.ToJ(entityA.Position + Vector3.Transform(localAnchorA, entityA.Orientation)));
            socket.Anchor2 = Conversions.ToJ(entityB.Position + Vector3.Transform(localAnchorB, entityB.Orientation));
            AngularServo servo = world.CreateConstraint<AngularServo>(a, b);
            servo.Initialize(relativeOrientation);
            servo.MaximumTorque = float.PositiveInfinity;
            return new Constraint[] { socket, servo };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            BallSocket socket = (BallSocket)pieces[0];
            AngularServo servo = (AngularServo)pieces[1];
            float softness, errorReduction;
            springSettings.Compute(dt, out softness, out errorReduction);
            socket.Softness = softness;
            socket.Bias = errorReduction;
            servo.Softness = softness;
            servo.Bias = errorReduction;
        }
    }
}
