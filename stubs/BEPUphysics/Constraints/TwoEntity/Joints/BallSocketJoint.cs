// Stands in for BEPUphysics v1's BallSocketJoint: keeps a point of entity A and a point of
// entity B together, softly, done by Jitter2's BallSocket.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.Joints
{
    /// <summary>
    /// The anchor given in world space is fixed in both entities' local frames at construction.
    /// </summary>
    public class BallSocketJoint : SolverUpdateable
    {
        SpringSettings springSettings = new SpringSettings();
        Vector3 localAnchorA;
        Vector3 localAnchorB;

        public BallSocketJoint(Entity connectionA, Entity connectionB, Vector3 anchorLocation)
        {
            entityA = connectionA;
            entityB = connectionB;
            localAnchorA = Vector3.Transform(anchorLocation - connectionA.Position, Quaternion.Conjugate(connectionA.Orientation));
            localAnchorB = Vector3.Transform(anchorLocation - connectionB.Position, Quaternion.Conjugate(connectionB.Orientation));
        }

        public SpringSettings SpringSettings
        {
            get { return springSettings; }
        }

        /// <summary>
        /// How far apart the two anchors are now, from A's anchor to B's; large while the soft
        /// joint is stretched by an impact.
        /// </summary>
        public Vector3 Error
        {
            get { return AnchorOf(entityB, localAnchorB) - AnchorOf(entityA, localAnchorA); }
        }

        static Vector3 AnchorOf(Entity entity, Vector3 localAnchor)
        {
            return entity.Position + Vector3.Transform(localAnchor, entity.Orientation);
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            BallSocket socket = world.CreateConstraint<BallSocket>(a, b);
            socket.Initialize(Conversions.ToJ(AnchorOf(entityA, localAnchorA)));
            socket.Anchor2 = Conversions.ToJ(AnchorOf(entityB, localAnchorB));
            return new Constraint[] { socket };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            BallSocket socket = (BallSocket)pieces[0];
            float softness, errorReduction;
            springSettings.Compute(dt, out softness, out errorReduction);
            socket.Softness = softness;
            socket.Bias = errorReduction;
        }
    }
}
