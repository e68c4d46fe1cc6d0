using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// Blank textures: one flat colour, Color format, one mip level. Colours are premultiplied,
    /// as SpriteBatch's default AlphaBlend expects.
    /// </summary>
    static class Textures
    {
        public static byte[] White = { 255, 255, 255, 255 };
        public static byte[] Grey = { 200, 200, 200, 255 };
        // Text stands in as a half-transparent white plate, so menus still show where it is.
        public static byte[] Text = { 128, 128, 128, 128 };
        // A soft dark patch for the rider's shadow.
        public static byte[] Shade = { 0, 0, 0, 128 };
        public static byte[] Sky = { 170, 200, 235, 255 };
        public static byte[] Branches = { 60, 110, 60, 255 };
        public static byte[] Trunk = { 110, 80, 50, 255 };

        public static byte[] Colour(string style)
        {
            switch (style)
            {
                case "white": return White;
                case "grey": return Grey;
                case "text": return Text;
                case "shade": return Shade;
                case "sky": return Sky;
            }
            throw new InvalidDataException("unknown texture style " + style);
        }

        public static byte[] Flat(int width, int height, byte[] colour)
        {
            byte[] pixels = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = colour[0];
                pixels[i + 1] = colour[1];
                pixels[i + 2] = colour[2];
                pixels[i + 3] = colour[3];
            }
            return pixels;
        }

        /// <summary>
        /// Texture2DReader's data: format, width, height, level count, then each level's size
        /// and bytes.
        /// </summary>
        public static void Write(BinaryWriter w, int width, int height, byte[] pixels)
        {
            w.Write((int)SurfaceFormat.Color);
            w.Write(width);
            w.Write(height);
            w.Write(1);
            w.Write(pixels.Length);
            w.Write(pixels);
        }

        public static void Save(string path, int width, int height, byte[] colour)
        {
            XnbFile xnb = new XnbFile();
            xnb.WriteObject(XnbFile.Texture2DReader, w => Write(w, width, height, Flat(width, height, colour)));
            xnb.Save(path);
        }
    }
}
