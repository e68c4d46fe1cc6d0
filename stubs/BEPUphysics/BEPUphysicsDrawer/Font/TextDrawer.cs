// Stands in for BEPUphysicsDrawer's TextDrawer: draws text, and numbers after a label, with a
// SpriteBatch the caller has begun.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BEPUphysicsDrawer.Font
{
    public class TextDrawer
    {
        private readonly SpriteBatch spriteBatch;
        private readonly SpriteFont font;

        public TextDrawer(SpriteBatch spriteBatch, SpriteFont font, Color color)
        {
            this.spriteBatch = spriteBatch;
            this.font = font;
            Color = color;
        }

        public Color Color { get; set; }

        public void Draw(string text, Vector2 position)
        {
            spriteBatch.DrawString(font, text, position, Color);
        }

        public void Draw(string text, double value, Vector2 position)
        {
            spriteBatch.DrawString(font, text, position, Color);
            position.X += font.MeasureString(text).X;
            spriteBatch.DrawString(font, value.ToString("F1"), position, Color);
        }
    }
}
