using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// A triangle list of position, normal and texture coordinate vertices (32 bytes each, as
    /// VertexPositionNormalTexture) with 16-bit indices. Front faces wind clockwise, as XNA's
    /// default CullCounterClockwise expects.
    /// </summary>
    class Mesh
    {
        List<float> vertices = new List<float>();
        List<ushort> indices = new List<ushort>();

        public int VertexCount
        {
            get { return vertices.Count / 8; }
        }

        public int PrimitiveCount
        {
            get { return indices.Count / 3; }
        }

        public void Vertex(float[] p, float[] n, float u, float v)
        {
            vertices.AddRange(new float[] { p[0], p[1], p[2], n[0], n[1], n[2], u, v });
        }

        /// <summary>
        /// A quad seen from its front: top-left, top-right, bottom-right, bottom-left, with the
        /// texture upright (u to the right, v down).
        /// </summary>
        public void Quad(float[] tl, float[] tr, float[] br, float[] bl, float[] n, float u0, float v0, float u1, float v1)
        {
            ushort i = (ushort)VertexCount;
            Vertex(tl, n, u0, v0);
            Vertex(tr, n, u1, v0);
            Vertex(br, n, u1, v1);
            Vertex(bl, n, u0, v1);
            indices.AddRange(new ushort[] { i, (ushort)(i + 1), (ushort)(i + 2), i, (ushort)(i + 2), (ushort)(i + 3) });
        }

        public void Triangle(float[] a, float[] b, float[] c, float[] n, float u, float v)
        {
            ushort i = (ushort)VertexCount;
            Vertex(a, n, u, v);
            Vertex(b, n, u, v);
            Vertex(c, n, u, v);
            indices.AddRange(new ushort[] { i, (ushort)(i + 1), (ushort)(i + 2) });
        }

        /// <summary>
        /// The centre of the bounds and the distance to the farthest vertex from it.
        /// </summary>
        public float[] BoundingSphere()
        {
            float[] min = { float.MaxValue, float.MaxValue, float.MaxValue };
            float[] max = { float.MinValue, float.MinValue, float.MinValue };
            for (int i = 0; i < vertices.Count; i += 8)
            {
                for (int k = 0; k < 3; k++)
                {
                    min[k] = Math.Min(min[k], vertices[i + k]);
                    max[k] = Math.Max(max[k], vertices[i + k]);
                }
            }
            float[] c = { (min[0] + max[0]) / 2, (min[1] + max[1]) / 2, (min[2] + max[2]) / 2 };
            float r = 0;
            for (int i = 0; i < vertices.Count; i += 8)
            {
                float dx = vertices[i] - c[0], dy = vertices[i + 1] - c[1], dz = vertices[i + 2] - c[2];
                r = Math.Max(r, (float)Math.Sqrt(dx * dx + dy * dy + dz * dz));
            }
            return new float[] { c[0], c[1], c[2], r };
        }

        /// <summary>
        /// VertexBufferReader's data: the declaration (stride, elements), count, bytes.
        /// </summary>
        public void WriteVertexBuffer(BinaryWriter w)
        {
            w.Write(32);
            w.Write(3);
            WriteElement(w, 0, VertexElementFormat.Vector3, VertexElementUsage.Position);
            WriteElement(w, 12, VertexElementFormat.Vector3, VertexElementUsage.Normal);
            WriteElement(w, 24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate);
            w.Write((uint)VertexCount);
            foreach (float f in vertices)
            {
                w.Write(f);
            }
        }

        static void WriteElement(BinaryWriter w, int offset, VertexElementFormat format, VertexElementUsage usage)
        {
            w.Write(offset);
            w.Write((int)format);
            w.Write((int)usage);
            w.Write(0);
        }

        /// <summary>
        /// IndexBufferReader's data: 16-bit flag, byte count, bytes.
        /// </summary>
        public void WriteIndexBuffer(BinaryWriter w)
        {
            w.Write(true);
            w.Write(indices.Count * 2);
            foreach (ushort i in indices)
            {
                w.Write(i);
            }
        }
    }
}
