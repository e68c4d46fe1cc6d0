/*
 * Builds the vertex and index arrays for a closed cylinder centred on the origin with its axis
 * along Y, with every texture coordinate set to zero. Each side adds four vertices in a fixed
 * order: top cap, top wall, bottom wall, bottom cap. The index loop relies on that order to stitch
 * the wall quads and fan both caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    public struct TexturedCylinder
    {
        List<VertexPositionNormalTexture> tmpVertices;
        List<short> tmpIndexes;
        public VertexPositionNormalTexture[] Vertices;
        public short[] Indexes;

        public TexturedCylinder(int numSides, float radius, float height)
        {
            tmpVertices = new List<VertexPositionNormalTexture>();
            tmpIndexes = new List<short>();

            float halfHeight = height / 2.0f;
            float angle = MathHelper.TwoPi / numSides;
            // The indexes are shorts, so every vertex index must fit within 32767.
            for (int i = 0; i < numSides; i++)
            {
                float theta = i * angle;
                float x = (float)Math.Cos(theta) * radius;
                float z = (float)Math.Sin(theta) * radius;
                tmpVertices.Add(new VertexPositionNormalTexture(new Vector3(x, halfHeight, z), Vector3.Up, Vector2.Zero));
                tmpVertices.Add(new VertexPositionNormalTexture(new Vector3(x, halfHeight, z), new Vector3(x, 0, z), Vector2.Zero));
                tmpVertices.Add(new VertexPositionNormalTexture(new Vector3(x, -halfHeight, z), new Vector3(x, 0, z), Vector2.Zero));
                tmpVertices.Add(new VertexPositionNormalTexture(new Vector3(x, -halfHeight, z), Vector3.Down, Vector2.Zero));
            }
            for (short i = 0; i < tmpVertices.Count; i += 4)
            {
                // The top cap is a fan around vertex 0, and the triangle is skipped when the next
                // side wraps back to 0.
                short nextSide = (short)((i + 4) % tmpVertices.Count);
                if (nextSide != 0)
                {
                    tmpIndexes.Add(i);
                    tmpIndexes.Add(nextSide);
                    tmpIndexes.Add(0);
                }
                nextSide = (short)((i + 5) % tmpVertices.Count);
                // Each wall quad is two triangles joining this side's wall vertices to the next
                // side's, and the modulo joins the last side to the first; e.g. with 3 sides and i
                // = 8, the triangles are (9, 10, 1) and (1, 10, 2).
                tmpIndexes.Add((short)(i + 1));
                tmpIndexes.Add((short)(i + 2));
                tmpIndexes.Add(nextSide);
                tmpIndexes.Add(nextSide);
                tmpIndexes.Add((short)(i + 2));
                tmpIndexes.Add((short)((i + 6) % tmpVertices.Count));
                nextSide = (short)((i + 7) % tmpVertices.Count);
                // The bottom cap is a fan around vertex 3, skipped when the next side wraps back
                // to 3.
                if (nextSide != 3)
                {
                    tmpIndexes.Add((short)(i + 3));
                    tmpIndexes.Add(3);
                    tmpIndexes.Add(nextSide);
                }
            }
            Vertices = new VertexPositionNormalTexture[tmpVertices.Count];
            Indexes = new short[tmpIndexes.Count];
            for (int i = 0; i < tmpVertices.Count; i++)
            {
                Vertices[i] = tmpVertices[i];
            }
            for (int i = 0; i < tmpIndexes.Count; i++)
            {
                Indexes[i] = tmpIndexes[i];
            }
        }

    }
}
