// Stands in for BEPUphysics v1's EllipseSwingLimit, which the game names only as a field type
// and never makes.
namespace BEPUphysics.Constraints.TwoEntity.JointLimits
{
    public class EllipseSwingLimit
    {
    }
}
