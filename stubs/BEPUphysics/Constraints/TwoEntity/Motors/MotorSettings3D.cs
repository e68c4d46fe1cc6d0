// Stands in for BEPUphysics v1's MotorSettings3D: the settings of a linear motor.
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class MotorSettings3D : MotorSettings
    {
        ServoSettings3D servo = new ServoSettings3D();

        public ServoSettings3D Servo
        {
            get { return servo; }
        }
    }
}
