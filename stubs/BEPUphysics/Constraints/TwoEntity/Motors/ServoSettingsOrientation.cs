// Stands in for BEPUphysics v1's ServoSettingsOrientation: an angular servo's goal orientation.
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class ServoSettingsOrientation : ServoSettings
    {
        public ServoSettingsOrientation()
        {
            Goal = Quaternion.Identity;
        }

        public Quaternion Goal { get; set; }
    }
}
