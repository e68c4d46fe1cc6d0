// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarEye of XNA 4.0 (Xbox 360 avatars):
// 14 values, 0-13, which the game picks at random by number.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarEye
    {
        Neutral,
        Sad,
        Angry,
        Confused,
        Laughing,
        Shocked,
        Happy,
        Yawning,
        Sleeping,
        LookUp,
        LookDown,
        LookLeft,
        LookRight,
        Blink,
    }
}
