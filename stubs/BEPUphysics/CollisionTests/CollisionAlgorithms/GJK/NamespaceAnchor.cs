// Stands in for BEPUphysics's BEPUphysics.CollisionTests.CollisionAlgorithms.GJK namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.CollisionTests.CollisionAlgorithms.GJK
{
    internal static class NamespaceAnchor
    {
    }
}
