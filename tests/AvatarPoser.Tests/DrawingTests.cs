using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AvatarPoser.Tests
{
    public class DrawingTests
    {
        const int Size = 256;

        static Color[] DrawTrail(DrawingTestGame game, TrailParticleSystem trail, RenderTarget2D target,
                                 Matrix view, Matrix projection)
        {
            game.GraphicsDevice.SetRenderTarget(target);
            game.GraphicsDevice.Clear(Color.Black);
            trail.SetCamera(view, projection);
            trail.Draw(new GameTime());
            game.GraphicsDevice.SetRenderTarget(null);

            Color[] pixels = new Color[Size * Size];
            target.GetData(pixels);
            return pixels;
        }

        static int Brightness(Color[] pixels, int x, int y)
        {
            Color c = pixels[y * Size + x];
            return c.R + c.G + c.B;
        }

        // The snow trail: particles given to a trail system light the screen where they are,
        // nowhere else, and are gone once their 0.5 s duration has passed.
        [Fact]
        public void TrailParticlesDrawWhereTheyAreAndVanishAfterTheirDuration()
        {
            using (DrawingTestGame game = new DrawingTestGame(Size, Size))
            {
                TrailParticleSystem trail = new TrailParticleSystem(game, game.Content);
                game.Components.Add(trail);
                game.RunOneFrame();

                Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, 20), Vector3.Zero, Vector3.Up);
                Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 100);
                Vector3 position = new Vector3(5, 0, 0);
                Viewport viewport = new Viewport(0, 0, Size, Size);
                Vector3 onScreen = viewport.Project(position, projection, view, Matrix.Identity);
                Vector3 mirror = viewport.Project(-position, projection, view, Matrix.Identity);

                for (int i = 0; i < 20; i++)
                {
                    trail.AddParticle(position, Vector3.Zero);
                }

                using (RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, Size, Size, false,
                                                                  SurfaceFormat.Color, DepthFormat.Depth24))
                {
                    // A tenth of a second into their life they have faded in.
                    trail.Update(new GameTime(TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(0.1)));
                    Color[] alive = DrawTrail(game, trail, target, view, projection);

                    int here = Brightness(alive, (int)onScreen.X, (int)onScreen.Y);
                    Assert.True(here > 60, "the particles' place is lit only to " + here);
                    Assert.Equal(0, Brightness(alive, (int)mirror.X, (int)mirror.Y));

                    // Past their duration they are retired and nothing is drawn.
                    trail.Update(new GameTime(TimeSpan.FromSeconds(0.6), TimeSpan.FromSeconds(0.5)));
                    Color[] dead = DrawTrail(game, trail, target, view, projection);

                    int lit = 0;
                    for (int i = 0; i < dead.Length; i++)
                    {
                        if (dead[i].R + dead[i].G + dead[i].B > 0)
                            lit++;
                    }
                    Assert.Equal(0, lit);
                }
            }
        }

        // Draws a white square in the middle of a black screen, straight to the back buffer or
        // through the bloom component, and reads the back buffer.
        static Color[] DrawBrightSquare(DrawingTestGame game, BloomComponent bloom, Texture2D white)
        {
            GraphicsDevice device = game.GraphicsDevice;

            if (bloom != null)
                bloom.BeginDraw();

            device.Clear(Color.Black);
            using (SpriteBatch spriteBatch = new SpriteBatch(device))
            {
                spriteBatch.Begin();
                spriteBatch.Draw(white, new Rectangle(Size / 2 - 16, Size / 2 - 16, 32, 32), Color.White);
                spriteBatch.End();
            }

            if (bloom != null)
                bloom.Draw(new GameTime());

            Color[] pixels = new Color[Size * Size];
            device.GetBackBufferData(pixels);
            return pixels;
        }

        // Bloom: with a preset of the game's table, the light of a bright patch spills onto the
        // dark pixels beside it; without bloom they stay black.
        [Fact]
        public void BloomPresetBrightensTheNeighboursOfABrightPixel()
        {
            using (DrawingTestGame game = new DrawingTestGame(Size, Size))
            {
                BloomComponent bloom = new BloomComponent(game);
                game.Components.Add(bloom);
                game.RunOneFrame();
                bloom.Settings = BloomSettings.PresetSettings[0];

                using (Texture2D white = new Texture2D(game.GraphicsDevice, 1, 1))
                {
                    white.SetData(new[] { Color.White });

                    Color[] plain = DrawBrightSquare(game, null, white);
                    Color[] bloomed = DrawBrightSquare(game, bloom, white);

                    // The centre stays bright; 6 pixels right of the square's edge was black.
                    int x = Size / 2 + 16 + 6, y = Size / 2;
                    Assert.True(Brightness(bloomed, Size / 2, Size / 2) > 600, "the bright patch is lost");
                    Assert.Equal(0, Brightness(plain, x, y));
                    Assert.True(Brightness(bloomed, x, y) > Brightness(plain, x, y) + 30,
                                "bloom left the neighbour at " + Brightness(bloomed, x, y));
                }
            }
        }
    }
}
