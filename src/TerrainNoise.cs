/*
 * Computes 3D gradient noise in the Perlin style. A point's integer lattice cell hashes each of
 * its eight corners through a permutation table to pick a gradient, and the corner dot products
 * are blended using a smooth fade curve. The tables are static, so building any instance refills
 * them for every instance, and Dispose clears them for all instances.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarPoser
{
    class TerrainNoise
    {
        /// <summary>
        /// Twelve gradient vectors, each pointing from the cube's centre to the midpoint of one of
        /// its edges.
        /// </summary>
        static int[][] grad3;
        static int[] p;
        static int[] perm;
        static Random random;
        int X, Y, Z;
        int gi000, gi001, gi010, gi011, gi100, gi101, gi110, gi111;
        double n000, n100, n010, n110, n001, n101, n011, n111;
        double u, v, w;
        double nx00, nx01, nx10, nx11, nxy0, nxy1, nxyz;

        static TerrainNoise()
        {
            grad3 = new int[][]{
                new int[]{1,1,0},new int[]{-1,1,0},new int[]{1,-1,0},new int[]{-1,-1,0},
                new int[]{1,0,1},new int[]{-1,0,1},new int[]{1,0,-1},new int[]{-1,0,-1},
                new int[]{0,1,1},new int[]{0,-1,1},new int[]{0,1,-1},new int[]{0,-1,-1}
            };
            p = new int[256];
            // perm holds p twice, so sums such as X + 1 + perm[...] reach at most 255 + 1 + 255 =
            // 511 and stay in range.
            perm = new int[512];
        }

        public TerrainNoise()
        {
            random = new Random();
            for (int i = 0; i < 256; i++)
            {
                p[i] = fastfloor(random.NextDouble() * 256);
            }
            for (int i = 0; i < 512; i++)
            {
                perm[i] = p[i & 255];
            }
        }

        /// <summary>
        /// The same seed gives the same tables, and so the same noise value for a given point.
        /// </summary>
        public TerrainNoise(int Seed)
        {
            random = new Random(Seed);
            for (int i = 0; i < 256; i++)
                p[i] = fastfloor(random.NextDouble() * 256);
            for (int i = 0; i < 512; i++)
                perm[i] = p[i & 255];
        }

        static int fastfloor(double x)
        {
            if (x > 0)
                return (int)x;
            else
                return (int)x - 1;
        }

        static double dot(int[] g, double x, double y, double z)
        {
            return g[0] * x + g[1] * y + g[2] * z;
        }

        static double mix(double a, double b, double t)
        {
            return (1 - t) * a + t * b;
        }

        static double fade(double t)
        {
            // Computes 6t^5 - 15t^4 + 10t^3, which rises from 0 at t = 0 to 1 at t = 1 with zero
            // slope and curvature at both ends, so neighbouring cells join smoothly.
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        public double PerlinNoise3D(double x, double y, double z)
        {
            X = fastfloor(x);
            Y = fastfloor(y);
            Z = fastfloor(z);
            
            x = x - X;
            y = y - Y;
            z = z - Z;
            // Masking wraps the cell coordinates into 0 to 255, so the noise repeats every 256
            // units along each axis.
            X = X & 255; Y = Y & 255; Z = Z & 255;

            // % 12 maps each hashed value onto one of the twelve grad3 rows.
            gi000 = perm[X + perm[Y + perm[Z]]] % 12;
            gi001 = perm[X + perm[Y + perm[Z+1]]] % 12;
            gi010 = perm[X + perm[Y+1 + perm[Z]]] % 12;
            gi011 = perm[X + perm[Y + 1 + perm[Z + 1]]] % 12;
            gi100 = perm[X + 1 + perm[Y + perm[Z]]] % 12;
            gi101 = perm[X + 1 + perm[Y + perm[Z+1]]] % 12;
            gi110 = perm[X + 1 + perm[Y + 1 + perm[Z]]] % 12;
            gi111 = perm[X + 1 + perm[Y + 1 + perm[Z+1]]] % 12;

            n000 = dot(grad3[gi000], x, y, z);
            n100 = dot(grad3[gi100], x-1, y, z);
            n010 = dot(grad3[gi010], x, y-1, z);
            n110 = dot(grad3[gi110], x-1, y-1, z);
            n001 = dot(grad3[gi001], x, y, z-1);
            n101 = dot(grad3[gi101], x-1, y, z-1);
            n011 = dot(grad3[gi011], x, y-1, z-1);
            n111 = dot(grad3[gi111], x-1, y-1, z-1);

            u = fade(x);
            v = fade(y);
            w = fade(z);

            // Blends along x, then y, then z using the faded weights; e.g. at u = 0, nx00 equals
            // n000 exactly.
            nx00 = mix(n000, n100, u);
            nx01 = mix(n001, n101, u);
            nx10 = mix(n010, n110, u);
            nx11 = mix(n011, n111, u);

            nxy0 = mix(nx00, nx10, v);
            nxy1 = mix(nx01, nx11, v);

            nxyz = mix(nxy0, nxy1, w);

            return nxyz;
        }

        public void Dispose()
        {
            grad3 = null;
            p = null;
            perm = null;
        }
    }
}
