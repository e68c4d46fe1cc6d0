// Stands in for BEPUphysics v1's SpringSettings: the stiffness and damping that make a constraint
// soft, turned each step into the softness and error reduction Jitter2's solver takes.
namespace BEPUphysics.Constraints
{
    /// <summary>
    /// A spring of stiffness k and damping c gives, for a step dt, the softness 1 / (dt k + c)
    /// and the error reduction dt k / (dt k + c); the defaults give 1e-5 and 0.1 at 60 steps a
    /// second, the same as the advanced defaults.
    /// </summary>
    public class SpringSettings
    {
        SpringAdvancedSettings advanced = new SpringAdvancedSettings();

        public SpringSettings()
        {
            StiffnessConstant = 600000;
            DampingConstant = 90000;
        }

        public float StiffnessConstant { get; set; }

        public float DampingConstant { get; set; }

        public SpringAdvancedSettings Advanced
        {
            get { return advanced; }
        }

        /// <summary>
        /// Softness and error reduction factor for one step of dt; Jitter2 scales both by 1/dt
        /// itself, as BEPU did.
        /// </summary>
        internal void Compute(float dt, out float softness, out float errorReduction)
        {
            if (advanced.UseAdvancedSettings)
            {
                softness = advanced.Softness;
                errorReduction = advanced.ErrorReductionFactor;
                return;
            }
            float denominator = dt * StiffnessConstant + DampingConstant;
            if (denominator <= 0)
            {
                softness = 0;
                errorReduction = 0;
                return;
            }
            softness = 1 / denominator;
            errorReduction = dt * StiffnessConstant / denominator;
        }
    }
}
