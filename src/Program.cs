using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                // The device is made in Run, so the HiDef profile (32-bit indices, instancing) is
                // asked for here, after the constructor has made the GraphicsDeviceManager.
                Game1.graphics.GraphicsProfile = GraphicsProfile.HiDef;
                // PreferMultiSampling asks MonoGame for 32 samples, which OpenGL drivers refuse;
                // the Xbox 360 gave 4.
                Game1.graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
                game.Run();
            }
        }
    }
}
