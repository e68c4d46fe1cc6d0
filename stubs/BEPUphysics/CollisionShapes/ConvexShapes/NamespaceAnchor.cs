// Stands in for BEPUphysics's BEPUphysics.CollisionShapes.ConvexShapes namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.CollisionShapes.ConvexShapes
{
    internal static class NamespaceAnchor
    {
    }
}
