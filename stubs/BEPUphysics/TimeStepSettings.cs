// Stands in for BEPUphysics's TimeStepSettings: the length of one fixed step.
namespace BEPUphysics
{
    public class TimeStepSettings
    {
        public float TimeStepDuration = 1f / 60f;
    }
}
