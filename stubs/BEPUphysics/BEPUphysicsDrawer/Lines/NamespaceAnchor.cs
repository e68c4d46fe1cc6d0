// Stands in for BEPUphysicsDrawer's BEPUphysicsDrawer.Lines namespace, which the game imports but
// takes nothing from; this placeholder only makes the namespace exist.
namespace BEPUphysicsDrawer.Lines
{
    internal static class NamespaceAnchor
    {
    }
}
