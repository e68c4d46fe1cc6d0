// Stands in for BEPUphysics's BEPUphysics.ResourceManagement namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.ResourceManagement
{
    internal static class NamespaceAnchor
    {
    }
}
