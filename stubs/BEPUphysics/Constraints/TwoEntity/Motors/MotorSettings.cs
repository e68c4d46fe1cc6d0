// Stands in for BEPUphysics v1's MotorSettings: the mode shared by every motor's settings.
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    /// <summary>
    /// Only a Servomechanism motor acts here; the game never runs a motor in velocity mode.
    /// </summary>
    public class MotorSettings
    {
        public MotorMode Mode { get; set; }
    }
}
