// Part of the BEPUphysics stand-in: Jitter2's broad-phase filter for a Space. It applies the
// collision rules (only pairs whose rule is Normal get contacts), skips pairs of two bodies that
// are not dynamic, and makes the contacts of bodies against a terrain.
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.BroadPhaseSystems;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;

namespace BEPUphysics
{
    /// <summary>
    /// Returning false keeps Jitter2 from making contacts for a pair. A terrain pair always returns
    /// false, and its contacts for a dynamic body are made here instead, through Terrain.Collide,
    /// when the collision rules allow it.
    /// </summary>
    internal class SpaceBroadPhaseFilter : IBroadPhaseFilter
    {
        private readonly Space space;

        internal SpaceBroadPhaseFilter(Space space)
        {
            this.space = space;
        }

        public bool Filter(IDynamicTreeProxy proxyA, IDynamicTreeProxy proxyB)
        {
            TerrainProxy terrainProxy = proxyA as TerrainProxy;
            RigidBodyShape shape = proxyB as RigidBodyShape;
            if (terrainProxy == null)
            {
                terrainProxy = proxyB as TerrainProxy;
                shape = proxyA as RigidBodyShape;
            }
            if (terrainProxy != null)
            {
                if (shape != null && shape.RigidBody != null && shape.RigidBody.MotionType == MotionType.Dynamic && IsNormal(terrainProxy.Terrain, shape))
                {
                    terrainProxy.Terrain.Collide(shape, space.TimeStepSettings.TimeStepDuration);
                }
                return false;
            }
            RigidBodyShape shapeA = proxyA as RigidBodyShape;
            RigidBodyShape shapeB = proxyB as RigidBodyShape;
            if (shapeA == null || shapeB == null || shapeA.RigidBody == null || shapeB.RigidBody == null)
            {
                return false;
            }
            if (shapeA.RigidBody.MotionType != MotionType.Dynamic && shapeB.RigidBody.MotionType != MotionType.Dynamic)
            {
                return false;
            }
            BroadPhaseEntry entryA = shapeA.RigidBody.Tag as BroadPhaseEntry;
            return entryA != null && IsNormal(entryA, shapeB);
        }

        private static bool IsNormal(BroadPhaseEntry entry, RigidBodyShape shape)
        {
            BroadPhaseEntry other = shape.RigidBody.Tag as BroadPhaseEntry;
            return other != null && CollisionRules.GetCollisionRule(entry.CollisionRules, other.CollisionRules) <= CollisionRule.Normal;
        }
    }
}
