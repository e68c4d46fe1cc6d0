// Stands in for BEPUphysics's Matrix3X3: a 3x3 matrix in XNA's row-vector convention.
using Microsoft.Xna.Framework;

namespace BEPUphysics.MathExtensions
{
    public struct Matrix3X3
    {
        /// <summary>
        /// These fields are internal here, unlike BEPUphysics, where a Matrix3X3's fields are
        /// public.
        /// </summary>
        internal float M11, M12, M13;
        internal float M21, M22, M23;
        internal float M31, M32, M33;

        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
        }

        public Vector3 Left
        {
            get { return new Vector3(-M11, -M12, -M13); }
        }

        public Vector3 Forward
        {
            get { return new Vector3(-M31, -M32, -M33); }
        }

        public static Matrix3X3 CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return FromMatrix(Matrix.CreateFromAxisAngle(axis, angle));
        }

        public static Matrix3X3 CreateScale(float scale)
        {
            Matrix3X3 m = new Matrix3X3();
            m.M11 = scale;
            m.M22 = scale;
            m.M33 = scale;
            return m;
        }

        public static Matrix3X3 operator *(Matrix3X3 a, Matrix3X3 b)
        {
            Matrix3X3 m;
            m.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31;
            m.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32;
            m.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33;
            m.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31;
            m.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32;
            m.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33;
            m.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31;
            m.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32;
            m.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33;
            return m;
        }

        internal static Matrix3X3 FromMatrix(Matrix matrix)
        {
            Matrix3X3 m;
            m.M11 = matrix.M11; m.M12 = matrix.M12; m.M13 = matrix.M13;
            m.M21 = matrix.M21; m.M22 = matrix.M22; m.M23 = matrix.M23;
            m.M31 = matrix.M31; m.M32 = matrix.M32; m.M33 = matrix.M33;
            return m;
        }

        internal static Matrix3X3 FromQuaternion(Quaternion orientation)
        {
            return FromMatrix(Matrix.CreateFromQuaternion(orientation));
        }

        // v * M, the row-vector product.
        internal Vector3 Transform(Vector3 v)
        {
            return new Vector3(
                v.X * M11 + v.Y * M21 + v.Z * M31,
                v.X * M12 + v.Y * M22 + v.Z * M32,
                v.X * M13 + v.Y * M23 + v.Z * M33);
        }
    }
}
