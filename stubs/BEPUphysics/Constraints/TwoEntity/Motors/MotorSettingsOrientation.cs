// Stands in for BEPUphysics v1's MotorSettingsOrientation: the settings of an angular motor.
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class MotorSettingsOrientation : MotorSettings
    {
        ServoSettingsOrientation servo = new ServoSettingsOrientation();

        public ServoSettingsOrientation Servo
        {
            get { return servo; }
        }
    }
}
