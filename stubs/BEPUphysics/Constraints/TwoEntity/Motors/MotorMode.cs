// Stands in for BEPUphysics v1's MotorMode: whether a motor drives a velocity or a goal.
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    /// <summary>
    /// Motors start as velocity motors; the game switches every motor it makes to a servo.
    /// </summary>
    public enum MotorMode
    {
        VelocityMotor,
        Servomechanism
    }
}
