// Stands in for BEPUphysics's GeneralConvexPairTester: only its warm-start knob, which the game
// only writes.
namespace BEPUphysics.CollisionTests.CollisionAlgorithms
{
    public class GeneralConvexPairTester
    {
        public static bool UseSimplexCaching;
    }
}
