// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarEyebrow of XNA 4.0 (Xbox 360 avatars):
// 5 values, 0-4, which the game picks at random by number.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarEyebrow
    {
        Neutral,
        Sad,
        Angry,
        Confused,
        Raised,
    }
}
