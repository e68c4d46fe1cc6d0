// Stands in for BEPUphysics's EntityBufferedStates: the entity's buffered states, which are never
// enabled and so equal the current state.
using BEPUphysics.Entities;

namespace BEPUphysics.EntityStateManagement
{
    public class EntityBufferedStates
    {
        internal EntityBufferedStates(Entity entity)
        {
            InterpolatedStates = new InterpolatedStatesAccessor(entity);
        }

        public InterpolatedStatesAccessor InterpolatedStates { get; private set; }
    }
}
