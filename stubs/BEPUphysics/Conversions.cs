// Part of the BEPUphysics stand-in: converts between XNA math types and Jitter2's.
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    /// <summary>
    /// Copies components one for one; quaternions keep X, Y, Z, W order.
    /// </summary>
    internal static class Conversions
    {
        internal static JVector ToJ(Vector3 v)
        {
            return new JVector(v.X, v.Y, v.Z);
        }

        internal static Vector3 ToXna(JVector v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        internal static JQuaternion ToJ(Quaternion q)
        {
            return new JQuaternion(q.X, q.Y, q.Z, q.W);
        }

        internal static Quaternion ToXna(JQuaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }
}
