// Stands in for BEPUphysics v1's RaycastWheelShape: a wheel that touches the ground along its
// suspension ray.
using Microsoft.Xna.Framework;

namespace BEPUphysics.Vehicle
{
    public class RaycastWheelShape : WheelShape
    {
        public RaycastWheelShape(float graphicalRadius, Matrix localGraphicTransform)
        {
            radius = graphicalRadius;
            this.localGraphicTransform = localGraphicTransform;
        }
    }
}
