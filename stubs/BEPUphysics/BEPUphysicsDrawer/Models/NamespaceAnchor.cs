// Stands in for BEPUphysicsDrawer's BEPUphysicsDrawer.Models namespace, which the game imports but
// takes nothing from; this placeholder only makes the namespace exist.
namespace BEPUphysicsDrawer.Models
{
    internal static class NamespaceAnchor
    {
    }
}
