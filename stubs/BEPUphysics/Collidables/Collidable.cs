// Stands in for BEPUphysics's Collidable: a broad-phase entry that takes part in collisions.
using BEPUphysics.BroadPhaseSystems;

namespace BEPUphysics.Collidables
{
    public abstract class Collidable : BroadPhaseEntry
    {
    }
}
