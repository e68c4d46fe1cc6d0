using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentBuilder
{
    /// <summary>
    /// One .xnb file as MonoGame's ContentManager reads it: "XNB", platform 'd' (DesktopGL),
    /// version 5, no flags (uncompressed), the file size, the type reader list, the shared
    /// resource count, the primary object, then the shared resources.
    /// </summary>
    class XnbFile
    {
        // Reader names without assembly: MonoGame resolves them in its own assembly, and maps
        // "Microsoft.Xna.Framework" in generic arguments to itself.
        public const string Texture2DReader = "Microsoft.Xna.Framework.Content.Texture2DReader";
        public const string SoundEffectReader = "Microsoft.Xna.Framework.Content.SoundEffectReader";
        public const string EffectReader = "Microsoft.Xna.Framework.Content.EffectReader";
        public const string SpriteFontReader = "Microsoft.Xna.Framework.Content.SpriteFontReader";
        public const string RectangleListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework]]";
        public const string RectangleReader = "Microsoft.Xna.Framework.Content.RectangleReader";
        public const string CharListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, mscorlib]]";
        public const string CharReader = "Microsoft.Xna.Framework.Content.CharReader";
        public const string Vector3ListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework]]";
        public const string Vector3Reader = "Microsoft.Xna.Framework.Content.Vector3Reader";
        public const string ModelReader = "Microsoft.Xna.Framework.Content.ModelReader";
        public const string StringReader = "Microsoft.Xna.Framework.Content.StringReader";
        public const string VertexDeclarationReader = "Microsoft.Xna.Framework.Content.VertexDeclarationReader";
        public const string VertexBufferReader = "Microsoft.Xna.Framework.Content.VertexBufferReader";
        public const string IndexBufferReader = "Microsoft.Xna.Framework.Content.IndexBufferReader";
        public const string BasicEffectReader = "Microsoft.Xna.Framework.Content.BasicEffectReader";
        public const string EffectMaterialReader = "Microsoft.Xna.Framework.Content.EffectMaterialReader";
        public const string MaterialDictionaryReader = "Microsoft.Xna.Framework.Content.DictionaryReader`2[[System.String, mscorlib],[System.Object, mscorlib]]";

        List<string> readers = new List<string>();
        List<Action<BinaryWriter>> shared = new List<Action<BinaryWriter>>();
        MemoryStream body = new MemoryStream();

        public BinaryWriter Writer;

        public XnbFile()
        {
            Writer = new BinaryWriter(body, Encoding.UTF8);
        }

        /// <summary>
        /// The 1-based index of a type reader, listing it if it is new. Readers that are only
        /// looked up by their target type (list elements, vertex declarations) are listed so too.
        /// </summary>
        public int Reader(string name)
        {
            int index = readers.IndexOf(name);
            if (index < 0)
            {
                readers.Add(name);
                index = readers.Count - 1;
            }
            return index + 1;
        }

        /// <summary>
        /// An object written inline: its reader index, then its data.
        /// </summary>
        public void WriteObject(string reader, Action<BinaryWriter> write)
        {
            Writer.Write7BitEncodedInt(Reader(reader));
            write(Writer);
        }

        /// <summary>
        /// A reference to a shared resource (written after the primary object); the reference
        /// is the resource's 1-based index.
        /// </summary>
        public void WriteSharedReference(string reader, Action<BinaryWriter> write)
        {
            shared.Add(w =>
            {
                w.Write7BitEncodedInt(Reader(reader));
                write(w);
            });
            Writer.Write7BitEncodedInt(shared.Count);
        }

        public void Save(string path)
        {
            // Shared resources follow the primary object; writing them may list more readers.
            for (int i = 0; i < shared.Count; i++)
            {
                shared[i](Writer);
            }
            Writer.Flush();

            MemoryStream head = new MemoryStream();
            BinaryWriter h = new BinaryWriter(head, Encoding.UTF8);
            h.Write7BitEncodedInt(readers.Count);
            foreach (string name in readers)
            {
                h.Write(name);
                h.Write(0);
            }
            h.Write7BitEncodedInt(shared.Count);
            h.Flush();

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter f = new BinaryWriter(File.Create(path)))
            {
                f.Write(Encoding.ASCII.GetBytes("XNB"));
                f.Write((byte)'d');
                f.Write((byte)5);
                f.Write((byte)0);
                f.Write((uint)(10 + head.Length + body.Length));
                f.Write(head.ToArray());
                f.Write(body.ToArray());
            }
        }
    }
}
