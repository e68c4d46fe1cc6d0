// Part of the BEPUphysics stand-in: a Terrain's entry in Jitter2's DynamicTree, so that body pairs
// reach the Space's broad-phase filter and rays reach the terrain's own grid-indexed ray test.
using BEPUphysics.Collidables;
using Jitter2.Collision;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    internal class TerrainProxy : IDynamicTreeProxy, IRayCastable
    {
        internal TerrainProxy(Terrain terrain, JBoundingBox worldBoundingBox)
        {
            Terrain = terrain;
            WorldBoundingBox = worldBoundingBox;
            SetIndex = -1;
        }

        internal Terrain Terrain { get; private set; }

        public int NodePtr { get; set; }

        public int SetIndex { get; set; }

        public JVector Velocity
        {
            get { return JVector.Zero; }
        }

        public JBoundingBox WorldBoundingBox { get; private set; }

        public bool RayCast(in JVector origin, in JVector direction, out JVector normal, out float lambda)
        {
            Vector3 hitNormal;
            if (Terrain.RayCast(Conversions.ToXna(origin), Conversions.ToXna(direction), out lambda, out hitNormal))
            {
                normal = Conversions.ToJ(hitNormal);
                return true;
            }
            normal = JVector.Zero;
            return false;
        }
    }
}
