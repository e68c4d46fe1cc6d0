// Stands in for BEPUphysics's PositionUpdateMode: discrete or continuous position updates.
namespace BEPUphysics.PositionUpdating
{
    public enum PositionUpdateMode
    {
        Discrete,
        Continuous
    }
}
