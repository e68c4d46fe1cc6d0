// Stands in for BEPUphysics's Solver: the iteration count of the constraint solver.
namespace BEPUphysics.SolverSystems
{
    public class Solver
    {
        public int IterationLimit { get; set; } = 10;
    }
}
