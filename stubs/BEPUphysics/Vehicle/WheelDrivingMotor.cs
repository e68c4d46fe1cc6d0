// Stands in for BEPUphysics v1's WheelDrivingMotor. The game builds it with no grip and never
// gives it a target speed, so it drives nothing and the wheels roll freely.
namespace BEPUphysics.Vehicle
{
    public class WheelDrivingMotor
    {
        public WheelDrivingMotor(float gripFriction, float maximumForwardForce, float maximumBackwardForce)
        {
        }
    }
}
