// Stands in for BEPUphysics's MotionSettings: process-wide integration knobs. The game only writes
// them; the stand-in keeps them and does not change its integration.
using BEPUphysics.PositionUpdating;

namespace BEPUphysics.Settings
{
    public static class MotionSettings
    {
        public static bool ConserveAngularMomentum;
        public static bool UseRk4AngularIntegration;
        public static bool UseExtraExpansionForContinuousBoundingBoxes;
        public static PositionUpdateMode DefaultPositionUpdateMode = PositionUpdateMode.Discrete;
    }
}
