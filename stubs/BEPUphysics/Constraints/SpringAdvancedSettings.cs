// Stands in for BEPUphysics v1's SpringAdvancedSettings: the solver's softness and error
// reduction given directly, in place of a spring's stiffness and damping.
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints
{
    /// <summary>
    /// When UseAdvancedSettings is on, Softness and ErrorReductionFactor are used as they stand,
    /// whatever the time step.
    /// </summary>
    public class SpringAdvancedSettings
    {
        float softness = 1e-5f;
        float errorReductionFactor = 0.1f;

        public bool UseAdvancedSettings { get; set; }

        /// <summary>
        /// Compliance of the constraint; never below zero.
        /// </summary>
        public float Softness
        {
            get { return softness; }
            set { softness = value < 0 ? 0 : value; }
        }

        /// <summary>
        /// Share of the error corrected in one step; kept within 0 to 1.
        /// </summary>
        public float ErrorReductionFactor
        {
            get { return errorReductionFactor; }
            set { errorReductionFactor = MathHelper.Clamp(value, 0, 1); }
        }
    }
}
