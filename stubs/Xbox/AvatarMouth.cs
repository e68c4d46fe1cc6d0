// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarMouth of XNA 4.0 (Xbox 360 avatars):
// 14 values, 0-13, which the game picks at random by number.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarMouth
    {
        Neutral,
        Sad,
        Angry,
        Confused,
        Laughing,
        Shocked,
        Happy,
        PhoneticO,
        PhoneticAi,
        PhoneticEe,
        PhoneticFv,
        PhoneticW,
        PhoneticL,
        PhoneticDth,
    }
}
