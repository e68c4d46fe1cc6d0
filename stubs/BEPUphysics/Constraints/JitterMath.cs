// Part of the BEPUphysics v1 stand-in: the conversions between the XNA math types of BEPU's API
// and Jitter2's math types, used by the constraints and the vehicle.
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints
{
    /// <summary>
    /// Component-wise conversions; XNA and Jitter2 quaternions rotate vectors the same way, and
    /// both multiply in the Hamilton order (a * b applies b first).
    /// </summary>
    internal static class JitterMath
    {
        public static JVector ToJitter(Vector3 v)
        {
            return new JVector(v.X, v.Y, v.Z);
        }

        public static Vector3 ToXna(JVector v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        public static JQuaternion ToJitter(Quaternion q)
        {
            q.Normalize();
            return new JQuaternion(q.X, q.Y, q.Z, q.W);
        }

        public static Quaternion ToXna(JQuaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }
}
