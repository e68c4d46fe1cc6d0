/*
 * Builds a sprite-font .xnb in which every printable ASCII character shares one outlined-box
 * glyph. Save derives the cell and box sizes from the line spacing and paints the box into an RGBA
 * pixel array. It then writes the SpriteFont fields in the order SpriteFontReader reads them:
 * texture, glyph bounds, cropping, characters, line spacing, spacing, kerning and default
 * character.
 */
using System;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Sprite fonts with plain glyph cells: every character from 32 to 126 draws the same outlined
    /// box (the space draws nothing), advancing half the line spacing. Unknown characters draw
    /// as '?'.
    /// </summary>
    static class Fonts
    {
        const char First = ' ';
        const char Last = '~';

        public static void Save(string path, int lineSpacing)
        {
            // Example, lineSpacing 20: cell 10, boxWidth 8, boxHeight 12, border 1, top max(20 −
            // 12 − 4, 0) = 4. The minimums keep small spacings from producing empty or negative
            // boxes.
            int cell = Math.Max(lineSpacing / 2, 4);
            int boxWidth = cell - 2;
            int boxHeight = Math.Max(lineSpacing * 3 / 5, 3);
            int border = lineSpacing >= 32 ? 2 : 1;
            int top = Math.Max(lineSpacing - boxHeight - lineSpacing / 5, 0);

            // The box, then a transparent column for the space.
            int width = boxWidth + 2;
            // The array starts zeroed, so every pixel not copied below stays all zero, including
            // the two columns right of the box.
            byte[] pixels = new byte[width * boxHeight * 4];
            for (int y = 0; y < boxHeight; y++)
            {
                for (int x = 0; x < boxWidth; x++)
                {
                    // A pixel within border of any edge is painted and the interior stays empty,
                    // which gives the outline.
                    if (x < border || y < border || x >= boxWidth - border || y >= boxHeight - border)
                    {
                        Array.Copy(Textures.White, 0, pixels, (y * width + x) * 4, 4);
                    }
                }
            }

            // 95 entries, one per character from 32 to 126. Every list below writes this count
            // first and then exactly that many items.
            int count = Last - First + 1;
            XnbFile xnb = new XnbFile();
            xnb.WriteObject(XnbFile.SpriteFontReader, w =>
            {
                xnb.WriteObject(XnbFile.Texture2DReader, t => Textures.Write(t, width, boxHeight, pixels));

                // Glyph bounds on the texture.
                xnb.Reader(XnbFile.RectangleReader);
                xnb.WriteObject(XnbFile.RectangleListReader, l =>
                {
                    l.Write(count);
                    for (char c = First; c <= Last; c++)
                    {
                        if (c == ' ')
                        {
                            // The space points at a 1x1 rectangle in the empty column at x =
                            // boxWidth + 1, so it draws nothing.
                            WriteRectangle(l, boxWidth + 1, 0, 1, 1);
                        }
                        else
                        {
                            WriteRectangle(l, 0, 0, boxWidth, boxHeight);
                        }
                    }
                });

                // Cropping: where each glyph sits in its cell.
                xnb.WriteObject(XnbFile.RectangleListReader, l =>
                {
                    l.Write(count);
                    for (char c = First; c <= Last; c++)
                    {
                        // Every glyph sits top pixels down in a cell lineSpacing tall, 4 pixels
                        // down in the example.
                        WriteRectangle(l, 0, top, cell, lineSpacing);
                    }
                });

                xnb.Reader(XnbFile.CharReader);
                xnb.WriteObject(XnbFile.CharListReader, l =>
                {
                    l.Write(count);
                    for (char c = First; c <= Last; c++)
                    {
                        l.Write(c);
                    }
                });

                w.Write(lineSpacing);
                w.Write(0f);

                // Kerning: left bearing, width, right bearing.
                xnb.Reader(XnbFile.Vector3Reader);
                xnb.WriteObject(XnbFile.Vector3ListReader, l =>
                {
                    l.Write(count);
                    for (char c = First; c <= Last; c++)
                    {
                        l.Write(1f);
                        // Bearings of 1 + boxWidth + 1 make an advance of boxWidth + 2, which
                        // equals cell (10 in the example).
                        l.Write((float)boxWidth);
                        l.Write(1f);
                    }
                });

                w.Write(true);
                w.Write('?');
            });
            xnb.Save(path);
        }

        static void WriteRectangle(BinaryWriter w, int x, int y, int width, int height)
        {
            w.Write(x);
            w.Write(y);
            w.Write(width);
            w.Write(height);
        }
    }
}
