// Stands in for BEPUphysics's RayCastResult: the hit a Space.RayCast found.
namespace BEPUphysics
{
    public struct RayCastResult
    {
        public RayHit HitData;
    }
}
