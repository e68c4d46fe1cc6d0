// Stands in for BEPUphysics's SolverSettings: a process-wide solver knob the game only writes.
namespace BEPUphysics.Constraints
{
    public static class SolverSettings
    {
        public static int DefaultMinimumIterations = 1;
    }
}
