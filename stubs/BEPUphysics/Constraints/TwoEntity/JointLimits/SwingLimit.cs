// Stands in for BEPUphysics v1's SwingLimit: keeps the angle between an axis fixed on entity A
// and an axis fixed on entity B under a maximum, done by Jitter2's ConeLimit.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.JointLimits
{
    /// <summary>
    /// The world axes given are fixed in the entities' local frames at construction. Uses the
    /// default spring.
    /// </summary>
    public class SwingLimit : SolverUpdateable
    {
        SpringSettings springSettings = new SpringSettings();
        Vector3 localAxisA;
        Vector3 localAxisB;
        float maximumAngle;

        public SwingLimit(Entity connectionA, Entity connectionB, Vector3 axisA, Vector3 axisB, float maximumAngle)
        {
            entityA = connectionA;
            entityB = connectionB;
            localAxisA = Vector3.Transform(Vector3.Normalize(axisA), Quaternion.Conjugate(connectionA.Orientation));
            localAxisB = Vector3.Transform(Vector3.Normalize(axisB), Quaternion.Conjugate(connectionB.Orientation));
            this.maximumAngle = maximumAngle;
        }

        internal override Constraint[] CreatePieces(World world, RigidBody a, RigidBody b)
        {
            ConeLimit cone = world.CreateConstraint<ConeLimit>(a, b);
            cone.Initialize(Conversions.ToJ(Vector3.Transform(localAxisA, entityA.Orientation)),
                Conversions.ToJ(Vector3.Transform(localAxisB, entityB.Orientation)),
                new AngularLimit(JAngle.FromRadian(0), JAngle.FromRadian(maximumAngle)));
            return new Constraint[] { cone };
        }

        internal override void UpdatePieces(Constraint[] pieces, float dt)
        {
            ConeLimit cone = (ConeLimit)pieces[0];
            float softness, errorReduction;
            springSettings.Compute(dt, out softness, out errorReduction);
            cone.Softness = softness;
            cone.Bias = errorReduction;
        }
    }
}
