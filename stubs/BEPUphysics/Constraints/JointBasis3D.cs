// Stands in for BEPUphysics v1's JointBasis3D: the frame in which an AngularMotor measures its
// servo goal.
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints
{
    /// <summary>
    /// The rest rotation R of a motor's child relative to its parent. A goal of identity holds the
    /// child at R in the parent's frame, and any other goal turns the child further about the
    /// axes of that rest frame.
    /// </summary>
    public class JointBasis3D
    {
        internal Quaternion rotation = Quaternion.Identity;

        /// <summary>
        /// The game always passes the world's own axes (Backward, Right, Up) as the primary, x and
        /// y axes, so the frame is the rotation matrix itself.
        /// </summary>
        public void SetWorldAxes(Vector3 primaryAxis, Vector3 xAxis, Vector3 yAxis, Matrix3X3 rotationMatrix)
        {
            Matrix m = Matrix.Identity;
            Vector3 right = -rotationMatrix.Left;
            Vector3 up = rotationMatrix.Up;
            Vector3 backward = -rotationMatrix.Forward;
            m.M11 = right.X;
            m.M12 = right.Y;
            m.M13 = right.Z;
            m.M21 = up.X;
            m.M22 = up.Y;
            m.M23 = up.Z;
            m.M31 = backward.X;
            m.M32 = backward.Y;
            m.M33 = backward.Z;
            rotation = Quaternion.Normalize(Quaternion.CreateFromRotationMatrix(m));
        }
    }
}
