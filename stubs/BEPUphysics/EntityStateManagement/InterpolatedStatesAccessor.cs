// Stands in for BEPUphysics's InterpolatedStatesAccessor. Buffered states are never enabled, so it
// reads the entity's current state.
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.EntityStateManagement
{
    public class InterpolatedStatesAccessor
    {
        private readonly Entity entity;

        internal InterpolatedStatesAccessor(Entity entity)
        {
            this.entity = entity;
        }

        public Vector3 Position
        {
            get { return entity.Position; }
        }

        public Quaternion Orientation
        {
            get { return entity.Orientation; }
        }
    }
}
