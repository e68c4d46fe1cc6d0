// Stands in for BEPUphysics v1's ServoSettings3D: a linear servo's goal position.
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class ServoSettings3D : ServoSettings
    {
        public Vector3 Goal { get; set; }
    }
}
