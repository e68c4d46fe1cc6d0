/*
 * Holds the game's shared static state as one part of the partial Game1 class: developer toggles,
 * view and fog distances, material and two-light settings, the bloom preset index, per-player
 * input, actor, camera, particle and collision arrays, and sound volumes and pitches. Other
 * classes read and write these fields directly through Game1, as ControlsScreen does with the pad
 * states, bloom index, menu darkness and sound settings. Most per-player arrays have three slots,
 * the gameplay sound arrays two and the avatar array four. Every field starts at the value written
 * here and is shared by the whole process.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysics;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework.Input;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.MathExtensions;
using BEPUphysics.Materials;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.BroadPhaseEntries;
using System.Diagnostics;
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using AvatarPoser.Menu_Classes;

namespace AvatarPoser
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {    
        #region Developer or Debug Variables/Methods

        /// <summary>
        /// Developer switches, all off by default; the two seeds are fixed integers kept beside the
        /// trial switch.
        /// </summary>
        public static bool simulateTrialMode = false;
        public static int trialSeed1 = 648468234;
        public static int trialSeed2 = 263876498;

        public static bool makePose = false;
        public static bool hide = false;

        #region Viewport and Dimension Variables

        /// <summary>
        /// One viewport per player slot; entries stay default-constructed until assigned.
        /// </summary>
        public static Viewport[] vpPlayer = new Viewport[3];

        #endregion

        #endregion

        #region Draw Variables (Rendering Time) and DrawSetup

        public static bool tWireframe = false;
        public static bool tAdditive = false;

        #region ViewDistance Settings (PS2.0 HiDef vs 1.0 Reach Capable)

        /// <summary>
        /// Draw distances per platform target: the PC and first Xbox values are both 12000, while
        /// the second Xbox value is 9000.
        /// </summary>
        public static int viewDistPC = 12000;
        public static int viewDistXBOX = 12000;
        public static int viewDistXBOX2 = 9000;

        /// <summary>
        /// Fog runs from 10000 to 11950, so with a 12000 view distance full fog is reached 50 units
        /// before the far limit.
        /// </summary>
        public static int fogStart = 10000;
        public static int fogEnd = 11950;


        /// <summary>
        /// Target opacity for the darkened menu background; ControlsScreen eases its bgAlpha toward
        /// this value every frame.
        /// </summary>
        public static float menuDarkness = 0.5f;

        #endregion

        #region LightingVariables

        /// <summary>
        /// Material colour terms as RGB vectors in the 0 to 1 range; emissive is black, so it adds
        /// nothing.
        /// </summary>
        public static Vector3 lAmbientColor = new Vector3(0.4f, 0.4f, 0.4f);
        public static Vector3 lDiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);
        public static Vector3 lEmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
        public static Vector3 lSpecularColor = new Vector3(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// Light 0 is brighter (0.9 diffuse) and points down more steeply (-0.75 on Y) than light 1
        /// (0.4 diffuse, -0.3 on Y); the direction vectors are not unit length as written, and both
        /// lights' pitch and yaw start at zero.
        /// </summary>
        public static bool l0Enabled = true;
        public static Vector3 l0Direction = new Vector3(1, -0.75f, -0.5f);
        public static Vector3 l0DiffuseColor = new Vector3(0.9f, 0.9f, 0.9f);
        public static Vector3 l0SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
        public static float l0SpecularPower = 16;
        public static float l0Pitch = 0;
        public static float l0Yaw = 0;

        public static bool l1Enabled = true;
        public static Vector3 l1Direction = new Vector3(-1, -0.3f, -0.5f);
        public static Vector3 l1DiffuseColor = new Vector3(0.4f, 0.4f, 0.4f);
        public static Vector3 l1SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
        public static float l1SpecularPower = 16;
        public static float l1Pitch = 0;
        public static float l1Yaw = 0;


        #endregion

        #region Sky Color Variables

        public static int dSky = 1;
        #endregion

        #region BloomSettingsIndex Variables

        /// <summary>
        /// Index into BloomSettings.PresetSettings; ControlsScreen sets it to 12 and then assigns
        /// that preset to bloom.Settings, so the index and the live settings are updated together.
        /// </summary>
        public static int bloomSettingsIndex = 10;

        #endregion

        #endregion

        #region Random Methods/Generator/Index

        /// <summary>
        /// A single shared generator created with the parameterless constructor, which uses a
        /// time-based seed, so sequences differ between runs.
        /// </summary>
        public static Random r = new Random();
        public static int randomTip = 0;

        #endregion

        #region Debug Lighting Variables

        public static bool debugLighting = false;

        #endregion

        #region Terrain Animation Values

        public static int terrainSeed = -1;

        public static bool showTreeBoxes = false;
        public static List<Box> eTrees = new List<Box>();

        #endregion

        #region Actors, Menus, Input/Output, and SaveGame Values

        /// <summary>
        /// Current and previous pad state per player slot; a button counts as newly pressed when it
        /// is down in gps and up in lastGPS, as ControlsScreen tests, which only works if lastGPS
        /// holds the state from the frame before.
        /// </summary>
        public static GamePadState[] gps = new GamePadState[3];
        public static GamePadState[] lastGPS = new GamePadState[3];
        public static PlayerIndex[] playerIndex = new PlayerIndex[3];
        /// <summary>
        /// Connection flags start true for all three slots, with a previous-frame copy kept beside
        /// them.
        /// </summary>
        public static bool[] pIsConnected = new bool[] { true, true, true };
        public static bool[] lastPIsConnected = new bool[] { true, true, true }; 


        /// <summary>
        /// -1 lies outside the 0 to 2 range of the three-slot player arrays, so it cannot be
        /// mistaken for a player index; pausedPlayer and the down-player fields below start the
        /// same way.
        /// </summary>
        public static int winner=-1;
        public static bool hasStartedCountdown = false;
        public static bool lastHasStartedCountdown = false;


        /// <summary>
        /// Starts with one player even though most per-player arrays hold three slots.
        /// </summary>
        public static int numPlayers = 1;

        /// <summary>
        /// Master volume; menu sounds play at their own volume times this, so the back sound plays
        /// at 0.8 × 0.75 = 0.6.
        /// </summary>
        public static float soundVolume = 0.75f;

        public static float downTimeX = 0;
        public static int downXPlayer = -1;
        public static float downTimeY = 0;
        public static int downYPlayer = -1;

        #endregion

        #region Actor Variables

        /// <summary>
        /// define/set the restart condition for the level
        /// </summary>
        public static bool doRestart = false;

        /// <summary>
        /// define/set the new level condition for the level
        /// </summary>
        public static bool doNewLevel = false;

        /// <summary>
        /// the player's Actor
        /// </summary>
        public static Actor[] player = new Actor[3];

        /// <summary>
        /// used to tell when players are ready to start a match
        /// </summary>
        public static bool[] isReadyToStart = new bool[2];

        //choose the player start position
        public static Vector3[] playerSPCustom = new Vector3[] { new Vector3(-1, -1, -1), new Vector3(-1, -1, -1), new Vector3(-1, -1, -1) };
        /// <summary>
        /// Every component starts at -1, the same as playerSPCustom above, and all three camera
        /// distances below start at -9999.
        /// </summary>
        public static Vector3[] playerSOCustom = new Vector3[] { new Vector3(-1, -1, -1), new Vector3(-1, -1, -1), new Vector3(-1, -1, -1) };

        public static float[] playerCameraDistance = new float[] { -9999, -9999, -9999 };

        public static bool[] playerFreezeCam = new bool[3];

        public static int[] playerSnowboard = new int[3];
        public static Model[] mSnowboard = new Model[3];
        public static int randomBoard = 0;

        public static string[] pPart = new string[] { "", "", "" };

        public static bool hasStartingSpot = true;
        public static bool isSelectingStartingSpot = false;

        public static bool[] hasStartedLevel = new bool[]{false,false,false};

        public static bool[] canUseBooster = new bool[3];

        public static bool isFakePaused = false;
        public static bool isPaused = false;
        public static bool lastPaused = false;

        public static float resetDelay = 0;

        public static int pausedPlayer=-1;

        //set the collision groups
        public static CollisionGroup[] gBody = new CollisionGroup[3];
        /// <summary>
        /// Like the other reference-type arrays here, the body and wheel group slots are null until
        /// assigned.
        /// </summary>
        public static CollisionGroup[] gWheel = new CollisionGroup[3];

        #endregion

        #region Avatar Variables

        /// <summary>
        /// Four avatar slots, one more than the three-slot player arrays; menuAvatar starts null.
        /// </summary>
        public static AvatarHandler[] avatars = new AvatarHandler[4];

        public static MenuAvatarHandler menuAvatar = null;

        #endregion

        #region Particle System Values

        public static bool particlesEnabled = true;

        /// <summary>
        /// One particle system per player slot for each effect, null until assigned;
        /// particlesEnabled defaults to on.
        /// </summary>
        public static ParticleSystem[] TrailParticles = new ParticleSystem[3];
        public static ParticleSystem[] FireParticles = new ParticleSystem[3];
        public static ParticleSystem[] CloudParticles = new ParticleSystem[3];

        #endregion

        #region Sounds and Effects Values
        /// <summary>
        /// Volume and pitch pairs for menu and gameplay sounds; pitch uses SoundEffect's -1 to 1
        /// range, where 0 leaves pitch unchanged and -0.2 plays slightly lower.
        /// </summary>
        public static float fSlideVolume = 1f;
        public static float fSlidePitch = -0.2f;
        public static float fKeySlideVolume = 0.7f;
        public static float fKeySlidePitch = 0.25f;
        public static float fSelectVolume = 0.7f;
        public static float fSelectPitch = -0.2f;
        public static float fBackVolume = 0.8f;
        public static float fBackPitch = -0.2f;
        public static float fClickVolume = 0.8f;
        public static float fClickPitch = 0f;
        public static float fBackspaceVolume = 0.6f;
        public static float fBackspacePitch = 0f;
        public static float fRandomizeVolume = 1f;
        public static float fRandomizePitch = 0f;
        public static float fErrorVolume = 0.8f;
        public static float fErrorPitch = 0f;
        public static float fGruntVolume = 0.4f;
        #endregion

        #region Menu/Start Game/Quit Values

        public static bool doExit = false;
        public static bool doMainMenu = false;

        #region SoundEffect Variables and Values

        #region Board | Gameplay Sound Effects

        /// <summary>
        /// Gameplay sounds use two-slot arrays, while the player arrays above have three slots.
        /// </summary>
        public static SoundEffect[] sndExplode = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit1 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit2 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit3 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit4 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit5 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit6 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit7 = new SoundEffect[2];
        public static SoundEffect[] sndBodyHit8 = new SoundEffect[2];


        public static SoundEffect[] sndBoard = new SoundEffect[2];
        /// <summary>
        /// The instance arrays hold sounds that can be kept and adjusted after they start, which
        /// SoundEffect.Play alone does not allow.
        /// </summary>
        public static SoundEffectInstance[] sndBoardI = new SoundEffectInstance[2];
        public static SoundEffect[] sndBooster = new SoundEffect[2];
        public static SoundEffectInstance[] sndBoosterI = new SoundEffectInstance[2];

        /// <summary>
        /// Both slots cap at 0.5; the current rocket volumes start at zero.
        /// </summary>
        public static float[] rocketVolumeMax = new float[] { 0.5f, 0.5f };
        public static float[] rocketVolume = new float[2];
        #endregion
      
        #endregion

        public static float tActor = 0;


        /// <summary>
        /// Each Goal value has a Lerp partner, and all eight start at zero.
        /// </summary>
        public static float xplGoal = 0;
        public static float xplGoalLerp = 0;
        public static float yplGoal = 0;
        public static float yplGoalLerp = 0;
        public static float xprGoal = 0;
        public static float xprGoalLerp = 0;
        public static float yprGoal = 0;
        public static float yprGoalLerp = 0;

        public static bool useFireParticles = false;
        public static bool useSnowParticles = false;

        #endregion

        /// <summary>
        /// Menu and display values, starting false, zero and empty.
        /// </summary>
        public static bool menuDone = false;
        public static float dv = 0;
        public static string dvs = "";


    }
}
