using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TexturedQuad
{
    /// <summary>
    /// A flat textured rectangle of four vertices and two triangles, facing along its normal,
    /// drawn with DrawUserIndexedPrimitives.
    /// </summary>
    public struct Quad
    {
        public VertexPositionNormalTexture[] Vertices;
        public short[] Indexes;

        public Quad(Vector3 origin, Vector3 normal, Vector3 up, float width, float height)
        {
            Vertices = new VertexPositionNormalTexture[4];
            Indexes = new short[6];

            // Calculate the quad corners
            Vector3 left = Vector3.Cross(normal, up);
            Vector3 upperCenter = (up * height / 2) + origin;
            Vector3 upperLeft = upperCenter + (left * width / 2);
            Vector3 upperRight = upperCenter - (left * width / 2);
            Vector3 lowerLeft = upperLeft - (up * height);
            Vector3 lowerRight = upperRight - (up * height);

            // Provide a normal for each vertex
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i].Normal = normal;
            }

            // Set the position and texture coordinate for each vertex, so the whole texture
            // shows on the quad
            Vertices[0].Position = lowerLeft;
            Vertices[0].TextureCoordinate = new Vector2(0.0f, 1.0f);
            Vertices[1].Position = upperLeft;
            Vertices[1].TextureCoordinate = new Vector2(0.0f, 0.0f);
            Vertices[2].Position = lowerRight;
            Vertices[2].TextureCoordinate = new Vector2(1.0f, 1.0f);
            Vertices[3].Position = upperRight;
            Vertices[3].TextureCoordinate = new Vector2(1.0f, 0.0f);

            // Set the index buffer for each vertex, using clockwise winding
            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 2;
            Indexes[4] = 1;
            Indexes[5] = 3;
        }

        /// <summary>
        /// The quad holds only managed arrays, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
