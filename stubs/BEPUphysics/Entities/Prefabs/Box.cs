// Stands in for BEPUphysics's Box: a box entity with full extents width (X), height (Y) and
// length (Z) about its centre; kinematic without a mass, dynamic with one.
using BEPUphysics.MathExtensions;
using Jitter2.Collision.Shapes;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities.Prefabs
{
    public class Box : Entity
    {
        private readonly float width, height, length;

        public Box(Vector3 position, float width, float height, float length)
            : base(position, 0, false, new Matrix3X3())
        {
            this.width = width;
            this.height = height;
            this.length = length;
        }

        public Box(Vector3 position, float width, float height, float length, float mass)
            : base(position, mass, true, InverseInertia(width, height, length, mass))
        {
            this.width = width;
            this.height = height;
            this.length = length;
        }

        internal override RigidBodyShape CreateShape()
        {
            return new BoxShape(width, height, length);
        }

        private static Matrix3X3 InverseInertia(float width, float height, float length, float mass)
        {
            Matrix3X3 m = new Matrix3X3();
            m.M11 = 12 / (mass * (height * height + length * length));
            m.M22 = 12 / (mass * (width * width + length * length));
            m.M33 = 12 / (mass * (width * width + height * height));
            return m;
        }
    }
}
