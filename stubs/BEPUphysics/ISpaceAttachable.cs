// Part of the BEPUphysics stand-in (no BEPU counterpart): the hook through which constraints and
// the vehicle join and leave a Space. Space.Add calls OnAdded after its own bookkeeping,
// Space.Remove calls OnRemoved before its own.
namespace BEPUphysics
{
    internal interface ISpaceAttachable : ISpaceObject
    {
        void OnAdded(Space space);
        void OnRemoved(Space space);
    }
}
