// Stands in for BEPUphysics v1's WheelSlidingFriction: how hard a wheel grips against sliding
// sideways.
namespace BEPUphysics.Vehicle
{
    /// <summary>
    /// Each coefficient is averaged with the ground's friction; the static one holds at low
    /// sideways speeds, the dynamic one above. A change takes effect in the next step.
    /// </summary>
    public class WheelSlidingFriction
    {
        internal float staticCoefficient;

        public WheelSlidingFriction(float dynamicCoefficient, float staticCoefficient)
        {
            DynamicCoefficient = dynamicCoefficient;
            this.staticCoefficient = staticCoefficient;
        }

        public float DynamicCoefficient { get; set; }
    }
}
