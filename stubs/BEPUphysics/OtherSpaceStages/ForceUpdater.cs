// Stands in for BEPUphysics's ForceUpdater: the gravity the Space applies to dynamic entities.
using Microsoft.Xna.Framework;

namespace BEPUphysics.OtherSpaceStages
{
    public class ForceUpdater
    {
        public Vector3 Gravity { get; set; }
    }
}
