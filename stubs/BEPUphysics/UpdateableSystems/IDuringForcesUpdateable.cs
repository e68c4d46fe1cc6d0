// Stands in for BEPUphysics's IDuringForcesUpdateable: updated once per step, after gravity and
// before the solver.
namespace BEPUphysics.UpdateableSystems
{
    public interface IDuringForcesUpdateable
    {
        void Update(float dt);
    }
}
