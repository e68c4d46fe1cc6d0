// Stands in for BEPUphysics's BEPUphysics.BroadPhaseEntries namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.BroadPhaseEntries
{
    internal static class NamespaceAnchor
    {
    }
}
