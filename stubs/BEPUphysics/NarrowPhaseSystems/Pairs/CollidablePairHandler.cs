// Stands in for BEPUphysics's CollidablePairHandler: the pair argument of collision events. The
// game's handlers never read it.
namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    public class CollidablePairHandler
    {
    }
}
