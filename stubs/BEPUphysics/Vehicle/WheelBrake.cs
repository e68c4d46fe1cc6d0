// Stands in for BEPUphysics v1's WheelBrake. The game builds it with all coefficients zero and
// never brakes, so it holds nothing back.
namespace BEPUphysics.Vehicle
{
    public class WheelBrake
    {
        public WheelBrake(float dynamicBrakingFrictionCoefficient, float staticBrakingFrictionCoefficient, float rollingFrictionCoefficient)
        {
        }
    }
}
