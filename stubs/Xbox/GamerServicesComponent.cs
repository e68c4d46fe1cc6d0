// Stands in for Microsoft.Xna.Framework.GamerServices.GamerServicesComponent of XNA 4.0 (Xbox 360
// gamer services). With no gamers and no services it is an ordinary GameComponent; it keeps its
// game so the avatar renderer stand-in can draw on that game's graphics device.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// The game of the component made last; AvatarRenderer draws on its GraphicsDevice.
        /// </summary>
        internal static Game ActiveGame;

        public GamerServicesComponent(Game game)
            : base(game)
        {
            ActiveGame = game;
        }
    }
}
