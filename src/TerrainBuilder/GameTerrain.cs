/*
 * Builds a seeded terrain in stages and renders it: quadrant methods fill heightData with
 * two-octave noise, shaping methods add a radial rise with a floor of 25, tAdd wraps the grid in a
 * BEPU Terrain in the physics space, and the mesh steps sample that Terrain into one vertex buffer
 * per section plus one index buffer per detail level, shared by all sections. DrawIndexedTerrain
 * picks nearby sections and their detail from a yaw-dependent 9x9 table. Trees are dropped onto
 * the Terrain by raycasts and drawn instanced. Each stage reads fields that earlier ones wrote, so
 * tGenerate1 comes first, tAdd precedes meshing, and LoadTerrainLOD2 finishes the mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Collidables;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.DataStructures;
using StockEffects;

namespace AvatarPoser.TerrainBuilder
{
    /// <summary>
    /// One instance holds one generated level: every stage keeps its working state in fields, and
    /// Dispose releases the physics bodies and GPU buffers and clears Game1.gameTerrain.
    /// </summary>
    public class GameTerrain
    {
        /// <summary>
        /// Four Vector4 elements at offsets 0, 16, 32 and 48 make 64 bytes per instance, the size
        /// of one Matrix. TreesBackward and TreesForward write Matrix arrays through this
        /// declaration, so each matrix row reaches the instancing shader as one BlendWeight input,
        /// indices 0 to 3.
        /// </summary>
        private static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
            new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
            new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
        );

        /// <summary>
        /// Coefficients for CubicInterpolation. With Geometry (p0, p1, p2, p3), the row-vector
        /// product gives cubic, square, linear and constant terms, and the curve passes through p1
        /// at 0 and p2 at 1. For (0, 0, 10, 10) at 0.5 the terms are (-10, 15, 5, 0), giving height
        /// 5 and slope 12.5.
        /// </summary>
        public static Matrix MatCatmullRom = new Matrix(
                -0.5f, 1.0f, -0.5f, 0.0f,
                1.5f, -2.5f, 0.0f, 1.0f,
                -1.5f, 2.0f, 0.5f, 0.0f,
                0.5f, -0.5f, 0.0f, 0.0f
            );

        /// <summary>
        /// B-spline coefficients scaled by one sixth, for the same CubicInterpolation call. The
        /// curve does not pass through its control values: at 0 the height is (p0 + 4*p1 + p2) / 6,
        /// so (0, 6, 0, 0) gives 4 instead of 6.
        /// </summary>
        public static Matrix MatBasisSpline = new Matrix(
                -1, 3, -3, 1,
                 3, -6, 0, 4,
                -3, 3, 3, 1,
                 1, 0, 0, 0
            ) * (1f / 6f);

        public List<Vector2> vPoints;
        public Vector3 vAmbient;
        public Vector3 vDiffuse;
        public Matrix mProjection;
        /// <summary>
        /// Each binding array has two streams: stream 0 is a pine mesh's vertices, stepped per
        /// vertex, and stream 1 is the shared instance matrix buffer, stepped once per instance.
        /// </summary>
        private VertexBufferBinding[] vbTreeTrunk;
        private VertexBufferBinding[] vbTreeBranch;
        /// <summary>
        /// Recreated by TreesBackward and TreesForward, each of which disposes the previous buffer
        /// first. Dispose releases the last one.
        /// </summary>
        private DynamicVertexBuffer instanceVertexBuffer;
        private VertexDeclaration terrainVertexDeclaration;
        /// <summary>
        /// One matrix per entry of vTrees, stored in Z-sorted order. Its Length is the instance
        /// count passed to every instanced draw.
        /// </summary>
        private Matrix[] treeTransforms;
        public int numClusters;

        /// <summary>
        /// Each vertex takes 32 bytes: 12 for position, 12 for normal and 8 for the texture
        /// coordinate. The element offsets 0, 12 and 24 below must follow the field order, because
        /// SetData copies the struct as it is laid out.
        /// </summary>
        struct VertexTextured
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TextureCoordinate;
            public static int SizeInBytes = sizeof(float) * 8;
            public static VertexElement[] VertexElements = new VertexElement[]
            {
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(sizeof(float)*3, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(sizeof(float)*6, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            };
        }
        /// <summary>
        /// One effect serves every terrain section. The constructor fixes its lighting, fog and
        /// texturing modes, LoadSky sets its colours and lights, and DrawIndexedTerrain sets its
        /// matrices and texture each frame.
        /// </summary>
        private StockEffects.BasicEffect be;
        private ContentManager Content;
        public bool isTerrainLoaded;
        public string terrainFile;
        public List<Model> mTerrain = new List<Model>(); //visual
        public Terrain terrain; //collidable
        /// <summary>
        /// X and Z shift the grid so that its centre sits at the world origin. Y stays 0, because
        /// tAdd passes the vertical shift to the Terrain transform separately.
        /// </summary>
        public Vector3 terrainOffsets;
        public int terrainWidth;
        public int terrainHeight;
        /// <summary>
        /// Indexed [x, z]. After the tGenerate methods every cell lies in [0, terrainScaleY]; after
        /// the tShape methods every cell is at least 25. The Terrain built in tAdd scales these
        /// values by terrainScaleY a second time.
        /// </summary>
        public float[,] heightData;
        public float terrainY;
        public int xLength;
        public int zLength;
        public float xSpacing;
        public float zSpacing;
        /// <summary>
        /// Holds scaled heights from tAdd. Trees are never placed below it, and AddTrees clamps hit
        /// heights against it.
        /// </summary>
        public float terrainMinY;
        public float terrainMaxY;
        /// <summary>
        /// Starts as the constructor's YScale and grows by yScale in tGenerate1. It maps raw noise
        /// into heightData and is also the Terrain's vertical scale, so it enters the final height
        /// twice.
        /// </summary>
        public float terrainScaleY;
        public Vector2 terrainMaxYPos;
        /// <summary>
        /// Cells per section edge, xLength / subdivisions1 by integer division; for example 480 /
        /// 10 = 48 cells and 49 vertices a side. The same value offsets sections along both X and
        /// Z.
        /// </summary>
        private int sectionLength;
        /// <summary>
        /// Computed with the same formula as sectionLength, from subdivisions2 and subdivisions3.
        /// All three subdivision counts are set equal, so the LOD index buffers fit the section
        /// vertex buffers.
        /// </summary>
        private int sectionLength2;
        private int sectionLength3;
        /// <summary>
        /// Indexed by LOD 0, 1 or 2. These are the vertex count and triangle count passed to each
        /// section's draw call.
        /// </summary>
        private int[] sectionVCount;
        private int[] sectionTCount;
        /// <summary>
        /// The viewer's section column and row, clamped to the grid before the lookup table is
        /// applied.
        /// </summary>
        private int xv;
        private int zv;        
        /// <summary>
        /// Running totals for the last DrawIndexedTerrain call, reset at its start.
        /// </summary>
        private int totalVerts;
        private int totalTriangles;
        /// <summary>
        /// Indexed [sector, column, row]: 8 yaw sectors, each a 9x9 table of sections around the
        /// viewer. A value of 0, 1 or 2 is the LOD index to draw that section with, and -1 means
        /// the section is skipped.
        /// </summary>
        private int[,,] vc;
        /// <summary>
        /// Indexed [sector, axis]: the viewer's own cell inside that sector's 9x9 table, with axis
        /// 0 the column and axis 1 the row. Table cell (j, i) maps to section (xv + j - vci[s, 0],
        /// zv + i - vci[s, 1]).
        /// </summary>
        private int[,] vci;
        /// <summary>
        /// The yaw sector that selects the vc and vci tables. It keeps its previous value whenever
        /// no yaw range matches.
        /// </summary>
        private int vLookup;
        private int slx;
        private int slz;
        /// <summary>
        /// Indexed [sectionX, sectionZ]: subdivisions1 squared buffers, each with one section's
        /// full-resolution vertices in the same layout. Because the layout is shared, any LOD index
        /// buffer can draw any section.
        /// </summary>
        private VertexBuffer[,] tVertexBuffers;
        /// <summary>
        /// Three index buffers: element 0 is full detail, 1 steps two cells and 2 steps four cells.
        /// Each is built once and reused for every section.
        /// </summary>
        private IndexBuffer[] tiBuffers;
        /// <summary>
        /// Set to identity by the mesh steps. terrainWorld is the effect's World, because the
        /// vertices already carry world positions taken from the physics Terrain.
        /// </summary>
        private Matrix terrainWorld;
        private Matrix terrainView;
        private Matrix terrainProjection;
        private Matrix terrainWorld2;
        private Matrix terrainView2;
        private Matrix terrainProjection2;
        private Matrix terrainWorld3;
        private Matrix terrainView3;
        private Matrix terrainProjection3;
        public float fmz;
        public int terrainMode = 0;
        public int shapingMode = 0;
        public int terrainSmoothing = 0;
        /// <summary>
        /// The Terrain's collision group. RayCastFilter compares against
        /// Game1.gameTerrain.gTerrain, so tree raycasts hit this terrain only while
        /// Game1.gameTerrain refers to this object.
        /// </summary>
        public CollisionGroup gTerrain;
        public CollisionGroup gFinish;
        /// <summary>
        /// Created in tGenerate1 from currentSeed, so the same seed reproduces the same noise
        /// field.
        /// </summary>
        private TerrainNoise noise;
        /// <summary>
        /// Seeded with currentSeed in tGenerate1 and then used for height parameters, the sky and
        /// the trees. A seed repeats a level only if these calls run in the same order, because
        /// each draw shifts all later ones.
        /// </summary>
        private Random rt;
        /// <summary>
        /// Raw noise range tracked before scaling, starting at 0 and 255. The values are absolute
        /// and capped at 256, so the minimum stays 0 and the maximum ends at 255 or 256.
        /// </summary>
        private float minimumHeight;
        private float maximumHeight;
        /// <summary>
        /// Divisors of the grid coordinates, each in [100, 300). A larger value stretches the noise
        /// features over more cells.
        /// </summary>
        private double distanceX;
        private double distanceY;
        /// <summary>
        /// Third noise coordinate, in [0, 21). Octave n samples at depth nZ * n, so the first
        /// octave always samples depth 0.
        /// </summary>
        private double nZ;
        /// <summary>
        /// Set from rt.Next(2, 3), whose upper bound is exclusive, so it is always 2 and every cell
        /// sums two octaves.
        /// </summary>
        private int nOmax;
        /// <summary>
        /// Octave n uses frequency freqPow^n, with freqPow in [3.5, 4.5), and amplitude ampPow^n,
        /// with ampPow in [0.5, 1.5).
        /// </summary>
        private double freqPow;
        private double ampPow;
        private float cX;
        private float cY;
        /// <summary>
        /// Set to (terrainWidth, terrainHeight), the grid's far corner. The tShape methods measure
        /// each cell's distance from this point.
        /// </summary>
        private Vector2 vCenter;
        /// <summary>
        /// Three quarters of the grid diagonal; for 512 by 512 that is 0.75 * 724.1, about 543.
        /// Beyond this distance the shaping only lowers a cell.
        /// </summary>
        private float maxDist;
        public float[,] Verts;
        public float interp;
        public float interpstep;
        /// <summary>
        /// Working values of the generate and shape loops, kept as fields and shared by all eight
        /// quadrant methods, so those methods must run one after another and not at the same time.
        /// </summary>
        private Vector2 vPoint;
        private float dist;
        private float raise;
        private int nO;
        private double freq;
        private double amp;
        private int xg;
        private int yg;
        private double noiseValue;
        private float yaw;
        /// <summary>
        /// Holds RayCastFilter, so that AddTrees' raycasts hit only bodies in the terrain's
        /// collision group.
        /// </summary>
        private Func<BroadPhaseEntry, bool> rayCastFilter;
        /// <summary>
        /// Minus 45 degrees in radians, added to skyRotation once per lighting preset.
        /// </summary>
        public float m45 = MathHelper.ToRadians(-45);
        /// <summary>
        /// Parallel lists, where one index is one tree: vTrees holds the ground position, sTrees
        /// the scale and rTrees the yaw. TreesBackward and TreesForward combine all three into
        /// instance matrices.
        /// </summary>
        public List<Vector3> vTrees = new List<Vector3>();
        public List<float> sTrees = new List<float>();
        public List<float> rTrees = new List<float>();
        /// <summary>
        /// Random height boost in [4, 8), drawn in tGenerate1 and added to terrainScaleY.
        /// </summary>
        public float yScale = 1;
        public bool isLoadPrepared;
        public bool isLoading;
        /// <summary>
        /// Each flag is set true at the end of its stage: isGenerated1..4 after tGenerate1..4,
        /// isShaped1..4 after tShape1..4, isAdded after tAdd, and isMeshed1..5 after the P1, P2,
        /// LOD0, LOD1 and LOD2 steps.
        /// </summary>
        public bool isGenerated1;
        public bool isGenerated2;
        public bool isGenerated3;
        public bool isGenerated4;
        public bool isShaped1;
        public bool isShaped2;
        public bool isShaped3;
        public bool isShaped4;
        public bool isSmoothed1;
        public bool isSmoothed2;
        public bool isSmoothed3;
        public bool isSmoothed4;        
        public bool isAdded;
        public bool isMeshed1;
        public bool isMeshed2;
        public bool isMeshed3;
        public bool isMeshed4;
        public bool isMeshed5;
        /// <summary>
        /// LoadTerrainMeshP1 resets all three to 10 for one player and 20 otherwise. They must stay
        /// equal, because the vertex buffers come from subdivisions1 and the index buffers from the
        /// section lengths.
        /// </summary>
        private int subdivisions1 = 10;
        private int subdivisions2 = 10;
        private int subdivisions3 = 10; //eliminates any left overs, mod 0!! the sectionsubs all need to match
        /// <summary>
        /// Grid step of each LOD index buffer: 1, 2 and 4 cells.
        /// </summary>
        private int LOD0 = 1;
        private int LOD1 = 2;
        private int LOD2 = 4;
        /// <summary>
        /// Texture coordinate per cell. At 1 the texture repeats once per grid cell and restarts at
        /// 0 in each section.
        /// </summary>
        private float tScale = 1f;
        /// <summary>
        /// Terms of LOD1's index count formula. LoadTerrainLOD2 replaces v3 and v4 with its own
        /// values, so LoadTerrainLOD1 must size its buffer first.
        /// </summary>
        private int v1 = 2;
        private int v2 = 2;
        private int v3 = 3;
        private int v4 = 4;
        /// <summary>
        /// A value of -1 makes tGenerate1 draw a new seed and store it here, so the level can be
        /// rebuilt from this value later.
        /// </summary>
        public int currentSeed = -1;
        public List<CollisionGroup> cgTerrain = new List<CollisionGroup>();
        public List<CollisionGroup> cgFinish = new List<CollisionGroup>();

        public List<float> skyRotation = new List<float>();
        /// <summary>
        /// The constructor appends twelve presets to every one of these lists in the same order, so
        /// one index across all the lists is one lighting setup. LoadSky reads index dsky - 1.
        /// </summary>
        public List<Vector3> lAmbient = new List<Vector3>();
        public List<Vector3> lDiffuse = new List<Vector3>();
        public List<Vector3> lEmissive = new List<Vector3>();
        public List<Vector3> lSpecular = new List<Vector3>();

        public List<bool> l0Enabled = new List<bool>();
        public List<Vector3> l0Direction = new List<Vector3>();
        public List<Vector3> l0Diffuse = new List<Vector3>();
        public List<Vector3> l0Specular = new List<Vector3>();

        public List<bool> l1Enabled = new List<bool>();
        public List<Vector3> l1Direction = new List<Vector3>();
        public List<Vector3> l1Diffuse = new List<Vector3>();
        public List<Vector3> l1Specular = new List<Vector3>();

        /// <summary>
        /// Stores the grid size, spacing, vertical scale and seed, clears the stage flags, fills
        /// the lighting presets and sets up the terrain effect. No heights or buffers exist until
        /// the stage methods run.
        /// </summary>
        public GameTerrain(GraphicsDevice graphics, ContentManager content, int XLength, int ZLength, float XSpacing, float ZSpacing, float YScale, int ShapingMode, int Smoothing, int seed)
        {
            // A seed of -1 is kept here, and tGenerate1 then replaces it with a random one.
            currentSeed = seed;
            gTerrain = new CollisionGroup();
            Content = content;
            terrainFile = "Terrains\\tex700b";
            shapingMode = ShapingMode;
            terrainSmoothing = Smoothing;
            xLength = XLength;
            zLength = ZLength;
            xSpacing = XSpacing;
            zSpacing = ZSpacing;
            // Base vertical scale. tGenerate1 adds a random 4 to 8 to it before the heights are
            // generated.
            terrainScaleY = YScale;
            isLoading = true;
            isGenerated1 = false;
            isGenerated2 = false;
            isGenerated3 = false;
            isGenerated4 = false;
            isShaped1 = false;
            isShaped2 = false;
            isShaped3 = false;
            isShaped4 = false;
            isSmoothed1 = false; isSmoothed2 = false; isSmoothed3 = false; isSmoothed4 = false;
            isAdded = false;
            isMeshed1 = false; isMeshed2 = false; isMeshed3 = false; isMeshed4 = false; isMeshed5 = false;
            isTerrainLoaded = false;

            // First preset. Every block below adds exactly one entry to each of the thirteen
            // lists, so their indexes stay aligned.
            skyRotation.Add(m45);

lAmbient.Add(new Vector3(.4f, .4f, .4f));
lDiffuse.Add(new Vector3(.9f, .9f, .9f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.1f, .1f, .1f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(1, -.1f, -.3f));
l0Diffuse.Add(new Vector3(.6f, .6f, .6f));
l0Specular.Add(new Vector3(.1f, .1f, .1f));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(-.2f, -1, 0));
l1Diffuse.Add(new Vector3(.5f, .5f, .5f));
l1Specular.Add(new Vector3(.4f, .4f, .4f));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(.1f, .1f, .1f));
lDiffuse.Add(new Vector3(1, 1, 1));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.5f, .5f, .5f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.5f, -.4f, .7f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(false);
l1Direction.Add(new Vector3(0, -1, 0));
l1Diffuse.Add(new Vector3(0, 0, 0));
l1Specular.Add(new Vector3(0, 0, 0));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(.2f, .2f, .2f));
lDiffuse.Add(new Vector3(1, 1, 1));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.2f, .2f, .2f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.6f, -.4f, .6f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(false);
l1Direction.Add(new Vector3(0, -1, 0));
l1Diffuse.Add(new Vector3(0, 0, 0));
l1Specular.Add(new Vector3(0, 0, 0));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, 0));
lDiffuse.Add(new Vector3(1, 1, 1));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.2f, .2f, .2f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.6f, -.5f, .6f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(1, 0, .3f));
l1Diffuse.Add(new Vector3(.6f, .6f, .6f));
l1Specular.Add(new Vector3(0, 0, 0));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, 0));
lDiffuse.Add(new Vector3(.8f, .8f, .8f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(0, 0, 0));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(0, -.4f, -.9f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(0, -.8f, -.6f));
l1Diffuse.Add(new Vector3(1, 1, 1));
l1Specular.Add(new Vector3(1, 1, 1));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(.1f, 0, 0));
lDiffuse.Add(new Vector3(.6f, .6f, .5f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.1f, .1f, .1f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.5f, -.5f, .7f));
l0Diffuse.Add(new Vector3(.9f, .7f, .7f));
l0Specular.Add(new Vector3(.7f, .7f, .7f));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(.1f, -.8f, .6f));
l1Diffuse.Add(new Vector3(.8f, .6f, .6f));
l1Specular.Add(new Vector3(.2f, .2f, .2f));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(.4f, .4f, .3f));
lDiffuse.Add(new Vector3(.8f, .7f, .7f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.3f, .3f, .3f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.6f, -.5f, -.6f));
l0Diffuse.Add(new Vector3(1, .9f, .9f));
l0Specular.Add(new Vector3(.6f, .4f, .4f));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(.9f, 0, .3f));
l1Diffuse.Add(new Vector3(.4f, .4f, .4f));
l1Specular.Add(new Vector3(.3f, .3f, .3f));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(.1f, .1f, .1f));
lDiffuse.Add(new Vector3(1, 1, 1));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.3f, .3f, .3f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(1, -.1f, .2f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(-.7f, -.7f, .3f));
l1Diffuse.Add(new Vector3(.6f, .6f, .6f));
l1Specular.Add(new Vector3(.3f, .3f, .3f));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, 0));
lDiffuse.Add(new Vector3(.8f, .8f, .8f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.3f, .3f, .3f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.7f, 0, .7f));
l0Diffuse.Add(new Vector3(.6f, .6f, .6f));
l0Specular.Add(new Vector3(.3f, .3f, .3f));
l1Enabled.Add(true);
l1Direction.Add(new Vector3(.3f, -.8f, .5f));
l1Diffuse.Add(new Vector3(.4f, .4f, .4f));
l1Specular.Add(new Vector3(.3f, .3f, .3f));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, .2f));
lDiffuse.Add(new Vector3(.5f, .5f, .5f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(.5f, .5f, .5f));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.4f, -.5f, .8f));
l0Diffuse.Add(new Vector3(1, 1, 1));
l0Specular.Add(new Vector3(1, 1, 1));
l1Enabled.Add(false);
l1Direction.Add(new Vector3(0, -1, 0));
l1Diffuse.Add(new Vector3(0, 0, 0));
l1Specular.Add(new Vector3(0, 0, 0));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, 0));
lDiffuse.Add(new Vector3(1, 1, 1));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(1, 1, 1));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(.7f, -.1f, .7f));
l0Diffuse.Add(new Vector3(.3f, .3f, .3f));
l0Specular.Add(new Vector3(.3f, .3f, .3f));
l1Enabled.Add(false);
l1Direction.Add(new Vector3(0, -1, 0));
l1Diffuse.Add(new Vector3(0, 0, 0));
l1Specular.Add(new Vector3(0, 0, 0));

skyRotation.Add(m45);

lAmbient.Add(new Vector3(0, 0, 0));
lDiffuse.Add(new Vector3(.7f, .7f, .7f));
lEmissive.Add(new Vector3(0, 0, 0));
lSpecular.Add(new Vector3(1, 1, 1));
l0Enabled.Add(true);
l0Direction.Add(new Vector3(-.9f, -.4f, -.1f));
l0Diffuse.Add(new Vector3(.4f, .4f, .4f));
l0Specular.Add(new Vector3(.7f, .7f, .7f));
l1Enabled.Add(false);
l1Direction.Add(new Vector3(0, -1, 0));
l1Diffuse.Add(new Vector3(0, 0, 0));
l1Specular.Add(new Vector3(0, 0, 0));

            // Per-pixel lighting with two directional lights, whose colours and directions LoadSky
            // sets from the chosen preset.
            be = new StockEffects.BasicEffect(graphics);
            be.PreferPerPixelLighting = true;
            be.LightingEnabled = true;

            be.FogEnabled = true;

            // One player uses the game's fog range. Split screen uses a fixed 6000 to 6900, close
            // to the 6000 to 6950 that the tree shader receives.
            if (Game1.numPlayers == 1)
            {
                be.FogStart = Game1.fogStart;
                be.FogEnd = Game1.fogEnd;
            }
            else
            {
                be.FogStart = 6000;
                be.FogEnd = 6900;
            }
            be.FogColor = new Vector3(1, 1, 1);
            be.TextureEnabled = true;
        }
        /// <summary>
        /// First stage. It seeds noise and rt, draws the shape parameters, allocates heightData and
        /// fills the x &lt; xLength/2, z &lt; zLength/2 quadrant. The other quadrant methods and
        /// tShape read what it sets, so it must run before them.
        /// </summary>
        public void tGenerate1()
        {
            // Draws the seed from Game1.r.Next, which makes it at least 1, and stores it so that
            // the same terrain can be requested again.
            if (currentSeed == -1)
            {
                currentSeed = Game1.r.Next(1, 999999999);
                noise = new TerrainNoise(currentSeed);
                rt = new Random(currentSeed);
            }
            else
            {
                noise = new TerrainNoise(currentSeed);
                rt = new Random(currentSeed);
            }
            // NextDouble is in [0, 1), so yScale lies in [4, 8). Because it is added each time
            // this runs, calling it twice raises terrainScaleY twice.
            yScale = ((float)rt.NextDouble() + 1) * 4;
            terrainScaleY += yScale;

            terrainWidth = xLength / 1;
            terrainHeight = zLength / 1;

            cX = terrainWidth / 2f; //center x of terrain
            cY = terrainHeight / 2f; //center y of terrain
            // The far corner (terrainWidth, terrainHeight), not (cX, cY). Shaping therefore raises
            // the land near that corner.
            vCenter = new Vector2(terrainWidth, terrainHeight);
            // For 512 by 512 the diagonal is 724.1, so maxDist is about 543.
            maxDist = Vector2.Distance(new Vector2(0, 0), vCenter) * .75f;
            minimumHeight = 0;
            maximumHeight = 255;
            distanceX = rt.NextDouble() * 200 + 100;
            distanceY = rt.NextDouble() * 200 + 100;
            // Allocated here, so tGenerate2 to tGenerate4 fail unless this method has already run.
            heightData = new float[xLength, zLength];

            // A product of two draws, so values near 0 are more likely than values near 21.
            nZ = rt.NextDouble() * (rt.NextDouble() * 20 + 1);
            nOmax = rt.Next(2, 3);
            freqPow = rt.NextDouble() * 1 + 3.5;
            ampPow = rt.NextDouble() * 1 + .5;

            //Part1: left bottom 
            for (xg = 0; xg < xLength / 2; xg++)
            {
                for (yg = 0; yg < zLength / 2; yg++)
                {
                    noiseValue = 0;
                    // Octave 0 samples at frequency 1, amplitude 1 and depth 0. Octave 1 samples
                    // freqPow times finer, at amplitude ampPow and depth nZ.
                    for (nO = 0; nO < nOmax; nO++)
                    {
                        freq = (Math.Pow(freqPow, nO));
                        amp = (Math.Pow(ampPow, nO));
                        // Dividing by distanceX and distanceY turns cell indices into noise
                        // coordinates. With distanceX 200, cell 100 at octave 0 samples x = 0.5.
                        noiseValue += noise.PerlinNoise3D((xg * freq) / distanceX, (yg * freq) / distanceY, nZ * nO) * amp;
                    }
                    // Maps the octave sum to [0, 256]: a sum of 0 gives 128, 1 gives 256, and 1.5
                    // gives 320, capped at 256. A negative result is mirrored by Abs, so -1.5
                    // gives 64.
                    noiseValue = Math.Min(Math.Abs(((noiseValue / 2) + .5) * 256), 256);
                    heightData[xg, yg] = (float)noiseValue;
                    // The min and max are taken on the raw 0 to 256 value, before the rescale on
                    // the next step.
                    if (heightData[xg, yg] < minimumHeight)
                    {
                        minimumHeight = heightData[xg, yg];
                    }
                    if (heightData[xg, yg] > maximumHeight)
                    {
                        maximumHeight = heightData[xg, yg];
                    }
                    // Rescales the raw value into [0, terrainScaleY]; raw 128 with terrainScaleY
                    // 10 becomes 5.
                    heightData[xg, yg] *= (terrainScaleY / 256);
                }
            }
            isGenerated1 = true;
        }
        /// <summary>
        /// Same as tGenerate1 for x &gt;= xLength/2, z &lt; zLength/2. The split at xLength/2
        /// covers every column even for odd sizes: with 513, part 1 takes 0 to 255 and this part
        /// takes 256 to 512.
        /// </summary>
        public void tGenerate2()
        {
            //Part2: right bottom
            for (xg = (xLength / 2); xg < xLength; xg++)
            {
                for (yg = 0; yg < zLength / 2; yg++)
                {
                    noiseValue = 0;
                    for (nO = 0; nO < nOmax; nO++)
                    {
                        freq = (Math.Pow(freqPow, nO));
                        amp = (Math.Pow(ampPow, nO));
                        noiseValue += noise.PerlinNoise3D((xg * freq) / distanceX, (yg * freq) / distanceY, nZ * nO) * amp;
                    }
                    noiseValue = Math.Min(Math.Abs(((noiseValue / 2) + .5) * 256), 256);
                    heightData[xg, yg] = (float)noiseValue;
                    if (heightData[xg, yg] < minimumHeight)
                    {
                        minimumHeight = heightData[xg, yg];
                    }
                    if (heightData[xg, yg] > maximumHeight)
                    {
                        maximumHeight = heightData[xg, yg];
                    }
                    heightData[xg, yg] *= (terrainScaleY / 256);
                }
            }
            isGenerated2 = true;
        }
        /// <summary>
        /// Same noise for x &lt; xLength/2, z &gt;= zLength/2, continuing the field seamlessly
        /// because the noise is sampled at global cell coordinates.
        /// </summary>
        public void tGenerate3()
        {
            //Part3: left top
            for (xg = 0; xg < xLength / 2; xg++)
            {
                for (yg = (zLength / 2); yg < zLength; yg++)
                {
                    noiseValue = 0;
                    for (nO = 0; nO < nOmax; nO++)
                    {
                        freq = (Math.Pow(freqPow, nO));
                        amp = (Math.Pow(ampPow, nO));
                        noiseValue += noise.PerlinNoise3D((xg * freq) / distanceX, (yg * freq) / distanceY, nZ * nO) * amp;
                    }
                    noiseValue = Math.Min(Math.Abs(((noiseValue / 2) + .5) * 256), 256);
                    heightData[xg, yg] = (float)noiseValue;
                    if (heightData[xg, yg] < minimumHeight)
                    {
                        minimumHeight = heightData[xg, yg];
                    }
                    if (heightData[xg, yg] > maximumHeight)
                    {
                        maximumHeight = heightData[xg, yg];
                    }
                    heightData[xg, yg] *= (terrainScaleY / 256);
                }
            }
            isGenerated3 = true;
        }
        /// <summary>
        /// Same noise for the last quadrant, x &gt;= xLength/2, z &gt;= zLength/2. Once all four
        /// parts have run, every cell of heightData is set.
        /// </summary>
        public void tGenerate4()
        {
            //Part4: right top
            for (xg = (xLength / 2); xg < xLength; xg++)
            {
                for (yg = (zLength / 2); yg < zLength; yg++)
                {
                    noiseValue = 0;
                    for (nO = 0; nO < nOmax; nO++)
                    {
                        freq = (Math.Pow(freqPow, nO));
                        amp = (Math.Pow(ampPow, nO));
                        noiseValue += noise.PerlinNoise3D((xg * freq) / distanceX, (yg * freq) / distanceY, nZ * nO) * amp;
                    }
                    noiseValue = Math.Min(Math.Abs(((noiseValue / 2) + .5) * 256), 256);
                    heightData[xg, yg] = (float)noiseValue;
                    if (heightData[xg, yg] < minimumHeight)
                    {
                        minimumHeight = heightData[xg, yg];
                    }
                    if (heightData[xg, yg] > maximumHeight)
                    {
                        maximumHeight = heightData[xg, yg];
                    }
                    heightData[xg, yg] *= (terrainScaleY / 256);
                }
            }
            isGenerated4 = true;
        }
        /// <summary>
        /// Adds a radial bump to x &lt; xLength/2, z &lt; zLength/2, then clamps each cell to at
        /// least 25. It needs vCenter and maxDist from tGenerate1 and a fully generated quadrant.
        /// </summary>
        public void tShape1()
        {
            //mountains part 1 bottom left
            for (xg = 0; xg < xLength / 2; xg++)
            {
                for (yg = 0; yg < zLength / 2; yg++)
                {
                    vPoint = new Vector2(xg, yg);
                    // Distance from vCenter, capped at maxDist, so cells beyond it all get the
                    // same shaping.
                    dist = MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    raise = maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    // Adds (maxDist - dist)^1.2 / 10 - dist / 40. With maxDist 543 and dist 143
                    // this is 400^1.2 / 10 - 3.6, about 132.6 - 3.6 = 129. At dist >= maxDist it
                    // adds -13.6.
                    heightData[xg, yg] += (float)(Math.Pow(maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist), 1.2f) / 10f - (dist / 40f));
                    // The floor of 25 is why tAdd shifts the Terrain down by 25 * terrainScaleY:
                    // every floored cell lands at world height 0.
                    heightData[xg, yg] = MathHelper.Clamp(heightData[xg, yg], 25f, 1000000f);
                }
            }
            isShaped1 = true;
        }
        /// <summary>
        /// Same shaping for x &gt;= xLength/2, z &lt; zLength/2.
        /// </summary>
        public void tShape2()
        {
            //part2: bottom right
            for (xg = (xLength / 2); xg < xLength; xg++)
            {
                for (yg = 0; yg < zLength / 2; yg++)
                {
                    vPoint = new Vector2(xg, yg);
                    dist = MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    raise = maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    heightData[xg, yg] += (float)(Math.Pow(maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist), 1.2f) / 10f - (dist / 40f));
                    heightData[xg, yg] = MathHelper.Clamp(heightData[xg, yg], 25f, 1000000f);
                }
            }
            isShaped2 = true;
        }
        /// <summary>
        /// Same shaping for x &lt; xLength/2, z &gt;= zLength/2.
        /// </summary>
        public void tShape3()
        {
            //part3: top left
            for (xg = 0; xg < xLength / 2; xg++)
            {
                for (yg = (zLength / 2); yg < zLength; yg++)
                {
                    vPoint = new Vector2(xg, yg);
                    dist = MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    raise = maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    heightData[xg, yg] += (float)(Math.Pow(maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist), 1.2f) / 10f - (dist / 40f));
                    heightData[xg, yg] = MathHelper.Clamp(heightData[xg, yg], 25f, 1000000f);
                }
            }
            isShaped3 = true;
        }
        /// <summary>
        /// Same shaping for the last quadrant. After this, every cell is at least 25.
        /// </summary>
        public void tShape4()
        {
            //part4: top right
            for (xg = (xLength / 2); xg < xLength; xg++)
            {
                for (yg = (zLength / 2); yg < zLength; yg++)
                {
                    vPoint = new Vector2(xg, yg);
                    dist = MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    raise = maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist);
                    heightData[xg, yg] += (float)(Math.Pow(maxDist - MathHelper.Clamp(Vector2.Distance(vCenter, vPoint), 0, maxDist), 1.2f) / 10f - (dist / 40f));
                    heightData[xg, yg] = MathHelper.Clamp(heightData[xg, yg], 25f, 1000000f);
                }
            }
            isShaped4 = true;
        }        
        /// <summary>
        /// Records the scaled height range, then builds the BEPU Terrain from heightData and adds
        /// it to the physics space. The mesh steps read positions and normals from this Terrain, so
        /// it must exist before LoadTerrainMeshP1.
        /// </summary>
        public void tAdd()
        {
            terrainMinY = 0f;
            terrainMaxY = 0f;

            for (int j = 0; j < zLength; j++)
            {
                for (int i = 0; i < xLength; i++)
                {
                    // Both bounds hold scaled heights. After shaping, no cell is below 25, so
                    // terrainMinY stays 0.
                    if (heightData[i, j] * terrainScaleY < terrainMinY)
                    {
                        terrainMinY = heightData[i, j] * terrainScaleY;
                    }
                    if (heightData[i, j] * terrainScaleY > terrainMaxY)
                    {
                        terrainMaxY = heightData[i, j] * terrainScaleY;
                    }
                }
            }
            // The negated minimum. With no negative heights it is 0.
            terrainY = -(terrainMinY);
            // Centres the grid on the origin; 512 cells at spacing 20 give an X offset of -5120.
            terrainOffsets = new Vector3(-(((float)xLength * xSpacing) / 2), 0f, -(((float)zLength * zSpacing) / 2));
            // The Terrain keeps heightData itself. World X is i * xSpacing + offset, and world Y
            // is (heightData - 25) * terrainScaleY, so a floored cell sits at 0 and a raw height
            // of 125 with scale 10 sits at 1000.
            terrain = new Terrain
            (heightData,
            new BEPUphysics.MathExtensions.AffineTransform(
            new Vector3(xSpacing, terrainScaleY, zSpacing), //this parameter appears to combine the array-space scaling on X and Z with the scaling in height data on the Y.
            Quaternion.Identity * Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(0), 0, 0),
            new Vector3(terrainOffsets.X, -25f * terrainScaleY, terrainOffsets.Z))); // translation x offset, y offset, z offset
            // No bounce, with the boundary and thickness settings of BEPU's Terrain, so bodies
            // landing on it do not rebound.
            terrain.Material.Bounciness = 0f;
            terrain.ImproveBoundaryBehavior = true;
            terrain.Thickness = 100;
            // AddTrees' RayCastFilter matches on this group, so the trees can only land on this
            // Terrain.
            terrain.CollisionRules.Group = gTerrain;
            // The Terrain stays in the space until Dispose removes it.
            Game1.bepu.Space.Add(terrain);
            isAdded = true;
        }

        /// <summary>
        /// First mesh step. It fixes the subdivision counts, allocates the section array and fills
        /// sections sectionX &lt; subdivisions1/2. LoadTerrainMeshP2 fills the rest and relies on
        /// the array, declaration and sectionLength set here.
        /// </summary>
        public void LoadTerrainMeshP1()
        {
            // Split screen uses 20 subdivisions, so each section is smaller and fewer vertices are
            // drawn near the view.
            if (Game1.numPlayers == 1) { subdivisions1 = 10; subdivisions2 = 10; subdivisions3 = 10; }
            else { subdivisions1 = 20; subdivisions2 = 20; subdivisions3 = 20; }
            terrainVertexDeclaration = new VertexDeclaration(VertexTextured.VertexElements);

            //Initialize and fill the vertex buffers for each subdivision
            sectionLength = xLength / subdivisions1; //the amount of vertices in every section
            // Sized by subdivisions1, but Dispose walks the same size, so every element must be
            // filled by P1 and P2 before Dispose runs.
            tVertexBuffers = new VertexBuffer[subdivisions1, subdivisions1];
            for (int sectionX = 0; sectionX < subdivisions1 / 2; sectionX++)
            {
                for (int sectionZ = 0; sectionZ < subdivisions1; sectionZ++)
                {
                    // One more vertex than cells per side, so neighbouring sections share their
                    // border row and column and the seams match.
                    slx = sectionLength + 1;
                    slz = sectionLength + 1;
                    // Each section gets its own buffer of slx * slz vertices; 49 by 49 gives 2401.
                    tVertexBuffers[sectionX, sectionZ] = new VertexBuffer(Game1.graphics.GraphicsDevice, terrainVertexDeclaration, slx * slz, BufferUsage.None);
                    VertexTextured[] vertices = SetUpTerrainVertices(sectionX, sectionZ, slx, slz);
                    tVertexBuffers[sectionX, sectionZ].SetData<VertexTextured>(vertices);
                    vertices = null;
                }
            }
            isMeshed1 = true;
        }
        /// <summary>
        /// Fills the sections with sectionX from subdivisions1/2 to the end, using the sizes and
        /// declaration from LoadTerrainMeshP1.
        /// </summary>
        public void LoadTerrainMeshP2()
        {
            for (int sectionX = subdivisions1 / 2; sectionX < subdivisions1; sectionX++)
            {
                for (int sectionZ = 0; sectionZ < subdivisions1; sectionZ++)
                {
                    slx = sectionLength + 1;
                    slz = sectionLength + 1;
                    tVertexBuffers[sectionX, sectionZ] = new VertexBuffer(Game1.graphics.GraphicsDevice, terrainVertexDeclaration, slx * slz, BufferUsage.None);
                    VertexTextured[] vertices = SetUpTerrainVertices(sectionX, sectionZ, slx, slz);
                    tVertexBuffers[sectionX, sectionZ].SetData<VertexTextured>(vertices);
                    vertices = null;
                }
            }
            // The view and projection here are overwritten per frame on the effect; only
            // terrainWorld is passed to it.
            terrainView = Matrix.Identity;
            terrainProjection = Matrix.Identity;
            terrainWorld = Matrix.Identity;
            isMeshed2 = true;
        }
        
        /// <summary>
        /// Samples the Terrain at the section's global grid cells, so the mesh matches the
        /// collision surface, including its spacing, vertical scale and offset. Vertices are stored
        /// at x + z * sectionXLength, the layout every index builder assumes.
        /// </summary>
        private VertexTextured[] SetUpTerrainVertices(int sectionX, int sectionZ, int sectionXLength, int sectionZLength)
        {
            VertexTextured[] terrainVertices = new VertexTextured[sectionXLength * sectionZLength];

            for (int x = 0; x < sectionXLength; x++)
            {
                for (int z = 0; z < sectionZLength; z++)
                {
                    // The global cell is the local index plus the section offset; section 3 with
                    // 48 cells per section starts at cell 144.
                    terrain.GetPosition(x + (sectionX * sectionLength), z + (sectionZ * sectionLength), out terrainVertices[x + (z * sectionXLength)].Position);
                    terrain.GetNormal(x + (sectionX * sectionLength), z + (sectionZ * sectionLength), out terrainVertices[x + (z * sectionXLength)].Normal);
                    // The coordinates run 0 to sectionLength within each section, so the texture
                    // repeats per cell and restarts at each section's corner.
                    terrainVertices[x + (z * sectionXLength)].TextureCoordinate.X = x * tScale; //tscale is repeat texture
                    terrainVertices[x + (z * sectionXLength)].TextureCoordinate.Y = z * tScale;
                }
            }
            return terrainVertices;
        }

        /// <summary>
        /// Builds two triangles for each cell of a section grid, (sectionXLength - 1) *
        /// (sectionZLength - 1) * 6 indices in all; 49 by 49 gives 48 * 48 * 6 = 13824.
        /// </summary>
        public int[] SetUpTerrainIndices(int sectionX, int sectionZ, int sectionXLength, int sectionZLength)
        {
            int[] terrainIndices = new int[(sectionXLength - 1) * (sectionZLength - 1) * 6];
            int counter = 0;
            for (int z = 0; z < sectionZLength - 1; z++)
            {
                for (int x = 0; x < sectionXLength - 1; x++)
                {
                    // The four corners of the current cell, in the x + z * width vertex layout.
                    int lowerLeft = x + z * (sectionXLength);
                    int lowerRight = (x + 1) + z * (sectionXLength);
                    int topLeft = x + (z + 1) * sectionXLength;
                    int topRight = (x + 1) + (z + 1) * (sectionXLength);

                    // Each cell is split along its lowerRight to topLeft diagonal into two
                    // triangles with the same winding.
                    terrainIndices[counter++] = lowerLeft;
                    terrainIndices[counter++] = lowerRight;
                    terrainIndices[counter++] = topLeft;

                    terrainIndices[counter++] = lowerRight;
                    terrainIndices[counter++] = topRight;
                    terrainIndices[counter++] = topLeft;
                }
            }
            return terrainIndices;
        }

        /// <summary>
        /// Allocates the three-entry LOD index array and fills entry 0 with full-detail indices.
        /// LoadTerrainLOD1 and LoadTerrainLOD2 write into this array, so this must run first.
        /// </summary>
        public void LoadTerrainLOD0()
        {
            sectionLength = xLength / subdivisions1;//subdivision of all lods need to match
            tiBuffers = new IndexBuffer[3];

            //load center
            int l = 0;
            slx = (sectionLength + 1);
            slz = (sectionLength + 1);

            // Sized for the full grid; 49 by 49 needs 13824 32-bit indices.
            tiBuffers[l] = new IndexBuffer(Game1.graphics.GraphicsDevice, IndexElementSize.ThirtyTwoBits, (slx - 1) * (slz - 1) * 6, BufferUsage.None); //the sections are seperate, each shares a buffer                           
            int[] indices = SetUpTerrainIndicesLOD0b(slx, slz);
            tiBuffers[l].SetData<int>(indices);
            indices = null;

            terrainView = Matrix.Identity;
            terrainProjection = Matrix.Identity;
            terrainWorld = Matrix.Identity * Matrix.CreateScale(1f, 1f, 1f);
            isMeshed3 = true;
        }
        /// <summary>
        /// With LOD0 equal to 1 this produces the same indices as SetUpTerrainIndices, one quad per
        /// cell.
        /// </summary>
        private int[] SetUpTerrainIndicesLOD0b(int sectionXLength, int sectionZLength)
        {
            int[] terrainIndices = new int[(sectionXLength - 1) * (sectionZLength - 1) * 6];
            int counter = 0;
            for (int z = 0; z < sectionZLength - LOD0; z += LOD0)
            {
                for (int x = 0; x < sectionXLength - LOD0; x += LOD0)
                {
                    int lowerLeft = x + z * (sectionXLength);
                    int lowerRight = (x + LOD0) + z * (sectionXLength);
                    int topLeft = x + (z + LOD0) * sectionXLength;
                    int topRight = (x + LOD0) + (z + LOD0) * (sectionXLength);

                    terrainIndices[counter++] = lowerLeft;
                    terrainIndices[counter++] = lowerRight;
                    terrainIndices[counter++] = topLeft;

                    terrainIndices[counter++] = lowerRight;
                    terrainIndices[counter++] = topRight;
                    terrainIndices[counter++] = topLeft;
                }
            }
            return terrainIndices;
        }
        /// <summary>
        /// Builds entry 1, which steps two cells per quad and splits a section's outer edges at
        /// their midpoints, so the border matches a neighbouring full-detail section. It reads v1
        /// to v4 before LoadTerrainLOD2 changes them.
        /// </summary>
        public void LoadTerrainLOD1()
        {
            sectionLength2 = xLength / subdivisions2;//subdivision of all lods need to match

            //load center
            int l = 1;
            slx = (sectionLength2 + 1);
            slz = (sectionLength2 + 1);
            // The size is n-2 squared centre quads of 6 indices, plus n-2 cells per edge times
            // four edges times 9, plus 3, plus four corners of 12, plus 3, with n = slx / 2. For
            // slx 49, n is 24, giving 2904 + 795 + 51 = 3750.
            tiBuffers[l] = new IndexBuffer(Game1.graphics.GraphicsDevice, IndexElementSize.ThirtyTwoBits, ((slx / LOD1) - v1) * ((slz / LOD1) - v1) * 6 + (((slx / LOD1) - v2) * v3 * 4 * 3 + 3) + v4 * 4 * 3 + 3, BufferUsage.None); //the sections are seperate, each shares a buffer                           
            int[] indices = SetUpTerrainIndicesLOD1b(slx, slz);
            tiBuffers[l].SetData<int>(indices);
            indices = null;

            terrainView2 = Matrix.Identity;
            terrainProjection2 = Matrix.Identity;
            terrainWorld2 = Matrix.Identity * Matrix.CreateScale(1f, 1f, 1f);
            isMeshed4 = true;
        }
        /// <summary>
        /// Steps two cells at a time. The border cells add a midpoint vertex on their outer side,
        /// taken from the full-resolution section buffer, so no edge of a section has vertices that
        /// the neighbour lacks. For slx 49 the branches below write exactly the 3750 indices
        /// allocated.
        /// </summary>
        private int[] SetUpTerrainIndicesLOD1b(int sectionXLength, int sectionZLength)
        {
            //allow for transitions
            int[] terrainIndices = new int[((sectionXLength / LOD1) - v1) * ((sectionZLength / LOD1) - v1) * 6 + (((sectionXLength / LOD1) - v2) * v3 * 4 * 3 + 3) + v4 * 4 * 3 + 3];
            int counter = 0;
            //these all need transition indices corners/edges/center
            for (int z = 0; z < sectionZLength - LOD1; z += LOD1)
            {
                for (int x = 0; x < sectionXLength - LOD1; x += LOD1)
                {
                    // The last column starts at sectionXLength - 3, which is reached only when
                    // that value is even, that is when the section spans an even number of cells;
                    // with 49 it is x = 46.
                    if (x == (sectionXLength - LOD1) - 1)//right edge, center/corners
                    {
                        if (z == 0)//bottom corner
                        {
                            // This corner splits the bottom side at (x+1, z) and the right side at
                            // (x+2, z+1), using four triangles and 12 indices.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;                            
                            int centerL = (x + LOD1) + (z + LOD1 / 2) * (sectionXLength);
                            int centerLower =  (x + ((LOD1 / 2))) + z * (sectionXLength);
                            int trc = (x + LOD1) + (z + LOD1) * (sectionXLength);
                            //tri/square/tri
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerLower;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerLower;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = topLeft;

                            //tri
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = trc;
                            terrainIndices[counter++] = topLeft; 

                        }
                        else if (z == sectionZLength - LOD1 - 1)//top corner
                        {
                            // This corner splits the right side at (x+2, z+1) and the top at (x+1,
                            // z+2), again with four triangles.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerCenter =  (x + ((LOD1 / 2))) + (z + LOD1) * sectionXLength;
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerR = (x + LOD1) + (z + LOD1 / 2) * (sectionXLength);
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerR;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = centerR;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = lowerCenter;

                            terrainIndices[counter++] = centerR;
                            terrainIndices[counter++] = lowerCenter;
                            terrainIndices[counter++] = topLeft;
                        }
                        else//right edge
                        {
                            // A middle cell of the right column splits only its right side at
                            // (x+2, z+1), using three triangles and 9 indices.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerR = (x + LOD1) + (z + LOD1 / 2) * (sectionXLength);
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerR;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = centerR;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;

                        }
                    }
                    else if (x == 0 && z != (sectionZLength - LOD1) - 1)//left edge
                    {
                        // The left column, without the top corner, which the top-edge branch
                        // handles. This corner writes five triangles: it splits the bottom at
                        // (x+1, 0) and the left at (0, 1), and also the right side at (2, 1).
                        if (z == 0)//bottom corner
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerL = (x + LOD1) + (z + LOD1 / 2) * (sectionXLength);
                            int centerBottom = (x + ((LOD1 / 2))) + (z) * (sectionXLength);
                            int centerTop = x + (z + LOD1 / 2) * sectionXLength;
                            int trc = (x + LOD1) + (z + LOD1) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = centerTop;
                            terrainIndices[counter++] = centerTop;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = trc;
                            terrainIndices[counter++] = topLeft;
                        }
                        else
                        {
                            // A middle cell of the left column splits its left side at (x, z+1).
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerL = x + (z + LOD1 / 2) * (sectionXLength);
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerL;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                        }
                    }
                    else if (z == (sectionZLength - LOD1) - 1)//top edge
                    {   
                        // The top-left corner splits its left side at (0, z+1) and its top at (1,
                        // z+2).
                        if (x == 0)
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerLeft = x + (z + (LOD1 / 2)) * (sectionXLength);
                            int centerTop =  (x + ((LOD1 / 2))) + (z + LOD1) * sectionXLength;
                            int centerTopRight = (x + LOD1) + (z + LOD1) * (sectionXLength);

                            terrainIndices[counter++] = centerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTop;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTopRight;
                            terrainIndices[counter++] = centerTop;
                        }
                        else
                        {

                            // A middle cell of the top row splits its top side at (x+1, z+2).
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;                            
                            int centerTop = (x + LOD1 / 2) + (z + LOD1) * (sectionXLength);
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTop;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = centerTop;
                        }
                    }
                    else if (z == 0)//bottom edge
                    {   
                        // The bottom cell at x = 2 also splits its left side at (2, 1), the same
                        // vertex the corner cell at x = 0 uses on its right side, so the shared
                        // edge has the same vertices on both sides. This cell writes 12 indices
                        // instead of 9.
                        if (x == 2)
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int centerLeft = x + (z + LOD1 / 2) * (sectionXLength);
                            int centerBottom = (x + LOD1 / 2) + z * (sectionXLength);
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = centerLeft;
                            terrainIndices[counter++] = centerLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                        }
                        else
                        {
                            // A middle cell of the bottom row splits its bottom side at (x+1, z).
                            int lowerLeft = x + z * (sectionXLength);
                            int centerBottom = (x + LOD1 / 2) + z * (sectionXLength);
                            int lowerRight = (x + LOD1) + z * (sectionXLength);
                            int topLeft = x + (z + LOD1) * sectionXLength;
                            int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBottom;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                        }
                    }
                    else //center
                    {
                        // An interior cell has no border, so it is one two-triangle quad spanning
                        // two by two grid cells.
                        int lowerLeft = x + z * (sectionXLength);
                        int lowerRight = (x + LOD1) + z * (sectionXLength);
                        int topLeft = x + (z + LOD1) * sectionXLength;
                        int topRight = (x + LOD1) + (z + LOD1) * (sectionXLength);

                        terrainIndices[counter++] = lowerLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topLeft;

                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topRight;
                        terrainIndices[counter++] = topLeft;
                    }
                }
            }
            return terrainIndices;
        }
        /// <summary>
        /// Builds entry 2, which steps four cells with borders split into quarters, then builds the
        /// lookup tables and fills the per-LOD counts. DrawIndexedTerrain reads all of these, so
        /// this is the last mesh step.
        /// </summary>
        public void LoadTerrainLOD2()
        {
            sectionLength3 = xLength / subdivisions3;//subdivision of all lods need to match
            // Per-edge-cell and corner terms for four-cell steps: 60 is four edges of 15 indices
            // and 96 is four corners of 24. These replace LOD1's values in the shared fields.
            v1 = 2;
            v2 = 2;
            v3 = 60;
            v4 = 96;
            //load center
            int l = 2;
            slx = (sectionLength3 + 1);
            slz = (sectionLength3 + 1);
            // For slx 49, slx / 4 is 12, so the size is 10 * 10 * 6 + 10 * 60 + 96 = 1296 indices,
            // which is what the builder below writes for that size.
            tiBuffers[l] = new IndexBuffer(Game1.graphics.GraphicsDevice, IndexElementSize.ThirtyTwoBits, ((slx / LOD2) - v1) * ((slz / LOD2) - v1) * 6 + (((slx / LOD2) - v2) * v3 + v4), BufferUsage.None); //the sections are seperate, each shares a buffer                           
            int[] indices = SetUpTerrainIndicesLOD2b(slx, slz);
            tiBuffers[l].SetData<int>(indices);
            indices = null;

            terrainView3 = Matrix.Identity;
            terrainProjection3 = Matrix.Identity;
            terrainWorld3 = Matrix.Identity * Matrix.CreateScale(1f, 1f, 1f);
            // The tables depend on nothing built above, but DrawIndexedTerrain needs both them and
            // the counts set here.
            CreateLookupArrays();

            sectionVCount = new int[3];
            // Every section buffer has the same count, so section (0,0) stands for all of them.
            // The LOD1 and LOD2 indices span the whole section too, so every LOD passes the full
            // count as the vertex range of the draw call.
            sectionVCount[0] = tVertexBuffers[0, 0].VertexCount;
            // As with LOD0, the full section vertex count is passed as the draw range, because
            // every index buffer addresses the whole section.
            sectionVCount[1] = tVertexBuffers[0, 0].VertexCount;
            sectionVCount[2] = tVertexBuffers[0, 0].VertexCount;
            sectionTCount = new int[3];
            // Triangles per draw: for slx 49 these are 13824 / 3 = 4608, 3750 / 3 = 1250 and 1296
            // / 3 = 432.
            sectionTCount[0] = tiBuffers[0].IndexCount / 3;
            sectionTCount[1] = tiBuffers[1].IndexCount / 3;
            sectionTCount[2] = tiBuffers[2].IndexCount / 3;
            isMeshed5 = true;
        }

        /// <summary>
        /// Steps four cells at a time. The outer side of each border cell is split at offsets 1, 2
        /// and 3 and fanned to one corner, so it meets a full-detail neighbour vertex for vertex.
        /// An interior cell writes 6 indices, an edge cell 15 and a corner 24.
        /// </summary>
        private int[] SetUpTerrainIndicesLOD2b(int sectionXLength, int sectionZLength)
        {
            int[] terrainIndices = new int[((sectionXLength / LOD2) - v1) * ((sectionZLength / LOD2) - v1) * 6 + (((sectionXLength / LOD2) - v2) * v3 + v4)];
            int counter = 0;
            //these all need transition indices corners/edges/center
            for (int z = 0; z < sectionZLength - LOD2; z += LOD2)
            {
                for (int x = 0; x < sectionXLength - LOD2; x += LOD2)
                {
                    // The last column starts at sectionXLength - 5, which is reached only when
                    // that value is a multiple of 4, that is when the section spans a multiple of
                    // 4 cells; with 49 it is x = 44.
                    if (x == sectionXLength - LOD2 - 1)//right edge, center/corners
                    {
                        if (z == 0)//bottom corner
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + z * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;
                            // Quarter points along the bottom side at x+1, x+2 and x+3. They are
                            // named from the far side, so BR is the one nearest x.
                            int centerBR = (x + LOD2 / 2 - LOD2 / 4) + z * (sectionXLength);
                            int centerBC = (x + LOD2 / 2) + z * (sectionXLength);
                            int centerBL = (x + LOD2 / 2 + LOD2 / 4) + z * (sectionXLength);
                            
                            int centerRB = (x + LOD2) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);
                            int centerRC = (x + LOD2) + (z + LOD2 / 2) * (sectionXLength);
                            int centerRT = (x + LOD2) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);
                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);

                            // Four triangles fan the split bottom side to topLeft, and four more
                            // fan the split right side to it, eight triangles in all.
                            terrainIndices[counter++] = centerBR;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerBC;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBR;
                            terrainIndices[counter++] = centerBL;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBC;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerBL;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                        }
                        else if (z == sectionZLength - LOD2 - 1)//top corner
                        {
                            // The right side is split at z+1, z+2 and z+3 and the top at x+1, x+2
                            // and x+3. The right side fans to topLeft and the top fans to
                            // centerRT.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + (z) * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;
                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);

                            int centerRT = (x + LOD2) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);
                            int centerRC = (x + LOD2) + (z + LOD2 / 2) * (sectionXLength);
                            int centerRB = (x + LOD2) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);
                            int centerTL = (x + LOD2 / 2 - LOD2 / 4) + (z + LOD2) * (sectionXLength);
                            int centerTC = (x + LOD2 / 2) + (z + LOD2) * (sectionXLength);
                            int centerTR = (x + LOD2 / 2 + LOD2 / 4) + (z + LOD2) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = centerTR;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = centerTR;
                            terrainIndices[counter++] = centerTC;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = centerTC;
                            terrainIndices[counter++] = centerTL;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = centerTL;
                            terrainIndices[counter++] = topLeft;
                        }
                        else//right edge
                        {
                            // A middle cell of the right column: one triangle covers the left
                            // half, and four triangles fan the quartered right side to topLeft.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + z * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;

                            //mid loop
                            int centerRB = (x + LOD2) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);
                            int centerRC = (x + LOD2) + (z + LOD2 / 2) * (sectionXLength);
                            int centerRT = (x + LOD2) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);

                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);

                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;

                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRB;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRC;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerRT;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                        }
                    }
                    else if (x == 0 && z != sectionZLength - LOD1 - 1)//left edge
                    {
                        // The bottom side and the left side are each quartered. The bottom fans to
                        // centerLB and the left fans to lowerRight, plus a final triangle that
                        // closes the top right.
                        if (z == 0)//bottom corner
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + z * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;                            
                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);
                            // Quarter points up the left side at z+1, z+2 and z+3.
                            int centerLT = (x) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);
                            int centerLC = (x) + (z + LOD2 / 2) * (sectionXLength);
                            int centerLB = (x) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);
                            int centerBL = (x + LOD2 / 2 + LOD2 / 4) + z * (sectionXLength);
                            int centerBC = (x + LOD2 / 2) + z * (sectionXLength);
                            int centerBR = (x + LOD2 / 2 - LOD2 / 4) + z * (sectionXLength);

                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = centerBL;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = centerBC;
                            terrainIndices[counter++] = centerBL;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = centerBR;
                            terrainIndices[counter++] = centerBC;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = centerBR;

                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                        }
                        else if (z == sectionZLength - LOD2 - 1)//top corner
                        {
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + z * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;
                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);
                            int centerLT = (x) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);
                            int centerLC = (x) + (z + LOD2 / 2) * (sectionXLength);
                            int centerLB = (x) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);
                            int centerTL = (x + LOD2 / 2 - LOD2 / 4) + (z + LOD2) * (sectionXLength);
                            int centerTC = (x + LOD2 / 2) + (z + LOD2) * (sectionXLength);
                            int centerTR = (x + LOD2 / 2 + LOD2 / 4) + (z + LOD2) * (sectionXLength);

                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = lowerRight;

                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = centerTR;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTR;
                            terrainIndices[counter++] = centerTC;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTC;
                            terrainIndices[counter++] = centerTL;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerTL;
                            terrainIndices[counter++] = topLeft;
                        }
                        else//edges
                        {
                            // A middle cell of the left column: four triangles fan the quartered
                            // left side to lowerRight, and one more closes the cell.
                            int lowerLeft = x + z * (sectionXLength);
                            int lowerRight = (x + LOD2) + z * (sectionXLength);
                            int topLeft = x + (z + LOD2) * sectionXLength;
                            int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);
                            int centerLT = (x) + (z + LOD2 / 2 + LOD2 / 4) * (sectionXLength);
                            int centerLC = (x) + (z + LOD2 / 2) * (sectionXLength);
                            int centerLB = (x) + (z + LOD2 / 2 - LOD2 / 4) * (sectionXLength);

                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerLeft;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = centerLB;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = centerLC;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = centerLT;
                            terrainIndices[counter++] = lowerRight;
                            terrainIndices[counter++] = topRight;
                            terrainIndices[counter++] = topLeft;
                            terrainIndices[counter++] = lowerRight;
                        }
                    }
                    else if (z == sectionZLength - LOD2 - 1)//top edge
                    {
                        // A top-row cell fans its quartered top side and the cell's other corners
                        // to lowerRight, five triangles in all.
                        int lowerLeft = x + z * (sectionXLength);
                        int lowerRight = (x + LOD2) + z * (sectionXLength);
                        int topLeft = x + (z + LOD2) * sectionXLength;
                        int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);
                        int centerTL = (x + LOD2 / 2 - LOD2 / 4) + (z + LOD2) * (sectionXLength);
                        int centerTC = (x + LOD2 / 2) + (z + LOD2) * (sectionXLength);
                        int centerTR = (x + LOD2 / 2 + LOD2 / 4) + (z + LOD2) * (sectionXLength);

                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = lowerLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = centerTL;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = centerTC;
                        terrainIndices[counter++] = centerTL;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = centerTR;
                        terrainIndices[counter++] = centerTC;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topRight;
                        terrainIndices[counter++] = centerTR;
                        terrainIndices[counter++] = lowerRight;
                    }
                    else if (z == 0)//bottom edge
                    {
                        // A bottom-row cell fans its quartered bottom side to topLeft and closes
                        // with one triangle to topRight.
                        int lowerLeft = x + z * (sectionXLength);
                        int lowerRight = (x + LOD2) + z * (sectionXLength);
                        int topLeft = x + (z + LOD2) * sectionXLength;
                        int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);
                        int centerBR = (x + LOD2 / 2 - LOD2 / 4) + z * (sectionXLength);
                        int centerBC = (x + LOD2 / 2) + z * (sectionXLength);
                        int centerBL = (x + LOD2 / 2 + LOD2 / 4) + z * (sectionXLength);

                        terrainIndices[counter++] = lowerLeft;
                        terrainIndices[counter++] = centerBR;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = centerBR;
                        terrainIndices[counter++] = centerBC;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = centerBC;
                        terrainIndices[counter++] = centerBL;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = centerBL;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topRight;
                        terrainIndices[counter++] = topLeft;
                    }
                    else //center
                    {
                        // An interior cell is one quad spanning four by four grid cells.
                        int lowerLeft = x + z * (sectionXLength);
                        int lowerRight = (x + LOD2) + z * (sectionXLength);
                        int topLeft = x + (z + LOD2) * sectionXLength;
                        int topRight = (x + LOD2) + (z + LOD2) * (sectionXLength);

                        terrainIndices[counter++] = lowerLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topLeft;
                        terrainIndices[counter++] = lowerRight;
                        terrainIndices[counter++] = topRight;
                        terrainIndices[counter++] = topLeft;
                    }
                }
            }
            return terrainIndices;
        }
        /// <summary>
        /// Fills the eight yaw sectors of vc and vci. Sectors 2, 1 and 0 are written out; the
        /// others are mirror copies, so each mirror must be built after its source, and sector 7
        /// after sector 3.
        /// </summary>
        private void CreateLookupArrays()
        {
            vc = new int[8, 9, 9];
            vci = new int[8, 2];
            //left facing looking
            int s = 2;
            // In sector 2 the viewer sits in column 4, row 6 of the table, so six rows lie toward
            // lower section Z and only two toward higher Z.
            vci[s, 0] = 4; vci[s, 1] = 6;
            vc[s, 0, 0] = 2; vc[s, 1, 0] = 2; vc[s, 2, 0] = 2; vc[s, 3, 0] = 2; vc[s, 4, 0] = 2; vc[s, 5, 0] = 2; vc[s, 6, 0] = 2; vc[s, 7, 0] = 2; vc[s, 8, 0] = 2;
            vc[s, 0, 1] = 2; vc[s, 1, 1] = 2; vc[s, 2, 1] = 2; vc[s, 3, 1] = 2; vc[s, 4, 1] = 2; vc[s, 5, 1] = 2; vc[s, 6, 1] = 2; vc[s, 7, 1] = 2; vc[s, 8, 1] = 2;
            vc[s, 0, 2] = 2; vc[s, 1, 2] = 2; vc[s, 2, 2] = 2; vc[s, 3, 2] = 1; vc[s, 4, 2] = 1; vc[s, 5, 2] = 1; vc[s, 6, 2] = 2; vc[s, 7, 2] = 2; vc[s, 8, 2] = 2;
            vc[s, 0, 3] = 2; vc[s, 1, 3] = 2; vc[s, 2, 3] = 1; vc[s, 3, 3] = 1; vc[s, 4, 3] = 1; vc[s, 5, 3] = 1; vc[s, 6, 3] = 1; vc[s, 7, 3] = 2; vc[s, 8, 3] = 2;
            // In this sector the cells of value 0 form a small block at and just below row 6;
            // cells of 1 ring them, 2 covers the rest, and -1 cells lie mostly in rows 6 to 8 and
            // are not drawn.
            vc[s, 0, 4] = 2; vc[s, 1, 4] = 2; vc[s, 2, 4] = 1; vc[s, 3, 4] = 1; vc[s, 4, 4] = 0; vc[s, 5, 4] = 1; vc[s, 6, 4] = 1; vc[s, 7, 4] = 2; vc[s, 8, 4] = 2;
            vc[s, 0, 5] = 2; vc[s, 1, 5] = 2; vc[s, 2, 5] = 1; vc[s, 3, 5] = 0; vc[s, 4, 5] = 0; vc[s, 5, 5] = 0; vc[s, 6, 5] = 1; vc[s, 7, 5] = 2; vc[s, 8, 5] = 2;
            vc[s, 0, 6] = -1; vc[s, 1, 6] = 2; vc[s, 2, 6] = 1; vc[s, 3, 6] = 1; vc[s, 4, 6] = 0; vc[s, 5, 6] = 1; vc[s, 6, 6] = 1; vc[s, 7, 6] = 2; vc[s, 8, 6] = -1;
            vc[s, 0, 7] = -1; vc[s, 1, 7] = -1; vc[s, 2, 7] = 2; vc[s, 3, 7] = 2; vc[s, 4, 7] = 1; vc[s, 5, 7] = 2; vc[s, 6, 7] = 2; vc[s, 7, 7] = -1; vc[s, 8, 7] = -1;
            vc[s, 0, 8] = -1; vc[s, 1, 8] = -1; vc[s, 2, 8] = -1; vc[s, 3, 8] = -1; vc[s, 4, 8] = -1; vc[s, 5, 8] = -1; vc[s, 6, 8] = -1; vc[s, 7, 8] = -1; vc[s, 8, 8] = -1;
            //right
            s = 1;
            // In sector 1 the viewer sits at column 2, row 6, so most drawn sections lie toward
            // higher X and lower Z.
            vci[s, 0] = 2; vci[s, 1] = 6;
            vc[s, 0, 0] = 2; vc[s, 1, 0] = 2; vc[s, 2, 0] = 2; vc[s, 3, 0] = 2; vc[s, 4, 0] = 2; vc[s, 5, 0] = 2; vc[s, 6, 0] = 2; vc[s, 7, 0] = -1; vc[s, 8, 0] = -1;
            vc[s, 0, 1] = 2; vc[s, 1, 1] = 2; vc[s, 2, 1] = 2; vc[s, 3, 1] = 2; vc[s, 4, 1] = 2; vc[s, 5, 1] = 2; vc[s, 6, 1] = 2; vc[s, 7, 1] = 2; vc[s, 8, 1] = -1;
            vc[s, 0, 2] = 2; vc[s, 1, 2] = 2; vc[s, 2, 2] = 2; vc[s, 3, 2] = 2; vc[s, 4, 2] = 2; vc[s, 5, 2] = 2; vc[s, 6, 2] = 2; vc[s, 7, 2] = 2; vc[s, 8, 2] = 2;
            vc[s, 0, 3] = 2; vc[s, 1, 3] = 2; vc[s, 2, 3] = 1; vc[s, 3, 3] = 1; vc[s, 4, 3] = 1; vc[s, 5, 3] = 2; vc[s, 6, 3] = 2; vc[s, 7, 3] = 2; vc[s, 8, 3] = 2;
            vc[s, 0, 4] = 2; vc[s, 1, 4] = 1; vc[s, 2, 4] = 1; vc[s, 3, 4] = 1; vc[s, 4, 4] = 1; vc[s, 5, 4] = 1; vc[s, 6, 4] = 2; vc[s, 7, 4] = 2; vc[s, 8, 4] = 2;
            vc[s, 0, 5] = -1; vc[s, 1, 5] = 1; vc[s, 2, 5] = 0; vc[s, 3, 5] = 0; vc[s, 4, 5] = 1; vc[s, 5, 5] = 1; vc[s, 6, 5] = 2; vc[s, 7, 5] = 2; vc[s, 8, 5] = 2;
            vc[s, 0, 6] = -1; vc[s, 1, 6] = 1; vc[s, 2, 6] = 0; vc[s, 3, 6] = 0; vc[s, 4, 6] = 1; vc[s, 5, 6] = 1; vc[s, 6, 6] = 2; vc[s, 7, 6] = 2; vc[s, 8, 6] = 2;
            vc[s, 0, 7] = -1; vc[s, 1, 7] = 1; vc[s, 2, 7] = 1; vc[s, 3, 7] = 1; vc[s, 4, 7] = 1; vc[s, 5, 7] = 2; vc[s, 6, 7] = 2; vc[s, 7, 7] = 2; vc[s, 8, 7] = 2;
            vc[s, 0, 8] = -1; vc[s, 1, 8] = -1; vc[s, 2, 8] = -1; vc[s, 3, 8] = -1; vc[s, 4, 8] = 2; vc[s, 5, 8] = 2; vc[s, 6, 8] = 2; vc[s, 7, 8] = 2; vc[s, 8, 8] = 2;
            //down
            s = 0;
            // In sector 0 the viewer sits at column 1, row 4, so most drawn sections lie toward
            // higher X.
            vci[s, 0] = 1; vci[s, 1] = 4;
            vc[s, 0, 0] = -1; vc[s, 1, 0] = -1; vc[s, 2, 0] = 2; vc[s, 3, 0] = 2; vc[s, 4, 0] = 2; vc[s, 5, 0] = 2; vc[s, 6, 0] = 2; vc[s, 7, 0] = 2; vc[s, 8, 0] = -1;
            vc[s, 0, 1] = -1; vc[s, 1, 1] = 2; vc[s, 2, 1] = 2; vc[s, 3, 1] = 2; vc[s, 4, 1] = 2; vc[s, 5, 1] = 2; vc[s, 6, 1] = 2; vc[s, 7, 1] = 2; vc[s, 8, 1] = -1;
            vc[s, 0, 2] = 2; vc[s, 1, 2] = 1; vc[s, 2, 2] = 1; vc[s, 3, 2] = 1; vc[s, 4, 2] = 1; vc[s, 5, 2] = 2; vc[s, 6, 2] = 2; vc[s, 7, 2] = 2; vc[s, 8, 2] = -1;
            vc[s, 0, 3] = 2; vc[s, 1, 3] = 1; vc[s, 2, 3] = 0; vc[s, 3, 3] = 1; vc[s, 4, 3] = 1; vc[s, 5, 3] = 1; vc[s, 6, 3] = 2; vc[s, 7, 3] = 2; vc[s, 8, 3] = -1;
            vc[s, 0, 4] = 1; vc[s, 1, 4] = 0; vc[s, 2, 4] = 0; vc[s, 3, 4] = 0; vc[s, 4, 4] = 1; vc[s, 5, 4] = 1; vc[s, 6, 4] = 2; vc[s, 7, 4] = 2; vc[s, 8, 4] = -1;
            vc[s, 0, 5] = 2; vc[s, 1, 5] = 1; vc[s, 2, 5] = 0; vc[s, 3, 5] = 1; vc[s, 4, 5] = 1; vc[s, 5, 5] = 1; vc[s, 6, 5] = 2; vc[s, 7, 5] = 2; vc[s, 8, 5] = -1;
            vc[s, 0, 6] = 2; vc[s, 1, 6] = 1; vc[s, 2, 6] = 1; vc[s, 3, 6] = 1; vc[s, 4, 6] = 1; vc[s, 5, 6] = 2; vc[s, 6, 6] = 2; vc[s, 7, 6] = 2; vc[s, 8, 6] = -1;
            vc[s, 0, 7] = -1; vc[s, 1, 7] = 2; vc[s, 2, 7] = 2; vc[s, 3, 7] = 2; vc[s, 4, 7] = 2; vc[s, 5, 7] = 2; vc[s, 6, 7] = 2; vc[s, 7, 7] = 2; vc[s, 8, 7] = -1;
            vc[s, 0, 8] = -1; vc[s, 1, 8] = -1; vc[s, 2, 8] = 2; vc[s, 3, 8] = 2; vc[s, 4, 8] = 2; vc[s, 5, 8] = 2; vc[s, 6, 8] = 2; vc[s, 7, 8] = 2; vc[s, 8, 8] = -1;
            //down-left
            s = 3;
            // Sector 3 is sector 1 mirrored in X: the column is 8 minus the source column, so the
            // viewer moves from column 2 to column 6.
            vci[s, 0] = 8 - vci[1, 0]; vci[s, 1] = vci[1, 1];
            for (int j = 0; j < 9; j++) { for (int i = 0; i < 9; i++) { vc[s, i, j] = vc[1, 8 - i, j]; } }
            //down-right
            s = 4;
            // Sector 4 mirrors sector 0 in X, with the viewer at column 7, row 4.
            vci[s, 0] = 8 - vci[0, 0]; vci[s, 1] = vci[0, 1];
            for (int j = 0; j < 9; j++) { for (int i = 0; i < 9; i++) { vc[s, i, j] = vc[0, 8 - i, j]; } }
            //up-left
            s = 5;
            vci[s, 0] = vci[1, 0]; vci[s, 1] = 8 - vci[1, 1];
            // Sector 5 mirrors sector 1 in Z, with the viewer at column 2, row 2.
            for (int j = 0; j < 9; j++) { for (int i = 0; i < 9; i++) { vc[s, i, j] = vc[1, i, 8 - j]; } }
            //up-right
            s = 6;
            vci[s, 0] = vci[2, 0]; vci[s, 1] = 8 - vci[2, 1];
            // Sector 6 mirrors sector 2 in Z, with the viewer at column 4, row 2. The yaw test
            // selects it for both ends of the range, at about plus and minus 180 degrees.
            for (int j = 0; j < 9; j++) { for (int i = 0; i < 9; i++) { vc[s, i, j] = vc[2, i, 8 - j]; } }
            //up
            s = 7;
            // Sector 7 copies the already mirrored sector 3, so it is mirrored in both X and Z,
            // with the viewer at column 6, row 2.
            vci[s, 0] = vci[3, 0]; vci[s, 1] = 8 - vci[3, 1];
            for (int j = 0; j < 9; j++) { for (int i = 0; i < 9; i++) { vc[s, i, j] = vc[3, i, 8 - j]; } }


        }
        /// <summary>
        /// Picks one of the first ten presets with rt and applies it to the game's sky, bloom and
        /// global lights, the terrain effect, the trail particles and any loaded avatars. It needs
        /// rt from tGenerate1.
        /// </summary>
        public void LoadSky()
        {
            // Next(1, 11) returns 1 to 10. dsky numbers the sky asset, and dsky - 1 indexes the
            // bloom and lighting presets.
            int dsky = rt.Next(1, 11);
            Game1.bloomSettingsIndex = dsky - 1;
            Game1.bloom.Settings = BloomSettings.PresetSettings[Game1.bloomSettingsIndex];
            Game1.dSky = dsky;
            // Loads the sky asset numbered dsky from the skybox folder.
            Game1.sky = Content.Load<Sky>("Textures\\Skybox\\sky" + dsky.ToString());
            // Copies the preset to the game globals, which the tree shader and the avatar lighting
            // below read.
            Game1.lAmbientColor = lAmbient[dsky - 1];
            Game1.lDiffuseColor = lDiffuse[dsky - 1];
            Game1.lEmissiveColor = lEmissive[dsky - 1];
            Game1.lSpecularColor = lSpecular[dsky - 1];
            Game1.l0Enabled = l0Enabled[dsky - 1];
            Game1.l0Direction = l0Direction[dsky - 1];
            Game1.l0DiffuseColor = l0Diffuse[dsky - 1];
            Game1.l0SpecularColor = l0Specular[dsky - 1];
            Game1.l1Enabled = l1Enabled[dsky - 1];
            Game1.l1Direction = l1Direction[dsky - 1];
            Game1.l1DiffuseColor = l1Diffuse[dsky - 1];
            Game1.l1SpecularColor = l1Specular[dsky - 1];
            be.AmbientLightColor = lAmbient[dsky - 1];
            be.DiffuseColor = lDiffuse[dsky - 1];
            be.EmissiveColor = lEmissive[dsky - 1];
            be.SpecularColor = lSpecular[dsky - 1];
            be.DirectionalLight0.Enabled = l0Enabled[dsky - 1];
            be.DirectionalLight0.Direction = l0Direction[dsky - 1];
            be.DirectionalLight0.DiffuseColor = l0Diffuse[dsky - 1];
            be.DirectionalLight0.SpecularColor = l0Specular[dsky - 1];
            be.DirectionalLight1.Enabled = l1Enabled[dsky - 1];
            be.DirectionalLight1.Direction = l1Direction[dsky - 1];
            be.DirectionalLight1.DiffuseColor = l1Diffuse[dsky - 1];
            be.DirectionalLight1.SpecularColor = l1Specular[dsky - 1];
            // The trail particles take the first light's diffuse colour at half alpha for both
            // their minimum and maximum colour.
            Game1.TrailParticles[0].particleEffect.Parameters["MinColor"].SetValue(new Vector4(l0Diffuse[dsky - 1].X, l0Diffuse[dsky - 1].Y, l0Diffuse[dsky - 1].Z, .5f));
            Game1.TrailParticles[0].particleEffect.Parameters["MaxColor"].SetValue(new Vector4(l0Diffuse[dsky - 1].X, l0Diffuse[dsky - 1].Y, l0Diffuse[dsky - 1].Z, .5f));

            // Player one's avatar is relit only if it exists and has finished loading, using the
            // first light and a fixed ambient of 0.6.
            if (Game1.avatars[(int)Game1.playerIndex[0]] != null)
            {
                if (Game1.avatars[(int)Game1.playerIndex[0]].isAvatarLoaded)
                {
                    Game1.avatars[(int)Game1.playerIndex[0]].avatarRenderer.LightDirection = Game1.l0Direction;
                    Game1.avatars[(int)Game1.playerIndex[0]].avatarRenderer.LightColor = Game1.l0DiffuseColor;
                    Game1.avatars[(int)Game1.playerIndex[0]].avatarRenderer.AmbientLightColor = new Vector3(.6f, .6f, .6f);
                }
            }
            // The second avatar is updated only in a two-player game.
            if (Game1.numPlayers == 2 && Game1.avatars[(int)Game1.playerIndex[1]] != null)
            {
                if (Game1.avatars[(int)Game1.playerIndex[1]].isAvatarLoaded)
                {
                    Game1.avatars[(int)Game1.playerIndex[1]].avatarRenderer.LightDirection = Game1.l0Direction;
                    Game1.avatars[(int)Game1.playerIndex[1]].avatarRenderer.LightColor = Game1.l0DiffuseColor;
                    Game1.avatars[(int)Game1.playerIndex[1]].avatarRenderer.AmbientLightColor = new Vector3(.6f, .6f, .6f);
                }
            }
        }
        /// <summary>
        /// Draws the terrain for one viewer. Player 0 or 1 uses that player's body and camera, and
        /// -1 uses the intro camera.
        /// </summary>
        public void Draw(GraphicsDevice graphics, Matrix view, Matrix world, Matrix projection, int playerNumber)
        {
            DrawIndexedTerrain(graphics, view, world, projection, playerNumber);
        }
       
        /// <summary>
        /// Finds the viewer's section and yaw sector, then makes three passes over the 9x9 table,
        /// drawing the LOD2 cells, then the LOD1 cells, then the LOD0 cells, each group with its
        /// own texture. Cells that map outside the grid are skipped.
        /// </summary>
        private void DrawIndexedTerrain(GraphicsDevice graphics, Matrix view, Matrix world, Matrix projection, int playerNumber)
        {
            // Alpha blending is on for the terrain draws and set back to opaque at the end.
            be.GraphicsDevice.BlendState = BlendState.AlphaBlend;
        
            be.View = view;
            be.Projection = projection;
            // The vertices are already in world space, so World is the identity terrainWorld.
            be.World = terrainWorld;

            totalTriangles = 0;
            totalVerts = 0;
            // Any other player number leaves xv, zv and yaw from the previous call.
            if (playerNumber == 0 || playerNumber == 1)
            {
                //get on terrain: player * #subdivisions of terrain - make sure its in -x,x like terrain
                xv = (int)((Game1.player[playerNumber].Bones[0].bEntity.Position.X + ((xLength * xSpacing) / 2)) / (xSpacing)) / (xLength / subdivisions1);
                // World position to grid cell to section: with 480 cells, spacing 20 and 10
                // subdivisions, Z = 0 gives (0 + 4800) / 20 = 240, and 240 / 48 is section 5.
                zv = (int)((Game1.player[playerNumber].Bones[0].bEntity.Position.Z + ((zLength * zSpacing) / 2)) / (zSpacing)) / (zLength / subdivisions1);

                yaw = MathHelper.ToDegrees(Game1.bepu.Camera[playerNumber].YawAngle);
            }
            else if (playerNumber == -1)
            {
                // The same mapping from the intro camera's position.
                xv = (int)((Game1.introCamera.Position.X + ((xLength * xSpacing) / 2)) / (xSpacing)) / (xLength / subdivisions1);
                zv = (int)((Game1.introCamera.Position.Z + ((zLength * zSpacing) / 2)) / (zSpacing)) / (zLength / subdivisions1);

                yaw = MathHelper.ToDegrees(Game1.introCamera.YawAngle);
            }

            // Clamping keeps a viewer beyond the grid edge on the border section, so the table is
            // still centred somewhere on the grid.
            if (xv < 0) { xv = 0; }
            if (xv > subdivisions1 - 1) { xv = subdivisions1 - 1; }
            if (zv < 0) { zv = 0; }
            if (zv > subdivisions1 - 1) { zv = subdivisions1 - 1; }

            // Eight 45-degree sectors centred on 0, 45, 90 and so on. Yaw near 0 uses sector 2,
            // near 90 sector 4 and near -90 sector 0. Beyond 157.5 in either direction uses sector
            // 6; yaw of exactly -157.5 matches no branch and keeps vLookup.
            if (yaw <= 22.5f && yaw > -22.5f) { vLookup = 2; }
            else if (yaw <= 67.5f && yaw > 22.5f) { vLookup = 3; }
            else if (yaw <= 112.5f && yaw > 67.5f) { vLookup = 4; }
            else if (yaw <= 157.5f && yaw > 112.5f) { vLookup = 7; }
            else if (yaw > 157.5f) { vLookup = 6; }
            else if (yaw <= -22.5f && yaw > -67.5f) { vLookup = 1; }
            else if (yaw <= -67.5f && yaw > -112.5f) { vLookup = 0; }
            else if (yaw <= -112.5f && yaw > -157.5f) { vLookup = 5; }
            else if (yaw < -157.5f) { vLookup = 6; }

            // Split screen uses the low-resolution texture of each level.
            if (Game1.numPlayers == 1) { be.Texture = Game1.texTerrainLOD2; } else { be.Texture = Game1.texTerrainLOD2Low; }
            foreach (EffectPass pass in be.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Row i and column j of the sector table. A cell is drawn only if its value
                // matches this pass and its mapped section index is inside the grid on both axes.
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (vc[vLookup, j, i] == 2 && xv + j - vci[vLookup, 0] >= 0 && xv + j - vci[vLookup, 0] < subdivisions1 && zv + i - vci[vLookup, 1] >= 0 && zv + i - vci[vLookup, 1] < subdivisions1)
                        {
                            // The mapped section is xv + j - vci[sector, 0] by zv + i -
                            // vci[sector, 1]; with the viewer at column 4, cell j = 5 is the
                            // section one to the right.
                            graphics.SetVertexBuffer(tVertexBuffers[xv + j - vci[vLookup, 0], zv + i - vci[vLookup, 1]]);
                            graphics.Indices = tiBuffers[vc[vLookup, j, i]];
                            // The table value indexes the index buffer and both counts, so a value
                            // of 2 draws this section with the four-cell index buffer.
                            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, sectionVCount[vc[vLookup, j, i]], 0, sectionTCount[vc[vLookup, j, i]]);
                            totalVerts += sectionVCount[vc[vLookup, j, i]];
                            totalTriangles += sectionTCount[vc[vLookup, j, i]];
                        }
                    }
                }
            }
            // Second pass, for the cells marked 1, with the LOD1 texture.
            if (Game1.numPlayers == 1) { be.Texture = Game1.texTerrainLOD1; } else { be.Texture = Game1.texTerrainLOD1Low; }
            foreach (EffectPass pass in be.CurrentTechnique.Passes)
            {
                pass.Apply();
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (vc[vLookup, j, i] == 1 && xv + j - vci[vLookup, 0] >= 0 && xv + j - vci[vLookup, 0] < subdivisions1 && zv + i - vci[vLookup, 1] >= 0 && zv + i - vci[vLookup, 1] < subdivisions1)
                        {
                            graphics.SetVertexBuffer(tVertexBuffers[xv + j - vci[vLookup, 0], zv + i - vci[vLookup, 1]]);
                            graphics.Indices = tiBuffers[vc[vLookup, j, i]];
                            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, sectionVCount[vc[vLookup, j, i]], 0, sectionTCount[vc[vLookup, j, i]]);
                            totalVerts += sectionVCount[vc[vLookup, j, i]];
                            totalTriangles += sectionTCount[vc[vLookup, j, i]];
                        }
                    }
                }
            }
            // Last pass, for the cells marked 0, with the full-detail texture.
            if (Game1.numPlayers == 1) { be.Texture = Game1.texTerrainLOD0; } else { be.Texture = Game1.texTerrainLOD0Low; }
            foreach (EffectPass pass in be.CurrentTechnique.Passes)
            {
                pass.Apply();
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (vc[vLookup, j, i] == 0 && xv + j - vci[vLookup, 0] >= 0 && xv + j - vci[vLookup, 0] < subdivisions1 && zv + i - vci[vLookup, 1] >= 0 && zv + i - vci[vLookup, 1] < subdivisions1)
                        {
                            graphics.SetVertexBuffer(tVertexBuffers[xv + j - vci[vLookup, 0], zv + i - vci[vLookup, 1]]);
                            graphics.Indices = tiBuffers[vc[vLookup, j, i]];
                            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, sectionVCount[vc[vLookup, j, i]], 0, sectionTCount[vc[vLookup, j, i]]);
                            totalVerts += sectionVCount[vc[vLookup, j, i]];
                            totalTriangles += sectionTCount[vc[vLookup, j, i]];
                        }
                    }
                }
            }
            // Restores opaque blending for whatever is drawn next.
            be.GraphicsDevice.BlendState = BlendState.Opaque;
        }
        private void DrawInstancedTerrain(GraphicsDevice graphics, Matrix view, Matrix world, Matrix projection, Vector3 cameraPosition)
        {
        }      
        /// <summary>
        /// Scatters up to 100 trees in random clusters by casting rays down onto the Terrain, and
        /// adds a box body for each. It needs the Terrain in the space and rt seeded, and it resets
        /// the three tree lists.
        /// </summary>
        public void AddTrees() //for forest shader
        {
            float m90 = MathHelper.ToRadians(90); //model loaded facing top down instead of towards z or up, hence the rotation shift on load.
            Game1.mPine = Content.Load<Model>("Models\\singlepine5");
            Game1.eTrees = new List<Box>();
            int maxt = 100;
            // Between 5 and 49 clusters.
            numClusters = rt.Next(5, 50);
            // The cluster radius scale: a random share of a fifth of the terrain width, plus 2000.
            // A width of 9600 gives a value in [2000, 3920).
            float clusterScale = ((float)rt.NextDouble() * (xLength * xSpacing)) / 5f + 2000;
            int numTreeClusterMin = 5;
            // The upper bound is 5 to 54. When it is 5, Next(5, 5) returns 5.
            int numTreeClusterMax = numTreeClusterMin + rt.Next(0, 50);
            float minScale = 20; //by model/terrain scaling if changed
            // maxScale lies in [40, 85), so a tree's scale, drawn below as a random share of
            // maxScale plus 20, lies in [20, 105).
            float maxScale = minScale + ((float)rt.NextDouble() * 45) + 20;
            // Raycasts through this delegate only see the terrain group.
            rayCastFilter = RayCastFilter;
            vTrees = new List<Vector3>();
            sTrees = new List<float>();
            rTrees = new List<float>();
            RayCastResult hit;
            Vector3 pos;
            Matrix m = Matrix.Identity;
            // Draws from rt continue after the cap of 100 is reached, so the cluster count still
            // changes later random values.
            for (int k = 0; k < numClusters; k++)
            {
                int numThisCluster = rt.Next(numTreeClusterMin, numTreeClusterMax);                
                // Each cluster anchor's X is a random share of the width minus a random share of
                // width / 2.2; with a width of 9600 that is in (-4364, 9600). Anchors off the
                // terrain simply miss the raycast.
                Vector3 vAnchor = new Vector3((float)rt.NextDouble() * (xLength * xSpacing) - (float)rt.NextDouble() * ((xLength * xSpacing) / 2.2f), 10000, (float)rt.NextDouble() * (zLength * zSpacing) - (float)rt.NextDouble() * ((zLength * zSpacing) / 2.2f));
                for (int i = 0; i < numThisCluster; i++)
                {
                    // The scaled and rotated X axis: its Right vector has a length in [20,
                    // clusterScale + 20) at a random angle in the XZ plane, giving the tree's
                    // offset from the anchor.
                    m = Matrix.CreateScale((float)rt.NextDouble() * clusterScale + 20, 1, 1) * Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians((float)rt.NextDouble() * 360f));
                    pos = vAnchor + m.Right;
                    // The ray starts 1000 above the offset point, which itself sits at height
                    // 10000, and points straight down, so the first terrain hit is the ground
                    // below.
                    if (Game1.bepu.Space.RayCast(new Ray(pos + (Vector3.Up * 1000), Vector3.Down), 1000000f, rayCastFilter, out hit))
                    {                        
                        // Only the first 100 hits become trees.
                        if (vTrees.Count < maxt)
                        {
                            // Clamps the hit to the terrain's X and Z extent, half the width on
                            // each side of the origin.
                            if (hit.HitData.Location.X < -(xLength * xSpacing) / 2) { hit.HitData.Location.X = -(xLength * xSpacing) / 2; }
                            if (hit.HitData.Location.X > (xLength * xSpacing) / 2) { hit.HitData.Location.X = (xLength * xSpacing) / 2; }
                            if (hit.HitData.Location.Z < -(zLength * zSpacing) / 2) { hit.HitData.Location.Z = -(zLength * zSpacing) / 2; }
                            if (hit.HitData.Location.Z > (zLength * zSpacing) / 2) { hit.HitData.Location.Z = (zLength * zSpacing) / 2; }
                            // Keeps the tree from going below terrainMinY.
                            if (hit.HitData.Location.Y < terrainMinY) { hit.HitData.Location.Y = terrainMinY; }

                            // Sinks the base 10 units into the ground.
                            hit.HitData.Location.Y -= 10;
                            vTrees.Add(hit.HitData.Location);                            
                            // The tree's scale lies in [20, minScale + maxScale).
                            float s = ((float)rt.NextDouble() * maxScale) + minScale;
                            sTrees.Add(s);
                            float r = m90;
                            rTrees.Add(r);
                            // The box is centred R * s above the ground, with R the trunk mesh's
                            // bounding radius, and is 2 * R * s tall, so its bottom rests on the
                            // hit point. Its width and depth are s / 3.
                            Box tree = new Box(hit.HitData.Location + (Vector3.Up * Game1.mPine.Meshes[1].BoundingSphere.Radius * s), s / 3, Game1.mPine.Meshes[1].BoundingSphere.Radius * s * 2, s / 3);                            
                            tree.CollisionInformation.CollisionRules.Group = Game1.gTrees;
                            Game1.bepu.Space.Add(tree);
                            Game1.eTrees.Add(tree);
                            // Matches the box to the same yaw r stored in rTrees.
                            tree.Orientation = Quaternion.CreateFromAxisAngle(Vector3.Up, r);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Accepts only entries in the current game terrain's group, so other bodies in the space
        /// do not stop the tree rays.
        /// </summary>
        private bool RayCastFilter(BroadPhaseEntry entry)
        {
            return entry.CollisionRules.Group == Game1.gameTerrain.gTerrain;
        }
        /// <summary>
        /// Builds the instance matrices, sorts them by descending Z measured after a -45 degree
        /// turn about Y, then undoes the turn and uploads the result. The order in the buffer is
        /// the order the instanced draws process the trees.
        /// </summary>
        public void TreesBackward()
        {
            //generate tree transforms
            treeTransforms = new Matrix[vTrees.Count];
            //write instance transform table
            for (int i = 0; i < vTrees.Count; i++)
            {
                // Applied left to right: scale, yaw, move to the ground point, then turn the whole
                // placement by -45 degrees about the world origin, which changes the Z used for
                // sorting.
                treeTransforms[i] = Matrix.CreateScale(sTrees[i]) * Matrix.CreateRotationY(rTrees[i]) * Matrix.CreateTranslation(vTrees[i]) * Matrix.CreateRotationY(MathHelper.ToRadians(-45));//spin the terrain after
            }
            //sort instance transform table
            for (int i = 0; i < vTrees.Count; i++)
            {
                // Compares every pair and swaps whenever j's Z is smaller than i's. Over all i
                // this leaves the array in descending Z; 100 trees take 10000 comparisons.
                for (int j = 0; j < vTrees.Count; j++)
                {
                    if (treeTransforms[j].Translation.Z < treeTransforms[i].Translation.Z)
                    {
                        Matrix m = treeTransforms[i];
                        treeTransforms[i] = treeTransforms[j];
                        treeTransforms[j] = m;
                    }
                }
            }
            // Multiplying by +45 degrees cancels the earlier -45 degree turn, so each matrix again
            // places its tree exactly as stored, now in sorted order.
            for (int i = 0; i < vTrees.Count; i++)
            {
                treeTransforms[i] *= Matrix.CreateRotationY(MathHelper.ToRadians(45));//spin model in the draw call
            }
            //pass instance transform data, the same data is used for branches and trunks
            if (instanceVertexBuffer != null) instanceVertexBuffer.Dispose();
            // One Matrix per tree, written with Discard so the whole buffer is replaced.
            instanceVertexBuffer = new DynamicVertexBuffer(Game1.graphics.GraphicsDevice, instanceVertexDeclaration, treeTransforms.Length, BufferUsage.WriteOnly);
            instanceVertexBuffer.SetData(treeTransforms, 0, treeTransforms.Length, SetDataOptions.Discard);
            // Both meshes share the one instance stream. Stream 0 uses only the first mesh part's
            // vertex buffer and offset for each mesh.
            vbTreeBranch = new VertexBufferBinding[] { new VertexBufferBinding(Game1.mPine.Meshes[0].MeshParts[0].VertexBuffer, Game1.mPine.Meshes[0].MeshParts[0].VertexOffset, 0), new VertexBufferBinding(instanceVertexBuffer, 0, 1) };
            vbTreeTrunk = new VertexBufferBinding[] { new VertexBufferBinding(Game1.mPine.Meshes[1].MeshParts[0].VertexBuffer, Game1.mPine.Meshes[1].MeshParts[0].VertexOffset, 0), new VertexBufferBinding(instanceVertexBuffer, 0, 1) };
        }
        /// <summary>
        /// Same as TreesBackward, but the sort leaves the matrices in ascending Z, so the instances
        /// come out in the reverse order.
        /// </summary>
        public void TreesForward()
        {
            //generate tree transforms
            treeTransforms = new Matrix[vTrees.Count];
            //write instance transform table
            for (int i = 0; i < vTrees.Count; i++)
            {
                treeTransforms[i] = Matrix.CreateScale(sTrees[i]) * Matrix.CreateRotationY(rTrees[i]) * Matrix.CreateTranslation(vTrees[i]) * Matrix.CreateRotationY(MathHelper.ToRadians(-45));//spin the terrain after
            }
            //sort instance transform table
            for (int i = 0; i < vTrees.Count; i++)
            {
                for (int j = 0; j < vTrees.Count; j++)
                {
                    // Swapping when j's Z exceeds i's leaves the array sorted from smallest to
                    // largest Z.
                    if (treeTransforms[j].Translation.Z > treeTransforms[i].Translation.Z)
                    {
                        Matrix m = treeTransforms[i];
                        treeTransforms[i] = treeTransforms[j];
                        treeTransforms[j] = m;
                    }
                }
            }
            for (int i = 0; i < vTrees.Count; i++)
            {
                treeTransforms[i] *= Matrix.CreateRotationY(MathHelper.ToRadians(45));//spin model in the draw call
            }
            //pass instance transform data, the same data is used for branches and trunks
            if (instanceVertexBuffer != null) instanceVertexBuffer.Dispose();
            instanceVertexBuffer = new DynamicVertexBuffer(Game1.graphics.GraphicsDevice, instanceVertexDeclaration, treeTransforms.Length, BufferUsage.WriteOnly);
            instanceVertexBuffer.SetData(treeTransforms, 0, treeTransforms.Length, SetDataOptions.Discard);
            vbTreeBranch = new VertexBufferBinding[] { new VertexBufferBinding(Game1.mPine.Meshes[0].MeshParts[0].VertexBuffer, Game1.mPine.Meshes[0].MeshParts[0].VertexOffset, 0), new VertexBufferBinding(instanceVertexBuffer, 0, 1) };
            vbTreeTrunk = new VertexBufferBinding[] { new VertexBufferBinding(Game1.mPine.Meshes[1].MeshParts[0].VertexBuffer, Game1.mPine.Meshes[1].MeshParts[0].VertexOffset, 0), new VertexBufferBinding(instanceVertexBuffer, 0, 1) };
        }
        /// <summary>
        /// Draws every tree twice with instancing: first Meshes[1] with normal depth writes, then
        /// Meshes[0] with depth read only, no culling and non-premultiplied blending. Render states
        /// are restored afterwards. It needs one of the sort methods to have run first.
        /// </summary>
        public void DrawModelHardwareInstancing(GraphicsDevice graphics, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
            graphics.BlendState = BlendState.NonPremultiplied;
            graphics.DepthStencilState = DepthStencilState.Default;
            //trunks
            ModelMesh mesh = Game1.mPine.Meshes[1];
            // Each mesh part sets its vertex streams, indices and effect parameters, then draws
            // treeTransforms.Length instances.
            foreach (ModelMeshPart meshPart in mesh.MeshParts)
            {
                // Tell the GPU to read from both the model vertex buffer plus our instanceVertexBuffer.
                graphics.SetVertexBuffers(null);//reset
                // Binds the model stream and the instance matrix stream together.
                graphics.SetVertexBuffers(vbTreeTrunk);
                graphics.Indices = meshPart.IndexBuffer;
                Effect effect = meshPart.Effect;
                effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                effect.Parameters["CameraPosition"].SetValue(cameraPosition);
                // Fog is enabled with a zero colour. Split screen uses 6000 to 6950, and one
                // player uses the game's fog range.
                effect.Parameters["FogEnabled"].SetValue(1f);
                effect.Parameters["FogColor"].SetValue(Vector4.Zero);                
                if (Game1.numPlayers == 1) { effect.Parameters["FogStart"].SetValue(Game1.fogStart); effect.Parameters["FogEnd"].SetValue(Game1.fogEnd); }
                else { effect.Parameters["FogStart"].SetValue(6000); effect.Parameters["FogEnd"].SetValue(6950); }
                // Lighting comes from the globals that LoadSky set, so LoadSky must run before the
                // first tree draw.
                effect.Parameters["LightDirection"].SetValue(Vector3.Normalize(Game1.l0Direction));
                effect.Parameters["AmbientLight"].SetValue(Game1.lAmbientColor);
                effect.Parameters["DiffuseLight"].SetValue(Game1.l0DiffuseColor);
                // World is the identity, because each instance matrix already places its tree.
                effect.Parameters["World"].SetValue(Matrix.Identity);
                effect.Parameters["View"].SetValue(view);
                effect.Parameters["Projection"].SetValue(projection);
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // This does an Instanced draw.  
                    graphics.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount, treeTransforms.Length);
                }
            }
            // For the second mesh, depth is tested but not written and both faces are drawn, so
            // overlapping pieces blend in the order the instances were sorted.
            graphics.BlendState = BlendState.NonPremultiplied;
            graphics.DepthStencilState = DepthStencilState.DepthRead;
            graphics.RasterizerState = RasterizerState.CullNone;
            //branches
            mesh = Game1.mPine.Meshes[0];

            foreach (ModelMeshPart meshPart in mesh.MeshParts)
            {
                graphics.SetVertexBuffers(null);//reset
                graphics.SetVertexBuffers(vbTreeBranch);
                graphics.Indices = meshPart.IndexBuffer;
                Effect effect = meshPart.Effect;
                effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                effect.Parameters["CameraPosition"].SetValue(cameraPosition);
                effect.Parameters["FogEnabled"].SetValue(1f);
                effect.Parameters["FogColor"].SetValue(Vector4.Zero);
                if (Game1.numPlayers == 1) { effect.Parameters["FogStart"].SetValue(Game1.fogStart); effect.Parameters["FogEnd"].SetValue(Game1.fogEnd); }
                else { effect.Parameters["FogStart"].SetValue(6000); effect.Parameters["FogEnd"].SetValue(6950); }
                effect.Parameters["LightDirection"].SetValue(Vector3.Normalize(Game1.l0Direction));
                effect.Parameters["AmbientLight"].SetValue(Game1.lAmbientColor);
                effect.Parameters["DiffuseLight"].SetValue(Game1.l0DiffuseColor);
                effect.Parameters["World"].SetValue(Matrix.Identity);
                effect.Parameters["View"].SetValue(view);
                effect.Parameters["Projection"].SetValue(projection);
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // This does an Instanced draw.  
                    graphics.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount, treeTransforms.Length);
                }
            }
            // Restores the states the rest of the frame expects: opaque, depth writes and
            // counter-clockwise culling.
            graphics.BlendState = BlendState.Opaque;
            graphics.DepthStencilState = DepthStencilState.Default;
            graphics.RasterizerState = RasterizerState.CullCounterClockwise;
        }
        /// <summary>
        /// Removes the tree boxes and the Terrain from the physics space, releases every section,
        /// index and instance buffer and the vertex declaration, and clears Game1.gameTerrain. It
        /// expects the full mesh, the trees and mTerrain to exist, because it reads them without
        /// null checks.
        /// </summary>
        public void Dispose()
        {
            //remove terrain
            foreach (Box tree in Game1.eTrees) { try { Game1.bepu.Space.Remove(tree); } catch { } }
            // Any exception while removing a tree box is swallowed, so one failure does not stop
            // the rest.
            Game1.eTrees = null;
            vTrees = null;
            rTrees = null;
            sTrees = null;
            // The Terrain must leave the space before the reference is cleared, or the physics
            // would keep colliding with it.
            Game1.bepu.Space.Remove(terrain);
            mTerrain.Clear();
            mTerrain = null;
            isTerrainLoaded = false;
            terrainFile = null;
            terrain = null;
            heightData = new float[0, 0];
            heightData = null;

            // Walks all subdivisions1 by subdivisions1 section buffers, the size allocated by
            // LoadTerrainMeshP1.
            for (int j = 0; j < subdivisions1; j++) { for (int i = 0; i < subdivisions1; i++) { tVertexBuffers[i, j].Dispose(); } }
            tiBuffers[0].Dispose(); tiBuffers[1].Dispose(); tiBuffers[2].Dispose();
            if (instanceVertexBuffer != null) instanceVertexBuffer.Dispose();
            terrainVertexDeclaration.Dispose(); terrainVertexDeclaration = null;
            gTerrain = null;
            gFinish = null;

            cgTerrain.Clear();
            cgFinish.Clear();
            cgTerrain = null;
            cgFinish = null;
            vPoints = null;
            // Clears the global reference last, after the instance's buffers and bodies are
            // released.
            Game1.gameTerrain = null;            
        }
        /// <summary>
        /// Evaluates a cubic segment: tmpVec = Geometry * MatCubic gives the cubic, square, linear
        /// and constant terms, Height = (IP^3, IP^2, IP, 1) · tmpVec, and Slope uses the derivative
        /// weights (3*IP^2, 2*IP, 1, 0). With MatCatmullRom, Geometry (0, 0, 10, 10) and IP 0.5,
        /// Height is 5 and Slope is 12.5.
        /// </summary>
        public void CubicInterpolation(ref Matrix MatCubic, ref Vector4 Geometry, float IP, out float Height, out float Slope)
        {
            Vector4 intVec = Vector4.Zero;
            Vector4 tmpVec = Vector4.Zero;
            // Row-vector product: each result component mixes all four control values by one
            // column of MatCubic.
            Vector4.Transform(ref Geometry, ref MatCubic, out tmpVec);
            intVec.W = 1.0f;
            intVec.Z = IP;
            intVec.Y = intVec.Z * intVec.Z;
            intVec.X = intVec.Y * intVec.Z;
            // Height is the polynomial value at IP; IP 0 leaves only the constant term, tmpVec.W.
            Vector4.Dot(ref intVec, ref tmpVec, out Height);
            intVec.W = 0.0f;
            intVec.Z = 1.0f;
            intVec.Y = 2.0f * IP;
            intVec.X = 3.0f * IP * IP;
            // Slope is the derivative with respect to IP, not to world distance.
            Vector4.Dot(ref intVec, ref tmpVec, out Slope);
        }
        /// <summary>
        /// Fills heightData from a texture's blue channel instead of noise. It sets terrainWidth
        /// and terrainHeight but not xLength and zLength, which tAdd and the mesh steps iterate
        /// over, so those must already match the image size.
        /// </summary>
        public void LoadHeightData(Texture2D heightMap)
        {
            terrainWidth = heightMap.Width;
            terrainHeight = heightMap.Height;
            Color[] heightMapColors = new Color[terrainWidth * terrainHeight];
            heightMap.GetData(heightMapColors);
            heightData = new float[terrainWidth, terrainHeight];
            for (int x = 0; x < terrainWidth; x++)
            {
                for (int y = 0; y < terrainHeight; y++)
                {
                    // Colors are stored row by row, so pixel (x, y) sits at x + y * width. A blue
                    // value of 128 with terrainScaleY 10 gives 5.02.
                    heightData[x, y] = (heightMapColors[x + y * terrainWidth].B / 255.0f) * terrainScaleY;
                }
            }
            heightMapColors = null;
        }
        /// <summary>
        /// Builds a 10000 by 3 heightData from a Catmull-Rom profile through eleven control
        /// heights. All three rows are the same, so the Terrain is a narrow strip with this profile
        /// along X.
        /// </summary>
        public void LoadTrack()
        {
            List<Vector2> vControlPoints = new List<Vector2>();
            List<Vector2> controlPoints = new List<Vector2>();
            int numPoints = 500;
            int y = 0;
            float x = 0f;
            float h = 1000;
            vControlPoints.Add(new Vector2(x, h));
            // Starting from 1000 and alternating -60 and +20, the control heights are 1000, 940,
            // 960, 900, 920, 860, 880, 820, 840, 780 and 800, each xSpacing further along.
            float s = h;
            int b = -1;
            for (int i = 0; i < 10; i++)
            {
                if (b == 1) { s += 20;//up
                    x += 1 * xSpacing;
                } else { s -= 60;//down 
                    x += 1 * xSpacing;
                }
                h = s;
                vControlPoints.Add(new Vector2(x, h));
                b *= -1;
            }

            // The first segment, from point 0 to point 1, repeats point 0 as its outer tangent
            // point; 500 samples at t = i / 500, with t = 1 never reached.
            for (int i = 0; i < numPoints; i++) { controlPoints.Add(Vector2.CatmullRom(vControlPoints[0], vControlPoints[0], vControlPoints[1], vControlPoints[2], i / (float)numPoints)); } //first

            //middle
            b = 1;
            // Points 2 to 9 each produce the segment from point i-1 to point i, with the outer
            // points as tangents.
            for (int i = 2; i < vControlPoints.Count - 1; i++)
            {
                // The sample counts alternate between two growing series: 500, 900, 700, 1100,
                // 900, 1300, 1100 and 1500, 8000 in all. Only the Y of each sample is kept, so
                // more samples stretch that segment over more grid cells.
                if (b == 1) { numPoints = 500 + ((i - 2) * 100); } else { numPoints = 800 + ((i - 2) * 100); }
                for (int j = 0; j < numPoints; j++)
                {
                    controlPoints.Add(Vector2.CatmullRom(vControlPoints[i - 2], vControlPoints[i - 1], vControlPoints[i], vControlPoints[i + 1], j / (float)numPoints));
                }
                b *= -1;
            }
           
            // The last segment, from point 9 to point 10, reuses the 1500 left from the final
            // middle segment, bringing the total to 500 + 8000 + 1500 = 10000 samples.
            for (int i = 0; i < numPoints; i++) { controlPoints.Add(Vector2.CatmullRom(vControlPoints[vControlPoints.Count - 3], vControlPoints[vControlPoints.Count - 2], vControlPoints[vControlPoints.Count - 1], vControlPoints[vControlPoints.Count - 1], i / (float)numPoints)); } //last
            // The grid is one cell per sample along X and three cells deep.
            xLength = controlPoints.Count;
            zLength = 3;
            terrainWidth = xLength;
            terrainHeight = zLength;
            heightData = new float[terrainWidth, terrainHeight];           

            for (y = 0; y < terrainHeight; y++)
            {
                for (int i = 0; i < terrainWidth; i++)
                {
                    // Column i takes sample 9999 - i, so column 0 holds the end of the profile,
                    // near 800, and the last column holds the start, 1000.
                    heightData[i, y] = controlPoints[terrainWidth - i - 1].Y;
                }
            }
        }        
        public void Update(float dt)
        {
        }
    }
}
