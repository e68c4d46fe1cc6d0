// Stands in for BEPUphysics's InitialCollisionDetectedEventHandler<T>: raised when a pair starts
// touching.
using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace BEPUphysics.Collidables.Events
{
    public delegate void InitialCollisionDetectedEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair);
}
