// Stands in for BEPUphysics's CollisionEndedEventHandler<T>: raised when a pair stops touching.
using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace BEPUphysics.Collidables.Events
{
    public delegate void CollisionEndedEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair);
}
