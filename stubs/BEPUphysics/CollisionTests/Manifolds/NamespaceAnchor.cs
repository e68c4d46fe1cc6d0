// Stands in for BEPUphysics's BEPUphysics.CollisionTests.Manifolds namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.CollisionTests.Manifolds
{
    internal static class NamespaceAnchor
    {
    }
}
