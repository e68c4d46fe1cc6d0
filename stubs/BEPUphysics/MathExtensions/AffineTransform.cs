// Stands in for BEPUphysics's AffineTransform: scaling, then rotation, then translation.
using Microsoft.Xna.Framework;

namespace BEPUphysics.MathExtensions
{
    public struct AffineTransform
    {
        internal Matrix Matrix;

        public AffineTransform(Vector3 scaling, Quaternion orientation, Vector3 translation)
        {
            Matrix = Matrix.CreateScale(scaling) * Matrix.CreateFromQuaternion(orientation) * Matrix.CreateTranslation(translation);
        }
    }
}
