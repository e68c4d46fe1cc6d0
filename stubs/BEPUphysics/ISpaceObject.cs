// Stands in for BEPUphysics's ISpaceObject: anything that can be added to and removed from a Space.
namespace BEPUphysics
{
    public interface ISpaceObject
    {
    }
}
