// Stands in for BEPUphysics's BEPUphysics.RayTracing namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.RayTracing
{
    internal static class NamespaceAnchor
    {
    }
}
