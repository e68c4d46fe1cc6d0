// Stands in for BEPUphysics's BEPUphysics.BroadPhaseEntries.MobileCollidables namespace, which the game imports but takes nothing from; this
// placeholder only makes the namespace exist.
namespace BEPUphysics.BroadPhaseEntries.MobileCollidables
{
    internal static class NamespaceAnchor
    {
    }
}
