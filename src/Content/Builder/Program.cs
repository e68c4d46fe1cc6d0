/*
 * Command-line builder that reads an asset list, one asset per line, and writes each asset as an
 * .xnb under a freshly emptied output folder. Main splits each line into whitespace-separated
 * fields, dispatches on the first field to the matching saver and counts the assets written. Size
 * and Dimensions parse the 'x'-separated size fields.
 */
using System;
using System.Globalization;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Writes every asset listed in assets.txt as an .xnb file under the output folder.
    /// Usage: ContentBuilder assets.txt effectsDirectory outputDirectory
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Exactly three arguments are read. With fewer, indexing args throws before any work
            // is done.
            string list = args[0], effects = args[1], output = args[2];
            if (Directory.Exists(output))
            {
                // The whole output tree is removed, so assets dropped from the list do not linger.
                Directory.Delete(output, true);
            }

            int count = 0;
            foreach (string line in File.ReadAllLines(list))
            {
                string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first field starts with # are skipped and not
                // counted.
                if (f.Length == 0 || f[0].StartsWith("#"))
                {
                    continue;
                }
                // Backslashes become forward slashes, so "ui\font" and "ui/font" name the same
                // output path.
                string name = f[1].Replace('\\', '/');
                string path = Path.Combine(output, name + ".xnb");
                switch (f[0])
                {
                    case "texture":
                        int[] size = Size(f[2]);
                        Textures.Save(path, size[0], size[1], Textures.Colour(f[3]));
                        break;
                    case "sound":
                        Sounds.Save(path, float.Parse(f[2], CultureInfo.InvariantCulture));
                        break;
                    case "font":
                        Fonts.Save(path, int.Parse(f[2], CultureInfo.InvariantCulture));
                        break;
                    case "model":
                        float[] box = Dimensions(f[2]);
                        // The list gives full sizes and Box gets half of each, so "2x3x4" becomes
                        // 1, 1.5 and 2.
                        Models.SaveBasic(path, Models.Box(box[0] / 2, box[1] / 2, box[2] / 2, 0));
                        break;
                    case "pine":
                        Models.SavePine(path, name, f[2]);
                        break;
                    case "sky":
                        int[] sky = Size(f[2]);
                        Models.SaveSky(path, sky[0], sky[1], Textures.Colour(f[3]));
                        break;
                    case "effect":
                        SaveEffect(path, EffectPacker.Pack(effects, name));
                        break;
                    default:
                        // An unrecognised kind stops the whole build, and assets already written
                        // stay on disk.
                        throw new InvalidDataException("unknown asset kind: " + line);
                }
                count++;
            }
            Console.WriteLine("ContentBuilder: " + count + " assets written to " + output);
            return 0;
        }

        /// <summary>
        /// EffectReader's data: the MGFX blob's length, then the blob.
        /// </summary>
        static void SaveEffect(string path, byte[] mgfx)
        {
            XnbFile xnb = new XnbFile();
            xnb.WriteObject(XnbFile.EffectReader, w =>
            {
                w.Write(mgfx.Length);
                w.Write(mgfx);
            });
            xnb.Save(path);
        }

        /// <summary>
        /// "256x128" gives {256, 128}. A third part is ignored and a missing one throws.
        /// </summary>
        static int[] Size(string text)
        {
            string[] p = text.Split('x');
            return new int[] { int.Parse(p[0], CultureInfo.InvariantCulture), int.Parse(p[1], CultureInfo.InvariantCulture) };
        }

        static float[] Dimensions(string text)
        {
            string[] p = text.Split('x');
            return new float[] { float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture) };
        }
    }
}
