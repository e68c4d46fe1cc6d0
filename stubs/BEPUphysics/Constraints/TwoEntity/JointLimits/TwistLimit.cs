// Stands in for BEPUphysics v1's TwistLimit: keeps the twist of entity B relative to entity A
// about their axes between a minimum and a maximum, done by Jitter2's TwistAngle.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.JointLimits
{
    /// <summary>
    /// The world axes given are fixed in the entities' local frames at construction. Twist is
    /// measured from the pose in the step the limit was first solved for its bodies (right after
    /// construction in the game, where limits are made with their bones). Uses the default
    /// spring.
    /// </summary>
    public class TwistLimit : SolverUpdateable
    {
        SpringSettings springSettings = new SpringSettings();
        Vector3 localAxisA;
        Vector3 localAxisB;
        float minimumAngle;
        float maximumAngle;

        public TwistLimit(Entity connectionA, Entity connectionB, Vector3 axisA, Vector3 axisB, float minimumAngle, float maximumAngle)
        {
            entityA = connectionA;
            entityB = connectionB;
            localAxisA = Vector3.Transform(Vector3.Normalize(axisA), Quaternion.Conjugate(connectionA.Orientation));
            localAxisB = Vector3.Transform(Vector3.Normalize(axisB), Quaternion.Conjugate(connectionB.Orientation));
            this.minimumAngle = minimumAngle;
            this.maximumAngle = maximumAngle;
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            TwistAngle twist = world.CreateConstraint<TwistAngle>(a, b);
            twist.Initialize(Conversions.ToJ(Vector3.Transform(localAxisA, entityA.Orientation)),
                Conversions.ToJ(Vector3.Transform(localAxisB, entityB.Orientation)),
                new AngularLimit(JAngle.FromRadian(minimumAngle), JAngle.FromRadian(maximumAngle)));
            return new Constraint[] { twist };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            TwistAngle twist = (TwistAngle)pieces[0];
            float softness, errorReduction;
            springSettings.Compute(dt, out softness, out errorReduction);
            twist.Softness = softness;
            twist.Bias = errorReduction;
        }
    }
}
