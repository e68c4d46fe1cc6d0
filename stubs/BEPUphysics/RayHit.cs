// Stands in for BEPUphysics's RayHit: where a ray met a surface.
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    public struct RayHit
    {
        public Vector3 Location;
        public Vector3 Normal;
        public float T;
    }
}
