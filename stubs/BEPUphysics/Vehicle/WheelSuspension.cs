// Stands in for BEPUphysics v1's WheelSuspension: the spring and damper between a wheel and the
// vehicle body, along a direction in the body's local frame.
using Microsoft.Xna.Framework;

namespace BEPUphysics.Vehicle
{
    public class WheelSuspension
    {
        internal float stiffnessConstant;
        internal float dampingConstant;
        internal Vector3 localDirection;
        internal float restLength;
        internal Vector3 localAttachmentPoint;
        internal float currentLength;

        public WheelSuspension(float stiffnessConstant, float dampingConstant, Vector3 localDirection, float restLength, Vector3 localAttachmentPoint)
        {
            this.stiffnessConstant = stiffnessConstant;
            this.dampingConstant = dampingConstant;
            this.localDirection = Vector3.Normalize(localDirection);
            this.restLength = restLength;
            this.localAttachmentPoint = localAttachmentPoint;
            currentLength = restLength;
        }
    }
}
