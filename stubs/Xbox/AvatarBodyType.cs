// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarBodyType of XNA 4.0 (Xbox 360 avatars).
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male,
    }
}
