// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarAnimation of XNA 4.0 (Xbox 360 avatar
// animations). Only its constructor is named, by a class the game never makes, so it animates
// nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
        }
    }
}
