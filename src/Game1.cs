/*
 * Sets up the game's shared state and its graphics before any content loads. Most fields are
 * public statics, with each menu texture paired with a Vector2 of the same name plus O, so screen
 * classes and other code can reach them through the Game1 type rather than an instance. The
 * constructor creates the graphics device manager, two fill-mode rasterizer states, three sets of
 * trail, fire and cloud particle components, gamer services and bloom, and it requests a 1280x720
 * multisampled back buffer. Initialize runs after the device exists: it reads the real viewport to
 * build screen-size vectors, half-screen rectangles and three half-width player viewports, and
 * only then calls base.Initialize.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using AvatarPoser.BEPUSystems;
using AvatarPoser.TerrainBuilder;
using AvatarPoser.Menu_Classes;

using TexturedQuad;

using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.CollisionRuleManagement;

#endregion

namespace AvatarPoser
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        public static bool isTrialMode;
        public static bool lastIsTrialMode;

        public static Texture2D texSplitScreen;
        public static Vector2 texSplitScreenO;

        public static Texture2D texSnowboards;
        public static Vector2 texSnowboardsO;

        public static Texture2D texSeeds;
        public static Vector2 texSeedsO;

        public static Texture2D texLock;
        public static Vector2 texLockO;

        public static Texture2D texBuyNow;
        public static Vector2 texBuyNowO;

        public static Texture2D texWoops;
        public static Vector2 texWoopsO;

        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;

        public static Viewport vpDefault;
        public static Matrix proj;

        public static RasterizerState rSolid;
        public static RasterizerState rWireframe;

        Vector2 vScreenHalf;
        Rectangle rScreenHalf;

        public static Vector2 vUpperLeft;
        public static Vector2 vScreen;
        Rectangle rScreen;

        public static Rectangle rTitleSafe;

        bool drawSafeArea = false;

        public static BloomComponent bloom;

        /// <summary>
        /// Holds the one running Game1, assigned first in the constructor. Constructing a second
        /// Game1 would overwrite it for every static caller.
        /// </summary>
        public static Game game;

        /// <summary>
        /// Assigned from base.Content in the constructor, right after RootDirectory is set to
        /// "Content", so static loaders resolve asset names against the same folder.
        /// </summary>
        public static ContentManager myContent;

        bool debugHDR;
        bool showStats;

        public static BEPUSystem bepu;
        public static Sky sky;

        public static GameTerrain gameTerrain;
        public static Texture2D texTerrainLOD0, texTerrainLOD1, texTerrainLOD2;
        public static Texture2D texTerrainLOD0Low, texTerrainLOD1Low, texTerrainLOD2Low;
        public static Effect effect;

        int currentStep;
        int totalSteps = 14;

        float gBrightness = 1;


        public static Model mPine;
        public static CollisionGroup gTrees;
        public static List<CollisionGroup> cgTrees;

        /// <summary>
        /// Each array holds three lists, one per index slot, matching the three particle-system
        /// sets built in the constructor and the three player viewports set up in Initialize.
        /// </summary>
        List<CollisionGroup>[] cgBody = new List<CollisionGroup>[] { new List<CollisionGroup>(), new List<CollisionGroup>(), new List<CollisionGroup>() };
        List<CollisionGroup>[] cgWheel = new List<CollisionGroup>[] { new List<CollisionGroup>(), new List<CollisionGroup>(), new List<CollisionGroup>() };

        float countdownScale;
        float countdownFade;

        int countdownTick;
        float countdownTimer;

        float startSpotFade;

        Vector3 playerSP; // starting pos
        Vector3 playerSO; // starting orientation

        Vector3 player2SP; // starting pos
        Vector3 player2SO; // starting orientation


        float fadePlayer2a = 1;
        float fadePlayer2b = 1;
        float scalePlayer2a = 1;
        float scalePlayer2b = 1;
        float scalePlayer2aDir = 1;

        Vector3 nullVector = new Vector3(-1, -1, -1);



        int mx, my;

        public static Texture2D texWheel;




        public static SoundEffect sndMenuSlide;
        public static SoundEffect sndMenuKeySlide;
        public static SoundEffect sndMenuSelect;
        public static SoundEffect sndMenuBack;
        public static SoundEffect sndMenuClick;
        public static SoundEffect sndMenuBackspace;
        public static SoundEffect sndMenuRandomize;
        public static SoundEffect sndMenuError;
        public static SoundEffect sndMenuStart;


        SoundEffect sndMusic1;
        SoundEffectInstance sndMusic1I;



        public static SoundEffect sndWhoosh2;

        public static SoundEffect sndExplode2;
        public static SoundEffect sndExplode3; // ski

        public static SoundEffect sndFinish; // music
        public static SoundEffectInstance sndFinishI;

        public static SoundEffect sndFinishCrowd;

        public static SplashScreens splashScreens;
        public static TitleScreen titleScreen;
        public static MainMenuScreen menuScreen;
        public static LevelSelectScreen levelSelectScreen;
        public static ControlsScreen controlsScreen;
        public static ExitScreen exitScreen;
        public static PauseScreen ps;

        public static SpriteFont sfNumberPadDisplay;
        public static SpriteFont sfGamerTag;
        public static SpriteFont sfAndy;

        public static Texture2D texWhite;

        public static Texture2D texButtonA, texButtonB, texButtonX, texButtonY, texButtonLeftStick, texButtonRightStick;
        public static Vector2 texButtonAO, texButtonBO, texButtonXO, texButtonYO, texButtonLeftStickO, texButtonRightStickO;

        public static Model XNABox;
        public static List<Texture2D> texSnowboard;

        public static Quad qShadow;
        public static BasicEffect qeShadow;
        public static Texture2D texShadow;
        public static Vector2 texShadowO;

        public static Texture2D texMenuBG;
        public static Vector2 texMenuBGO;

        public static Texture2D texAvatar;
        public static Vector2 texAvatarO;

        public static Texture2D texSnowboarding;
        public static Vector2 texSnowboardingO;

        Texture2D texGeneratingTerrain;
        Vector2 texGeneratingTerrainO;
        Texture2D texShapingTerrain;
        Vector2 texShapingTerrainO;
        Texture2D texSmoothingTerrain;
        Vector2 texSmoothingTerrainO;
        Texture2D texTexturingTerrain;
        Vector2 texTexturingTerrainO;

        Texture2D texLoading, texCountdownReady, texCountdownGo;
        Vector2 texLoadingO, texCountdownReadyO, texCountdownGoO;

        public static Texture2D tex0;
        public static Vector2 tex0O;
        public static Texture2D tex1;
        public static Vector2 tex1O;
        public static Texture2D tex2;
        public static Vector2 tex2O;
        public static Texture2D tex3;
        public static Vector2 tex3O;
        public static Texture2D tex4;
        public static Vector2 tex4O;
        public static Texture2D tex5;
        public static Vector2 tex5O;
        public static Texture2D tex6;
        public static Vector2 tex6O;
        public static Texture2D tex7;
        public static Vector2 tex7O;
        public static Texture2D tex8;
        public static Vector2 tex8O;
        public static Texture2D tex9;
        public static Vector2 tex9O;

        public static Texture2D texDot;
        public static Vector2 texDotO;

        public static Texture2D texFeet;
        public static Vector2 texFeetO;

        public static Texture2D texPercent;
        public static Vector2 texPercentO;

        public static Texture2D texLine;
        public static Vector2 texLineO;

        Texture2D texOutOfBounds;
        Vector2 texOutOfBoundsO;

        public static Texture2D texReadyP2Yellow;
        public static Vector2 texReadyP2YellowO;

        Texture2D texStartingSpot;
        Vector2 texStartingSpotO;

        Texture2D texMove;
        Vector2 texMoveO;

        Texture2D texRotate;
        Vector2 texRotateO;

        Texture2D texReadyLevel;
        Vector2 texReadyLevelO;

        public static Texture2D texResumeGamePause;
        public static Vector2 texResumeGamePauseO;

        public static Texture2D texViewControlsPause;
        public static Vector2 texViewControlsPauseO;

        public static Texture2D texExitPause;
        public static Vector2 texExitPauseO;

        public static Texture2D texBuyGamePause;
        public static Vector2 texBuyGamePauseO;

        public static Texture2D texPaused;
        public static Vector2 texPausedO;

        public static Texture2D texSelect;
        public static Vector2 texSelectO;

        public static Texture2D texBack;
        public static Vector2 texBackO;

        Texture2D texReady;
        Vector2 texReadyO;

        Texture2D texLevelComplete;
        Vector2 texLevelCompleteO;

        Texture2D texYouWin;
        Vector2 texYouWinO;

        Texture2D texYouLose;
        Vector2 texYouLoseO;

        Texture2D texPress;
        Vector2 texPressO;

        Texture2D texHold;
        Vector2 texHoldO;

        public static Texture2D texNewLevel;
        public static Vector2 texNewLevelO;

        public static Texture2D texRestartLevel;
        public static Vector2 texRestartLevelO;

        Texture2D texRestartLevel2;
        Vector2 texRestartLevel2O;

        Texture2D texExitToMenu;
        Vector2 texExitToMenuO;

        Texture2D texBooster;
        Vector2 texBoosterO;

        public static Texture2D texSBS;
        public static Vector2 texSBSO;

        public static Texture2D texPoweredBy;
        public static Vector2 texPoweredByO;

        public static Texture2D texBepu;
        public static Vector2 texBepuO;

        public static Texture2D texPressStart;
        public static Vector2 texPressStartO;

        public static Texture2D texMainMenuHeader;
        public static Vector2 texMainMenuHeaderO;

        public static Texture2D texSinglePlayer;
        public static Vector2 texSinglePlayerO;

        public static Texture2D texMultiplayer;
        public static Vector2 texMultiplayerO;

        public static Texture2D texControls;
        public static Vector2 texControlsO;

        public static Texture2D texQuitGame;
        public static Vector2 texQuitGameO;

        public static Texture2D texLevelSelectionHeader;
        public static Vector2 texLevelSelectionHeaderO;

        public static Texture2D texRandomTerrainSeed;
        public static Vector2 texRandomTerrainSeedO;

        public static Texture2D texRandomTerrainSeed2;
        public static Vector2 texRandomTerrainSeed2O;

        public static Texture2D texRandomize;
        public static Vector2 texRandomizeO;

        public static Texture2D texCancel;
        public static Vector2 texCancelO;

        public static Texture2D texBackspace;
        public static Vector2 texBackspaceO;

        public static Texture2D texAccept;
        public static Vector2 texAcceptO;

        public static Texture2D texBackspaceText;
        public static Vector2 texBackspaceTextO;

        public static Texture2D texAcceptText;
        public static Vector2 texAcceptTextO;

        public static Texture2D texSnowboardText;
        public static Vector2 texSnowboardTextO;

        public static Texture2D texSnowboardText2;
        public static Vector2 texSnowboardText2O;

        public static Texture2D texLeftSelect;
        public static Vector2 texLeftSelectO;

        public static Texture2D texRightSelect;
        public static Vector2 texRightSelectO;

        public static Texture2D texRandomAvatar;
        public static Vector2 texRandomAvatarO;

        public static Texture2D texRandomAvatar2;
        public static Vector2 texRandomAvatar2O;

        public static Texture2D texPlayerP2;
        public static Vector2 texPlayerP2O;

        public static Texture2D texPressStartP2;
        public static Vector2 texPressStartP2O;

        public static Texture2D texReadyP2;
        public static Vector2 texReadyP2O;

        public static Texture2D texLoadingAvatarP2;
        public static Vector2 texLoadingAvatarP2O;

        public static Texture2D texPlayerP2Yellow;
        public static Vector2 texPlayerP2YellowO;

        public static Texture2D texPressStartP2Yellow;
        public static Vector2 texPressStartP2YellowO;

        public static Texture2D texPlay;
        public static Vector2 texPlayO;

        public static Texture2D texControlsHeader;
        public static Vector2 texControlsHeaderO;

        public static Texture2D texControls1;
        public static Vector2 texControls1O;

        public static Texture2D texOK;
        public static Vector2 texOKO;

        public static Texture2D texQuitHeader;
        public static Vector2 texQuitHeaderO;

        public static Texture2D texQuitConfirmation;
        public static Vector2 texQuitConfirmationO;

        public static Texture2D texYes;
        public static Vector2 texYesO;

        public static Texture2D texNo;
        public static Vector2 texNoO;

        bool hasDoneSplash = false;

        public static IntroCamera introCamera;

        /// <summary>
        /// Has the Func&lt;BroadPhaseEntry, bool&gt; shape that BEPUphysics ray-cast overloads take
        /// as a filter: it is called per broad-phase entry and returns whether that entry counts.
        /// </summary>
        Func<BroadPhaseEntry, bool> rayCastFilter;

        /// <summary>
        /// The GraphicsDeviceManager must be created here in the constructor, because the Game base
        /// class looks for it before Initialize runs. Everything that needs a live GraphicsDevice
        /// (viewport sizes, title-safe area) is left to Initialize.
        /// </summary>
        public Game1()
            : base()
        {
            // Set before anything else so any static code reached during construction already sees
            // this instance.
            game = this;

            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            myContent = base.Content;

            // Both states are allocated once and kept as statics, so switching between solid and
            // wireframe drawing only means assigning one of them to the device.
            rSolid = new RasterizerState();
            rSolid.FillMode = FillMode.Solid;
            rWireframe = new RasterizerState();
            rWireframe.FillMode = FillMode.WireFrame;

            // The particle systems go into Components, so the Game base class updates and draws
            // them on its own. A lower DrawOrder draws first, so with 100/200/300 across all three
            // index sets, every trail system draws before any fire system and every fire system
            // before any cloud system, regardless of index.
            TrailParticles[0] = new TrailParticleSystem(this, Content);
            TrailParticles[0].DrawOrder = 100;
            Components.Add(TrailParticles[0]);

            FireParticles[0] = new FireParticleSystem(this, Content);
            FireParticles[0].DrawOrder = 200;
            Components.Add(FireParticles[0]);

            CloudParticles[0] = new CloudParticleSystem(this, Content);
            CloudParticles[0].DrawOrder = 300;
            Components.Add(CloudParticles[0]);

            TrailParticles[1] = new TrailParticleSystem(this, Content);
            TrailParticles[1].DrawOrder = 100;
            Components.Add(TrailParticles[1]);

            FireParticles[1] = new FireParticleSystem(this, Content);
            FireParticles[1].DrawOrder = 200;
            Components.Add(FireParticles[1]);

            CloudParticles[1] = new CloudParticleSystem(this, Content);
            CloudParticles[1].DrawOrder = 300;
            Components.Add(CloudParticles[1]);


            // The third set mirrors the first two exactly, which keeps TrailParticles,
            // FireParticles and CloudParticles filled at indexes 0 to 2 to match cgBody, cgWheel
            // and vpPlayer.
            TrailParticles[2] = new TrailParticleSystem(this, Content);
            TrailParticles[2].DrawOrder = 100;
            Components.Add(TrailParticles[2]);

            FireParticles[2] = new FireParticleSystem(this, Content);
            FireParticles[2].DrawOrder = 200;
            Components.Add(FireParticles[2]);

            CloudParticles[2] = new CloudParticleSystem(this, Content);
            CloudParticles[2].DrawOrder = 300;
            Components.Add(CloudParticles[2]);



            // These are preferences only: the device may be created at another size. That is why
            // Initialize reads the actual viewport rather than reusing 1280 and 720.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Asks for a multisampled back buffer. The request can go ungranted on hardware that
            // lacks support, and drawing still works.
            graphics.PreferMultiSampling = true;

            // A fixed rectangle inset 10% on each side of the preferred 1280x720 buffer: 1280 ×
            // 0.1 = 128 and 720 × 0.1 = 72 give the corner, and 1280 − 2×128 = 1024 by 720 − 2×72
            // = 576 give the size. It does not follow the device's real size, unlike vUpperLeft in
            // Initialize.
            rTitleSafe = new Rectangle(128, 72, 1024, 576);

            // Subscribes the exit handler so it runs when the game begins shutting down.
            Exiting += new EventHandler<EventArgs>(DemosGameExiting);
            // Guide members, including SimulateTrialMode on the next line, rely on a
            // GamerServicesComponent being registered, so the component is added just before it.
            Components.Add(new GamerServicesComponent(this));
            // Copies simulateTrialMode into the Guide, so trial-mode checks made through the Guide
            // later reflect that value.
            Guide.SimulateTrialMode = simulateTrialMode;

            // Bloom is added after all nine particle components. Its settings are taken from the
            // preset table at bloomSettingsIndex, which must be a valid index into
            // BloomSettings.PresetSettings or this line throws.
            bloom = new BloomComponent(this);
            Components.Add(bloom);

            // Settings are assigned once here; choosing another preset at runtime means assigning
            // BloomSettings.PresetSettings again.
            bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
            bloom.Visible = true;
        }


        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Uses the device's reported TitleSafeArea, not the hard-coded rTitleSafe. On a device
            // whose size or safe area differs from 1280x720, the two can disagree.
            vUpperLeft = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y);
            vScreen = new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            // Only the width is halved; the height stays full. With a 1280x720 viewport this gives
            // (640, 720), which matches rScreenHalf below and describes one side-by-side half of
            // the screen. Integer division drops the remainder on odd widths, so 1281 gives 640.
            vScreenHalf = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height);

            // rScreen covers the whole viewport from the origin, and rScreenHalf covers its left
            // half, for example 0,0,640,720 at 1280x720.
            rScreen = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            rScreenHalf = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height);

            // Captured before the per-player copies are made, so vpDefault keeps the full-screen
            // size and can be restored after split-screen drawing.
            vpDefault = GraphicsDevice.Viewport;

            // Viewport is a struct, so each assignment copies it. Changing vpPlayer entries below
            // leaves vpDefault untouched.
            vpPlayer[0] = vpDefault;
            vpPlayer[1] = vpDefault;
            vpPlayer[2] = vpDefault;

            // With a 1280-wide default, each player viewport becomes 640 wide.
            vpPlayer[0].Width = vpDefault.Width / 2;
            vpPlayer[1].Width = vpDefault.Width / 2;
            vpPlayer[2].Width = vpDefault.Width / 2;
            // Only index 1 is shifted, to X = 640 at 1280 wide, which puts it on the right half.
            // Indexes 0 and 2 keep vpDefault's X, so both cover the same left half.
            vpPlayer[1].X = vpPlayer[0].Width;

            // Called last because it initializes the registered components (particles, bloom,
            // gamer services) and then triggers LoadContent. The screen vectors, rectangles and
            // player viewports above are therefore ready before any of that code reads them.
            base.Initialize();
        }
    }
}
