using Microsoft.Xna.Framework.Graphics;

// The Stock Effects sample's namespace; Actor.cs, Actor.Update.cs and GameTerrain.cs import it.
namespace StockEffects
{
}

namespace AvatarPoser.StockEffects
{
    /// <summary>
    /// The Stock Effects sample's BasicEffect: the same shader and members as the built-in
    /// BasicEffect, so it hands everything on to it. It lives under AvatarPoser so that
    /// GameTerrain's StockEffects.BasicEffect finds it, while a bare BasicEffect in files that
    /// import both StockEffects and Microsoft.Xna.Framework.Graphics stays the built-in one.
    /// </summary>
    public class BasicEffect : Microsoft.Xna.Framework.Graphics.BasicEffect
    {
        public BasicEffect(GraphicsDevice device)
            : base(device)
        {
        }
    }
}
