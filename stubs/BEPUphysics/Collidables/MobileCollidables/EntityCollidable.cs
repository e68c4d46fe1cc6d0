// Stands in for BEPUphysics's EntityCollidable: the collision side of an entity, with its rules,
// tag and collision events.
using BEPUphysics.Collidables.Events;
using BEPUphysics.Entities;

namespace BEPUphysics.Collidables.MobileCollidables
{
    public class EntityCollidable : Collidable
    {
        internal EntityCollidable(Entity entity)
        {
            Entity = entity;
            Events = new ContactEventManager<EntityCollidable>(this);
        }

        internal Entity Entity { get; private set; }

        public ContactEventManager<EntityCollidable> Events { get; private set; }
    }
}
