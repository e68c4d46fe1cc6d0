// Stands in for BEPUphysics's Terrain: a static heightfield. Vertex (i, j) sits at local
// (i, heights[i, j], j), taken to the world by the AffineTransform; each grid cell is split into
// two triangles along the diagonal from (i + 1, j) to (i, j + 1), as the game's mesh is. Contacts
// and rays use the cells under a body or along a ray, and the ground is solid for Thickness below
// its surface.
using System;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Collidables
{
    public class Terrain : Collidable, ISpaceObject
    {
        private readonly float[,] heights;
        private readonly int xLength, zLength;
        private readonly Matrix worldTransform;
        private readonly Matrix inverseWorldTransform;

        private Space space;
        private TerrainProxy proxy;
        private RigidBody body;
        private ulong id;

        // Room for the corner contacts of one box.
        private readonly Vector3[] cornerPoints = new Vector3[8];
        private readonly Vector3[] surfacePoints = new Vector3[8];
        private readonly Vector3[] normals = new Vector3[8];
        private readonly float[] depths = new float[8];

        public Terrain(float[,] heights, AffineTransform worldTransform)
        {
            this.heights = heights;
            xLength = heights.GetLength(0);
            zLength = heights.GetLength(1);
            this.worldTransform = worldTransform.Matrix;
            inverseWorldTransform = Matrix.Invert(this.worldTransform);
            Material = new Material();
        }

        public Material Material { get; private set; }

        // Contacts follow the surface of the cell under each point, so bodies slide across cell
        // edges without catching on them whether this is set or not.
        public bool ImproveBoundaryBehavior { get; set; }

        public float Thickness { get; set; }

        public void GetPosition(int i, int j, out Vector3 position)
        {
            i = Math.Clamp(i, 0, xLength - 1);
            j = Math.Clamp(j, 0, zLength - 1);
            position = Vector3.Transform(new Vector3(i, heights[i, j], j), worldTransform);
        }

        public void GetNormal(int i, int j, out Vector3 normal)
        {
            i = Math.Clamp(i, 0, xLength - 1);
            j = Math.Clamp(j, 0, zLength - 1);
            Vector3 left, right, back, front;
            GetPosition(i - 1, j, out left);
            GetPosition(i + 1, j, out right);
            GetPosition(i, j - 1, out back);
            GetPosition(i, j + 1, out front);
            normal = Vector3.Normalize(Vector3.Cross(front - back, right - left));
        }

        internal void OnAdded(Space space)
        {
            this.space = space;
            body = space.World.CreateRigidBody();
            body.MotionType = MotionType.Static;
            body.Tag = this;
            id = Jitter2.World.RequestId();
            JBoundingBox box = new JBoundingBox(JVector.MaxValue, JVector.MinValue);
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = new Vector3(
                    (corner & 1) == 0 ? 0 : xLength - 1,
                    (corner & 2) == 0 ? MinimumHeight() : MaximumHeight(),
                    (corner & 4) == 0 ? 0 : zLength - 1);
                JVector point = Conversions.ToJ(Vector3.Transform(local, worldTransform));
                JBoundingBox.AddPointInPlace(ref box, point);
            }
            box.Min.Y -= Thickness;
            proxy = new TerrainProxy(this, box);
            space.World.DynamicTree.AddProxy(proxy, false);
        }

        internal void OnRemoved(Space space)
        {
            space.World.DynamicTree.RemoveProxy(proxy);
            space.World.Remove(body);
            proxy = null;
            body = null;
            this.space = null;
        }

        // Registers contacts for the corners of the shape's box that lie under the surface, less
        // than Thickness deep, or that could reach it within the step: the four deepest, so that
        // a box sunk whole is pushed up by its lowest corners.
        internal void Collide(RigidBodyShape shape, float stepDuration)
        {
            BoxShape box = shape as BoxShape;
            if (box == null)
            {
                return;
            }
            RigidBody other = shape.RigidBody;
            JVector half = box.Size * 0.5f;
            JQuaternion orientation = other.Orientation;
            JVector position = other.Position;
            int count = 0;
            for (int corner = 0; corner < 8; corner++)
            {
                JVector local = new JVector(
                    (corner & 1) == 0 ? -half.X : half.X,
                    (corner & 2) == 0 ? -half.Y : half.Y,
                    (corner & 4) == 0 ? -half.Z : half.Z);
                JVector arm = JVector.Transform(local, orientation);
                Vector3 world = Conversions.ToXna(position + arm);
                // Where the corner goes in one step, so that a contact is made before a fast body
                // passes the surface.
                Vector3 step = Conversions.ToXna(other.Velocity + JVector.Cross(other.AngularVelocity, arm)) * stepDuration;
                Vector3 surfacePoint, normal;
                if (GetContact(world, step, out surfacePoint, out normal))
                {
                    cornerPoints[count] = world;
                    surfacePoints[count] = surfacePoint;
                    normals[count] = normal;
                    depths[count] = Vector3.Dot(surfacePoint - world, normal);
                    count++;
                }
            }
            for (int n = 0; n < count && n < 4; n++)
            {
                int deepest = n;
                for (int k = n + 1; k < count; k++)
                {
                    if (depths[k] > depths[deepest])
                    {
                        deepest = k;
                    }
                }
                JVector point1 = Conversions.ToJ(surfacePoints[deepest]);
                JVector point2 = Conversions.ToJ(cornerPoints[deepest]);
                JVector jNormal = Conversions.ToJ(normals[deepest]);
                space.World.RegisterContact(id, shape.ShapeId, body, other, point1, point2, jNormal, ContactData.SolveMode.None);
                depths[deepest] = depths[n];
                cornerPoints[deepest] = cornerPoints[n];
                surfacePoints[deepest] = surfacePoints[n];
                normals[deepest] = normals[n];
            }
        }

        // The surface point and up normal of the triangle under a world point, when the point is
        // under that triangle's plane by less than Thickness, or above it by less than the step
        // takes it toward the plane.
        internal bool GetContact(Vector3 point, Vector3 step, out Vector3 surfacePoint, out Vector3 normal)
        {
            surfacePoint = point;
            normal = Vector3.Zero;
            Vector3 local = Vector3.Transform(point, inverseWorldTransform);
            if (local.X < 0 || local.Z < 0 || local.X > xLength - 1 || local.Z > zLength - 1)
            {
                return false;
            }
            int i = Math.Min((int)local.X, xLength - 2);
            int j = Math.Min((int)local.Z, zLength - 2);
            Vector3 a, b, c;
            GetTriangle(i, j, local.X - i + local.Z - j > 1, out a, out b, out c);
            normal = Vector3.Normalize(Vector3.Cross(c - a, b - a));
            float distance = Vector3.Dot(point - a, normal);
            if ((distance >= 0 && distance >= -Vector3.Dot(step, normal)) || distance <= -Thickness)
            {
                return false;
            }
            surfacePoint = point - normal * distance;
            return true;
        }

        // The first hit of a world ray on the surface, walking the grid cells the ray crosses.
        internal bool RayCast(Vector3 origin, Vector3 direction, out float lambda, out Vector3 normal)
        {
            lambda = 0;
            normal = Vector3.Zero;
            Vector3 o = Vector3.Transform(origin, inverseWorldTransform);
            Vector3 d = Vector3.TransformNormal(direction, inverseWorldTransform);
            float maxX = xLength - 1, maxZ = zLength - 1;
            // The part of the ray over the grid.
            float tEnter = 0, tExit = float.MaxValue;
            if (!Clip(o.X, d.X, maxX, ref tEnter, ref tExit) || !Clip(o.Z, d.Z, maxZ, ref tEnter, ref tExit))
            {
                return false;
            }
            Vector3 start = o + d * tEnter;
            int i = Math.Clamp((int)start.X, 0, xLength - 2);
            int j = Math.Clamp((int)start.Z, 0, zLength - 2);
            int stepI = d.X > 0 ? 1 : -1;
            int stepJ = d.Z > 0 ? 1 : -1;
            float tDeltaI = d.X != 0 ? Math.Abs(1 / d.X) : float.MaxValue;
            float tDeltaJ = d.Z != 0 ? Math.Abs(1 / d.Z) : float.MaxValue;
            float tNextI = d.X != 0 ? ((d.X > 0 ? i + 1 : i) - o.X) / d.X : float.MaxValue;
            float tNextJ = d.Z != 0 ? ((d.Z > 0 ? j + 1 : j) - o.Z) / d.Z : float.MaxValue;
            while (i >= 0 && j >= 0 && i < xLength - 1 && j < zLength - 1)
            {
                bool hit = false;
                float best = float.MaxValue;
                for (int half = 0; half < 2; half++)
                {
                    Vector3 a, b, c;
                    GetTriangle(i, j, half == 1, out a, out b, out c);
                    float t;
                    if (RayTriangle(origin, direction, a, b, c, out t) && t < best)
                    {
                        best = t;
                        hit = true;
                        normal = Vector3.Normalize(Vector3.Cross(c - a, b - a));
                    }
                }
                if (hit)
                {
                    lambda = best;
                    return true;
                }
                if (tNextI > tExit && tNextJ > tExit)
                {
                    return false;
                }
                if (tNextI < tNextJ)
                {
                    i += stepI;
                    tNextI += tDeltaI;
                }
                else
                {
                    j += stepJ;
                    tNextJ += tDeltaJ;
                }
            }
            return false;
        }

        // The world vertices of one of a cell's two triangles, in the order that makes
        // Cross(c - a, b - a) point up.
        private void GetTriangle(int i, int j, bool upper, out Vector3 a, out Vector3 b, out Vector3 c)
        {
            if (upper)
            {
                GetPosition(i + 1, j + 1, out a);
                GetPosition(i, j + 1, out b);
                GetPosition(i + 1, j, out c);
            }
            else
            {
                GetPosition(i, j, out a);
                GetPosition(i + 1, j, out b);
                GetPosition(i, j + 1, out c);
            }
        }

        private static bool Clip(float origin, float direction, float max, ref float tEnter, ref float tExit)
        {
            if (direction == 0)
            {
                return origin >= 0 && origin <= max;
            }
            float t0 = (0 - origin) / direction;
            float t1 = (max - origin) / direction;
            if (t0 > t1)
            {
                float swap = t0;
                t0 = t1;
                t1 = swap;
            }
            tEnter = Math.Max(tEnter, t0);
            tExit = Math.Min(tExit, t1);
            return tEnter <= tExit;
        }

        private static bool RayTriangle(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            t = 0;
            Vector3 e1 = b - a;
            Vector3 e2 = c - a;
            Vector3 p = Vector3.Cross(direction, e2);
            float det = Vector3.Dot(e1, p);
            if (det == 0)
            {
                return false;
            }
            float inverse = 1 / det;
            Vector3 s = origin - a;
            float u = Vector3.Dot(s, p) * inverse;
            if (u < 0 || u > 1)
            {
                return false;
            }
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(direction, q) * inverse;
            if (v < 0 || u + v > 1)
            {
                return false;
            }
            t = Vector3.Dot(e2, q) * inverse;
            return t >= 0;
        }

        private float MinimumHeight()
        {
            float min = float.MaxValue;
            foreach (float h in heights)
            {
                min = Math.Min(min, h);
            }
            return min;
        }

        private float MaximumHeight()
        {
            float max = float.MinValue;
            foreach (float h in heights)
            {
                max = Math.Max(max, h);
            }
            return max;
        }
    }
}
