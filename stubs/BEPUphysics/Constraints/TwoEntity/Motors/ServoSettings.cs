// Stands in for BEPUphysics v1's ServoSettings: the spring with which a servo pulls toward its
// goal.
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class ServoSettings
    {
        SpringSettings springSettings = new SpringSettings();

        public SpringSettings SpringSettings
        {
            get { return springSettings; }
        }
    }
}
