using Microsoft.Xna.Framework;
using BEPUphysics;
using BEPUphysics.MathExtensions;
using BEPUphysics.Settings;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    /// <summary>
    /// Contains some methods to set up common physics configurations.
    /// </summary>
    public static class ConfigurationHelper
    {

        /// <summary>
        /// Resets all settings to their default values.
        /// </summary>
        public static void ApplyDefaultSettings(BEPUphysics.Space space)
        {
            // Sets the shared physics settings back to a known baseline; the other presets only
            // change some of them and are meant to be applied on top of this one.
            BEPUphysics.Settings.MotionSettings.ConserveAngularMomentum = false;
            BEPUphysics.Settings.MotionSettings.DefaultPositionUpdateMode = BEPUphysics.PositionUpdating.PositionUpdateMode.Discrete;
            BEPUphysics.Settings.MotionSettings.UseRk4AngularIntegration = false;
            // These values are static and shared by every space in the process, not only the one
            // passed in.
            BEPUphysics.Constraints.SolverSettings.DefaultMinimumIterations = 1;
            space.Solver.IterationLimit = 10;
            BEPUphysics.CollisionTests.CollisionAlgorithms.GeneralConvexPairTester.UseSimplexCaching = false;
            BEPUphysics.Settings.MotionSettings.UseExtraExpansionForContinuousBoundingBoxes = false;
        }

        /// <summary>
        /// Enables rotation features
        /// </summary>
        public static void ApplyRotationSettings()
        {
            // Conserving angular momentum with RK4 integration gives more natural spinning bodies
            // but costs more work per step.
            BEPUphysics.Settings.MotionSettings.ConserveAngularMomentum = true;
            BEPUphysics.Settings.MotionSettings.UseRk4AngularIntegration = true;
        }

        /// <summary>
        /// Sets up settings to attempt to increase speed.
        /// </summary>
        public static void ApplySemiSpeedySettings()
        {
            // Lets the solver stop a constraint after zero iterations once it settles, trading
            // accuracy for speed.
            BEPUphysics.Constraints.SolverSettings.DefaultMinimumIterations = 0;
        }

        /// <summary>
        /// Sets up settings to further increase speed.
        /// </summary>
        public static void ApplySuperSpeedySettings(BEPUphysics.Space space)
        {
            BEPUphysics.Constraints.SolverSettings.DefaultMinimumIterations = 0;
            // Fewer solver iterations make joints less stiff, so joint Error values grow under the
            // same load.
            space.Solver.IterationLimit = 5;
            BEPUphysics.CollisionTests.CollisionAlgorithms.GeneralConvexPairTester.UseSimplexCaching = true;
        }

        /// <summary>
        /// Sets up settings to improve physical stability.
        /// </summary>
        public static void ApplyMediumHighStabilitySettings(BEPUphysics.Space space)
        {
            // Continuous updating stops fast bodies passing through thin objects and only affects
            // bodies created after it is set.
            BEPUphysics.Settings.MotionSettings.DefaultPositionUpdateMode = BEPUphysics.PositionUpdating.PositionUpdateMode.Continuous;
            BEPUphysics.Constraints.SolverSettings.DefaultMinimumIterations = 2;
            space.Solver.IterationLimit = 15;
        }

        /// <summary>
        /// Sets up settings to improve physical stability at the cost of runtime performance.
        /// </summary>
        public static void ApplyHighStabilitySettings(BEPUphysics.Space space)
        {
            BEPUphysics.Settings.MotionSettings.DefaultPositionUpdateMode = BEPUphysics.PositionUpdating.PositionUpdateMode.Continuous;
            // Larger bounding boxes catch contacts earlier for fast bodies, at the cost of more
            // collision pairs to check.
            BEPUphysics.Settings.MotionSettings.UseExtraExpansionForContinuousBoundingBoxes = true;
            BEPUphysics.Constraints.SolverSettings.DefaultMinimumIterations = 5;
            space.Solver.IterationLimit = 50;
        }
    }
}
