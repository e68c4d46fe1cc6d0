using System;
using System.Collections.Generic;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Models for ModelReader: one root bone, meshes of one part each, whose vertex buffer,
    /// index buffer and effect are shared resources. Also the skies, read into AvatarPoser.Sky
    /// (public fields Model, then Texture) by MonoGame's reflective reader.
    /// </summary>
    static class Models
    {
        const string SkyReader = "Microsoft.Xna.Framework.Content.ReflectiveReader`1[[AvatarPoser.Sky, AvatarPoser]]";

        /// <summary>
        /// A box centred on the origin; every face maps the texture 0..1 upright as seen from
        /// outside (the +Z face with +Y up, the +Y face with -Z up).
        /// </summary>
        public static Mesh Box(float hx, float hy, float hz, float lift)
        {
            Mesh mesh = new Mesh();
            float[] h = { hx, hy, hz };
            // Face normal, right and up, with right x up = normal.
            int[][] faces =
            {
                new int[] { 3, 1, 2 }, new int[] { -3, -1, 2 },
                new int[] { 1, -3, 2 }, new int[] { -1, 3, 2 },
                new int[] { 2, 1, -3 }, new int[] { -2, 1, 3 },
            };
            foreach (int[] f in faces)
            {
                float[] n = Axis(f[0]), r = Axis(f[1]), u = Axis(f[2]);
                float[] c = new float[3];
                for (int k = 0; k < 3; k++)
                {
                    r[k] *= h[k];
                    u[k] *= h[k];
                    c[k] = n[k] * h[k];
                }
                c[1] += lift;
                mesh.Quad(Sum(c, -1, r, 1, u), Sum(c, 1, r, 1, u), Sum(c, 1, r, -1, u), Sum(c, -1, r, -1, u), n, 0, 0, 1, 1);
            }
            return mesh;
        }

        /// <summary>
        /// The pine's branches: an eight-sided cone from a ring at y 0.5 to a tip at y 2.3. The
        /// game draws them unculled without depth writes, so the far side may land over the near
        /// side; every face has the same upward normal, so both shade alike.
        /// </summary>
        public static Mesh Cone()
        {
            Mesh mesh = new Mesh();
            const int sides = 8;
            const float radius = 0.55f, bottom = 0.5f, tip = 2.3f;
            float[] up = { 0, 1, 0 };
            for (int i = 0; i < sides; i++)
            {
                double a0 = 2 * Math.PI * i / sides, a1 = 2 * Math.PI * (i + 1) / sides;
                float[] p0 = { radius * (float)Math.Cos(a0), bottom, radius * (float)Math.Sin(a0) };
                float[] p1 = { radius * (float)Math.Cos(a1), bottom, radius * (float)Math.Sin(a1) };
                // Seen from outside, the angle grows to the left.
                mesh.Triangle(new float[] { 0, tip, 0 }, p0, p1, up, 0.5f, 0.5f);
            }
            return mesh;
        }

        /// <summary>
        /// The sky: a sphere of radius 10 around the origin, seen from inside, u around the
        /// horizon (0..1) and v from the top (0) to the bottom (1).
        /// </summary>
        public static Mesh Dome()
        {
            Mesh mesh = new Mesh();
            const int slices = 16, stacks = 8;
            const float radius = 10;
            for (int j = 0; j < stacks; j++)
            {
                for (int i = 0; i < slices; i++)
                {
                    float[] tl = Sphere(radius, i, j, slices, stacks), tr = Sphere(radius, i + 1, j, slices, stacks);
                    float[] br = Sphere(radius, i + 1, j + 1, slices, stacks), bl = Sphere(radius, i, j + 1, slices, stacks);
                    float[] mid = Sphere(-1, 2 * i + 1, 2 * j + 1, 2 * slices, 2 * stacks);
                    mesh.Quad(tl, tr, br, bl, mid, (float)i / slices, (float)j / stacks, (float)(i + 1) / slices, (float)(j + 1) / stacks);
                }
            }
            return mesh;
        }

        /// <summary>
        /// A model whose parts all carry a BasicEffect (no texture, white, no specular).
        /// </summary>
        public static void SaveBasic(string path, Mesh mesh)
        {
            XnbFile xnb = new XnbFile();
            WriteModel(xnb, new string[] { "Mesh" }, new Mesh[] { mesh }, new Action<BinaryWriter>[] { w => WriteBasicEffect(w) }, XnbFile.BasicEffectReader);
            xnb.Save(path);
        }

        /// <summary>
        /// The pine: mesh 0 the branches, mesh 1 the trunk, each part an EffectMaterial of the
        /// effect asset with its Texture parameter set to a flat colour.
        /// </summary>
        public static void SavePine(string path, string name, string effect)
        {
            // The external reference is relative to the model's own folder.
            string relative = effect;
            for (int i = 0; i < name.Split('/').Length - 1; i++)
            {
                relative = "../" + relative;
            }
            XnbFile xnb = new XnbFile();
            Action<BinaryWriter> branches = w => WriteMaterial(xnb, w, relative, Textures.Branches);
            Action<BinaryWriter> trunk = w => WriteMaterial(xnb, w, relative, Textures.Trunk);
            WriteModel(xnb, new string[] { "Branches", "Trunk" }, new Mesh[] { Cone(), Box(0.06f, 1, 0.06f, 1) },
                new Action<BinaryWriter>[] { branches, trunk }, XnbFile.EffectMaterialReader);
            xnb.Save(path);
        }

        public static void SaveSky(string path, int width, int height, byte[] colour)
        {
            XnbFile xnb = new XnbFile();
            xnb.WriteObject(SkyReader, w =>
            {
                WriteModel(xnb, new string[] { "Sky" }, new Mesh[] { Dome() }, new Action<BinaryWriter>[] { e => WriteBasicEffect(e) }, XnbFile.BasicEffectReader);
                xnb.WriteObject(XnbFile.Texture2DReader, t => Textures.Write(t, width, height, Textures.Flat(width, height, colour)));
            });
            xnb.Save(path);
        }

        static void WriteModel(XnbFile xnb, string[] names, Mesh[] meshes, Action<BinaryWriter>[] effects, string effectReader)
        {
            xnb.WriteObject(XnbFile.ModelReader, w =>
            {
                // One bone, the root: name, identity transform, no parent, no children. Bone
                // references are bytes (index + 1) while there are fewer than 255 bones.
                w.Write(1u);
                xnb.WriteObject(XnbFile.StringReader, s => s.Write("Root"));
                for (int i = 0; i < 16; i++)
                {
                    w.Write(i % 5 == 0 ? 1f : 0f);
                }
                w.Write((byte)0);
                w.Write(0u);

                w.Write(meshes.Length);
                xnb.Reader(XnbFile.VertexDeclarationReader);
                for (int m = 0; m < meshes.Length; m++)
                {
                    Mesh mesh = meshes[m];
                    xnb.WriteObject(XnbFile.StringReader, s => s.Write(names[m]));
                    w.Write((byte)1);
                    foreach (float f in mesh.BoundingSphere())
                    {
                        w.Write(f);
                    }
                    w.Write7BitEncodedInt(0);

                    // One part: vertex offset, vertex count, start index, primitive count, tag,
                    // then its vertex buffer, index buffer and effect.
                    w.Write(1);
                    w.Write(0);
                    w.Write(mesh.VertexCount);
                    w.Write(0);
                    w.Write(mesh.PrimitiveCount);
                    w.Write7BitEncodedInt(0);
                    xnb.WriteSharedReference(XnbFile.VertexBufferReader, mesh.WriteVertexBuffer);
                    xnb.WriteSharedReference(XnbFile.IndexBufferReader, mesh.WriteIndexBuffer);
                    xnb.WriteSharedReference(effectReader, effects[m]);
                }

                // Root bone, tag.
                w.Write((byte)1);
                w.Write7BitEncodedInt(0);
            });
        }

        static void WriteBasicEffect(BinaryWriter w)
        {
            // No texture (empty external reference), diffuse, emissive, specular, specular
            // power, alpha, vertex colours.
            w.Write("");
            Write3(w, 1, 1, 1);
            Write3(w, 0, 0, 0);
            Write3(w, 0, 0, 0);
            w.Write(16f);
            w.Write(1f);
            w.Write(false);
        }

        static void WriteMaterial(XnbFile xnb, BinaryWriter w, string effect, byte[] colour)
        {
            w.Write(effect);
            xnb.WriteObject(XnbFile.MaterialDictionaryReader, d =>
            {
                // Keys and values are each preceded by their reader index as a byte.
                d.Write(1);
                d.Write((byte)xnb.Reader(XnbFile.StringReader));
                d.Write("Texture");
                d.Write((byte)xnb.Reader(XnbFile.Texture2DReader));
                Textures.Write(d, 4, 4, Textures.Flat(4, 4, colour));
            });
        }

        static void Write3(BinaryWriter w, float x, float y, float z)
        {
            w.Write(x);
            w.Write(y);
            w.Write(z);
        }

        static float[] Axis(int a)
        {
            float[] v = new float[3];
            v[Math.Abs(a) - 1] = Math.Sign(a);
            return v;
        }

        static float[] Sum(float[] c, float a, float[] r, float b, float[] u)
        {
            return new float[] { c[0] + a * r[0] + b * u[0], c[1] + a * r[1] + b * u[1], c[2] + a * r[2] + b * u[2] };
        }

        /// <summary>
        /// A point on a sphere: slice i of n around the y axis, stack j of m from the top.
        /// </summary>
        static float[] Sphere(float radius, int i, int j, int n, int m)
        {
            double theta = 2 * Math.PI * i / n, phi = Math.PI * j / m;
            return new float[]
            {
                radius * (float)(Math.Sin(phi) * Math.Cos(theta)),
                radius * (float)Math.Cos(phi),
                radius * (float)(Math.Sin(phi) * Math.Sin(theta)),
            };
        }
    }
}
