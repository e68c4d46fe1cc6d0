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
                PrepareDevice();
                game.Run();
            }
        }

        /// <summary>
        /// The device is made in Run, so the settings the Xbox 360 gave by itself are asked for
        /// here, after the constructor has made the GraphicsDeviceManager: the HiDef profile
        /// (32-bit indices, instancing), and 4 samples where PreferMultiSampling would ask
        /// MonoGame for 32, which OpenGL drivers refuse.
        /// </summary>
        internal static void PrepareDevice()
        {
            Game1.graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Game1.graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
        }
    }
}
