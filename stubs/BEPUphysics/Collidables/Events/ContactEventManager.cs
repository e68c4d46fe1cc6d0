// Stands in for BEPUphysics's ContactEventManager<T>: the collision events of one collidable. The
// Space raises them after a step, never inside it.
namespace BEPUphysics.Collidables.Events
{
    public class ContactEventManager<T>
    {
        private readonly T owner;

        internal ContactEventManager(T owner)
        {
            this.owner = owner;
        }

        public event InitialCollisionDetectedEventHandler<T> InitialCollisionDetected;

        public event CollisionEndedEventHandler<T> CollisionEnded;

        internal void OnInitialCollisionDetected(Collidable other)
        {
            InitialCollisionDetectedEventHandler<T> handler = InitialCollisionDetected;
            if (handler != null)
            {
                handler(owner, other, null);
            }
        }

        internal void OnCollisionEnded(Collidable other)
        {
            CollisionEndedEventHandler<T> handler = CollisionEnded;
            if (handler != null)
            {
                handler(owner, other, null);
            }
        }
    }
}
