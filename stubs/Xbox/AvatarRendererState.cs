// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarRendererState of XNA 4.0 (Xbox 360
// avatars).
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarRendererState
    {
        Loading,
        Ready,
        Unavailable,
    }
}
