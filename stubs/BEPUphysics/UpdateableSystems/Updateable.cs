// Stands in for BEPUphysics's Updateable: the base of game classes the Space updates; which stage
// updates it is given by the interfaces it implements.
namespace BEPUphysics.UpdateableSystems
{
    public abstract class Updateable : ISpaceObject
    {
        protected Updateable()
        {
        }
    }
}
