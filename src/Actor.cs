using System;
using System.Collections.Generic;
using System.Linq;
using BEPUphysics.Constraints;
using BEPUphysics;
using BEPUphysics.Constraints.TwoEntity;
using BEPUphysics.Constraints.SolverGroups;
using BEPUphysics.Materials;
using BEPUphysics.Constraints.SingleEntity;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Vehicle;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.NarrowPhaseSystems;
using BEPUphysics.EntityStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using StockEffects;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.PositionUpdating;
using Microsoft.Xna.Framework.GamerServices; 

namespace AvatarPoser
{
    /// <summary>
    /// Holds information about the actor skateboarder.
    /// </summary>
    public partial class Actor
    {
        /// <summary>
        /// Determines whether the skateboarder is dead.
        /// </summary>
        public bool isDead = false;

        /// <summary>
        /// Determines if the skateboarder is screaming from being killed.
        /// </summary>
        public bool isScreaming = false;

        /// <summary>
        /// Records if the skateboarder has screamed since dying.
        /// </summary>
        public bool hasScreamed = false;

        /// <summary>
        /// Records the time since the last hit.
        /// </summary>
        public System.DateTime lastGlobalBodyHitTime = new DateTime();

        /// <summary>
        /// Records the time since the last good stunt grunt.
        /// </summary>
        public System.DateTime lastGlobalBodyGruntTime = new DateTime();

        /// <summary>
        /// Starting position of the skateboarder.  Used for the race.
        /// </summary>
        public Vector3 startingPosition;

        /// <summary>
        /// Last starting position of the skateboarder.  Used in the race.
        /// </summary>
        public Vector3 lastStartingPosition;

        /// <summary>
        /// Minimum starting position of the skateboarder.  Used in the race.
        /// </summary>
        public Vector3 startingPositionMin;

        /// <summary>
        /// Maximum starting position of the skateboarder.  Used in the race.
        /// </summary>
        public Vector3 startingPositionMax;

        /// <summary>
        /// Initial orientation of the skateboarder.
        /// </summary>
        public Vector3 startingOrientation;

        /// <summary>
        /// Initial transform of the skateboarder.
        /// </summary>
        public Matrix startingTransform;

        /// <summary>
        /// X-axis translation amount, for global transform.
        /// </summary>
        public float bodyXTrans;

        /// <summary>
        /// Y-axis translation amount, for global transform.
        /// </summary>
        public float bodyYTrans;

        /// <summary>
        /// Z-axis translation amount, for global transform.
        /// </summary>
        public float bodyZTrans;

        /// <summary>
        /// X-axis rotation amount, for global transform.
        /// </summary>
        public float bodyXRot;

        /// <summary>
        /// Y-axis rotation amount, for global transform.
        /// </summary>
        public float bodyYRot;

        /// <summary>
        /// Z-axis rotation amount, for global transform.
        /// </summary>
        public float bodyZRot;

        /// <summary>
        /// Describes which body control method the actor is using.
        /// </summary>
        public int controlMode = 1;

        /// <summary>
        /// Describes which type of body control is being used.
        /// </summary>
        public int bodyControl = -1;

        /// <summary>
        /// Amount the arms are turned on their rotational axis, to move them up and down.
        /// </summary>
        public float armAmount;

        /// <summary>
        /// Amount the actor is leaning forward or backwards.
        /// </summary>
        public float leanAmount;

        /// <summary>
        /// Amount the actor is twisting his upper body.
        /// </summary>
        public float twistAmount;

        /// <summary>
        /// Amount the actor is tucked up.
        /// </summary>
        public float tuckAmount;

        /// <summary>
        /// XBox 360 controller index that the actor is controlled by.
        /// </summary>
        public PlayerIndex playerIndex;

        /// <summary>
        /// Vehicle that comprises the main board portion of the actor.
        /// </summary>
        public Vehicle vehicle;
        
        /// <summary>
        /// Wheel used to hold up the actor.
        /// </summary>
        public Wheel w1, w2, w3, w4;

        /// <summary>
        /// Describes the x-axis attachment offset from the board entity center that the wheel is located.
        /// </summary>
        float attachXOffset;

        /// <summary>
        /// Describes the y-axis attachment offset from the board entity center that the wheel is located.
        /// </summary>
        float attachYOffset;

        /// <summary>
        /// Describes the z-axis attachment offset from the board entity center that the wheel is located.
        /// </summary>
        float attachZOffset;

        /// <summary>
        /// Radius of the wheel.
        /// </summary>
        float wRadius;

        /// <summary>
        /// Stiffness of the wheel's suspension.
        /// </summary>
        float wSuspStiff;

        /// <summary>
        /// Damping of the wheel's suspension.
        /// </summary>
        float wSuspDamp;

        /// <summary>
        /// Compression of the wheel's suspension.
        /// </summary>
        float wSuspRest;

        /// <summary>
        /// Magnitude of grip on the wheel.
        /// </summary>
        float wMotorGrip;

        /// <summary>
        /// Maximum force of a forward push on the motor force of the wheels.
        /// </summary>
        float wMotorMaxForward;

        /// <summary>
        /// Maximum force of a backward push on the motor force of the wheels.
        /// </summary>
        float wMotorMaxBackward;

        /// <summary>
        /// Forward braking force while on the ground.
        /// </summary>
        float wBrakeDBFC;

        /// <summary>
        /// Sideways braking force while on the ground.
        /// </summary>
        float wBrakeSBFC;

        /// <summary>
        /// Forward braking force while in the air.
        /// </summary>
        float wBrakeRFC;

        /// <summary>
        /// Sideways friction while on the ground.
        /// </summary>
        float wSFD;

        /// <summary>
        /// Left/right friction while in the air.
        /// </summary>
        float wSFS;

        /// <summary>
        /// Mass of the board.
        /// </summary>
        public float boardMass;

        /// <summary>
        /// Torque force used to keep the board upright while in the air.
        /// </summary>
        public UprightSpring usBoard;

        /// <summary>
        /// Board entity.
        /// </summary>
        public Entity eBoard1;

        /// <summary>
        /// Weld joint to combine the wheel support forces on the board.
        /// </summary>
        public WeldJoint jBoard1;

        /// <summary>
        /// Weld joint to combine the wheel support forces on the board.
        /// </summary>
        public WeldJoint jBoard2;

        /// <summary>
        /// Default orientation of the board entity when no constraints are applied, in quaternion form.
        /// </summary>
        public Quaternion eBoard1SO;

        /// <summary>
        /// Default position of the board entity when no constraints are applied.
        /// </summary>
        public Vector3 eBoard1SP;
        /// <summary>
        /// null entity used by constraints to initialize.
        /// </summary>
        public Entity nullEntity;

        /// <summary>
        /// Angular motor used to apply body rotations from the arm.
        /// </summary>
        public SingleEntityAngularMotor sa;

        /// <summary>
        /// Linear motor used to apply forces to the body to steer it.
        /// </summary>
        public SingleEntityLinearMotor sl;

        /// <summary>
        /// Angular motor used to keep the body balanced on the board.
        /// </summary>
        public UprightSpring su;

        /// <summary>
        /// Angular motor used to keep the board level while in the air.
        /// </summary>
        public SingleEntityAngularMotor saBoard;

        /// <summary>
        /// List of bones, used for IK solving the legs.
        /// </summary>
        public System.Collections.Generic.List<Bone> Bones = new System.Collections.Generic.List<Bone>();

        /// <summary>
        /// Bone indices used by the motors.
        /// </summary>
        public int saBone, slBone;

        /// <summary>
        /// Last amount of rotation along the x-axis on the left foot.
        /// </summary>
        public float xpl;

        /// <summary>
        /// Last amount of rotation along the y-axis on the left foot.
        /// </summary>
        public float ypl;

        /// <summary>
        /// Last amount of rotation along the x-axis on the right foot.
        /// </summary>
        public float xpr;

        /// <summary>
        /// Last amount of rotation along the y-axis on the right foot.
        /// </summary>
        public float ypr;

        /// <summary>
        /// Amount to tilt the board left or right.
        /// </summary>
        public float lt;

        /// <summary>
        /// Amount to rotate the board right or left.
        /// </summary>
        public float rt;

        /// <summary>
        /// Amount to pop the board up into the air.
        /// </summary>
        public float zp;

        /// <summary>
        /// Amount that the front of the board is lifted up.
        /// </summary>
        public float ls;

        /// <summary>
        /// Amount that the back of the board is lifted up.
        /// </summary>
        public float rs;

        /// <summary>
        /// Amount for the power slide rotation.
        /// </summary>
        public float sp;

        /// <summary>
        /// Describes whether or not the skateboarder is outside of the game bounds.
        /// </summary>
        public bool isHeadingOutOfBounds;

        /// <summary>
        /// Last distance from the centre.
        /// </summary>
        public float lastDist;

        /// <summary>
        /// Describes the distance from the center that the actor will start to be told to head back towards the centre.
        /// </summary>
        public string OutOfBoundsDistance = "";

        /// <summary>
        /// Describes whether or not the board is on the ground.
        /// </summary>
        public bool isBoardOnGround = false;

        /// <summary>
        /// Describes whether the board is actively touching the ground.
        /// </summary>
        public bool isBoardTouchingGround = false;

        /// <summary>
        /// Describes whether all of the wheels are on the ground.
        /// </summary>
        public bool isAllWheelsOnGround = false;

        /// <summary>
        /// Describes the number of wheels that are on the ground.
        /// </summary>
        public int numWheelsOnGround = 0;

        /// <summary>
        /// Finds if the skateboarder has just left the ground or not.
        /// </summary>
        public bool justLeftGround = false;

        /// <summary>
        /// Describes the number of updates that have passed since the ground height and normal were last recorded.
        /// </summary>
        public int updateCount = 0;

        /// <summary>
        /// Describes the normal along the Y axis of the terrain, from center to actor.
        /// </summary>
        public Vector3 groundNormal = Vector3.Up;

        /// <summary>
        /// Describes the distance of the skateboarder from the terrain.
        /// </summary>
        public float distanceToGround = 0;

        /// <summary>
        /// Orientation of the surface, for particle generation.
        /// </summary>
        public Vector3 n;

        /// <summary>
        /// Determines whether the fingers are added.
        /// </summary>
        public bool addFingers = true;

        /// <summary>
        /// Boost height.
        /// </summary>
        public float h = 600f;

        /// <summary>
        /// Wheel quad, for drawing the wheel, for the terrain.
        /// </summary>
        public TexturedQuad.Quad qWheel;

        /// <summary>
        /// Wheel quad effect, for drawing the wheel, for the terrain.
        /// </summary>
        public BasicEffect qeWheel;

        /// <summary>
        /// Ambient lighting.
        /// </summary>
        public static Vector3 vAmbient;

        /// <summary>
        /// Diffuse lighting.
        /// </summary>
        public static Vector3 vDiffuse;

        /// <summary>
        /// Projection matrix.
        /// </summary>
        public static Matrix mProjection;

        /// <summary>
        /// Used for the board rotation.
        /// </summary>
        Matrix mm = Matrix.Identity;

        /// <summary>
        /// Random number generator.
        /// </summary>
        Random r = new Random();

        /// <summary>
        /// Determines if the skateboarder is currently boosting.
        /// </summary>
        public bool isBoosting = false;

        /// <summary>
        /// Spring used to keep the actor upright.
        /// </summary>
        public UprightTerrainSpring utSpring;

        /// <summary>
        /// Amount of time that it took for the skateboarder to finish the race.
        /// </summary>
        public float finishTime = 0;

        /// <summary>
        /// Describes whether or not the skateboarder has finished the race.
        /// </summary>
        public bool isFinished = false;

        /// <summary>
        /// Total amount of time elapsed since the skateboarder was spawned.
        /// </summary>
        public float totalTime = 0;

        /// <summary>
        /// Amount of time to fade in/out the hint text.
        /// </summary>
        public float hintFade;

        /// <summary>
        /// Value to send the hintFade towards.
        /// </summary>
        public float hintFadeGoal;

        /// <summary>
        /// Describes the amount to move the race hint text in the x-axis direction.
        /// </summary>
        public float xFade;

        /// <summary>
        /// Describes the amount to move the race hit text in the y-axis direction.
        /// </summary>
        public float yFade;

        /// <summary>
        /// Used for texture timing.
        /// </summary>
        public int tCount = 0;

        /// <summary>
        /// Describes whether the texture is increasing or decreasing in size.
        /// </summary>
        public int texScaleDir = 1;

        /// <summary>
        /// Amount to scale the texture by.
        /// </summary>
        public float texScale = 0.1f;

        /// <summary>
        /// Describes the default player index of the skateboarder.
        /// </summary>
        public int playerNumber;

        /// <summary>
        /// Describes the second player index of the skateboarder.
        /// </summary>
        public int playerNumber2;

        /// <summary>
        /// Describes the amount the body is bent compared to the board, on the side axis.
        /// </summary>
        public float bendAmountSide;

        /// <summary>
        /// Describes the amount the body is bent compared to the board, on the frontwards/backwards axis.
        /// </summary>
        public float bendAmountFront;

        /// <summary>
        /// Describes whether or not the ray cast has hit the ground before or not.
        /// </summary>
        public bool hitGround;

        /// <summary>
        /// Results from using a ray cast.
        /// </summary>
        public RayCastResult shadowResult;

        /// <summary>
        /// Normal vector of the surface of the shadow.
        /// </summary>
        public Vector3 shadowNormal = Vector3.Up;

        /// <summary>
        /// Describes the slope of the shadow surface.
        /// </summary>
        public Vector3 shadowSlope = Vector3.Zero;

        /// <summary>
        /// Matrix of the shadow.
        /// </summary>
        public Matrix shadowMatrix = Matrix.Identity;

        /// <summary>
        /// Describes the distance to the ground from the shadow.
        /// </summary>
        public float shadowDistance;


        /// <summary>
        /// These private fields hold per-update board spin and orientation state. Each one starts
        /// at identity, zero or false, so the first update sees no prior rotation and the board
        /// counted as off the ground.
        /// </summary>
        Quaternion tsa;
        bool lastBoardOnGround = false;
        Quaternion qSpinO = Quaternion.Identity;
        Matrix mUp = Matrix.Identity;
        Vector3 vSpin1 = Vector3.Zero;
        Vector3 vSpin2 = Vector3.Zero;
        Matrix lastMUp = Matrix.Identity;
        Matrix mSpinO = Matrix.Identity;

        /// <summary>
        /// The boost timing fields start at zero, so no boost is active or pending when the actor
        /// is built.
        /// </summary>
        float trBoostTime = 0;
        float trLastBoostTime = 0;
        float trBoostDirection = 0;

        /// <summary>
        /// Speed for left/right movement for actors not using the player input.
        /// </summary>
        public float turnRateMin = -1.25f, turnRateMax = 1.25f;

        //constraints


        /// <summary>
        /// Used for the left and right input handling.
        /// </summary>
        public SingleEntityLinearMotor rl;

        /// <summary>
        /// Used for the up and down input handling.
        /// </summary>
        public SingleEntityAngularMotor ra;

        /// <summary>
        /// Difference in the twisting of the body.
        /// </summary>
        public float tDiff = 0;

        /// <summary>
        /// Difference in the bend of the board power slide.
        /// </summary>
        public float bDiff = 0;

        /// <summary>
        /// Change in yaw.
        /// </summary>
        public float dYaw;

        /// <summary>
        /// Change in pitch.
        /// </summary>
        public float dPitch;

        /// <summary>
        /// Turning input for the skateboarder.
        /// </summary>
        public Matrix mTurn = Matrix.Identity;

        /// <summary>
        /// Turning vector for the skateboarder.
        /// </summary>
        public Vector3 vTurn = Vector3.Zero;

        /// <summary>
        /// Turn degradation factor to apply to the skateboarder. (Curved ground)
        /// </summary>
        public float dfTurn = 0.6f;

        /// <summary>
        /// Turn degradation factor to apply to the skateboarder. (Straight ground)
        /// </summary>
        public float dfStraight = 0.5f;

        /// <summary>
        /// Lerp between these two turn degradation factors when going from straight to curved ground, and back.
        /// </summary>
        public float dfLerp = 0.35f;

        /// <summary>
        /// Multiplier applied to the balancing torque to allow for board stability.
        /// </summary>
        public float stabMult = 1000;

        /// <summary>
        /// Amount of error allowed in the rotation direction while on the ground.
        /// </summary>
        public float bfError = 0.01f;

        /// <summary>
        /// If Lerping from straight to curved ground, rate that you reach the turning amount.
        /// /// </summary>
        public float tLerp1 = 0.6f;

        /// <summary>
        /// If Lerping from curved to straight ground, the rate that you reach the turning amount.
        /// </summary>
        public float tLerp2 = 0.6f;

        /// <summary>
        /// Amount of tilt based upon turning amount.
        /// /// </summary>
        public float tMult = 100;

        /// <summary>
        /// Rate that the corrective force is applied to keep the skateboarder going straight, while on the ground.
        /// </summary>
        public float crossMult = 1f;

        /// <summary>
        /// Rate that the skateboarder falls through the terrain.
        /// </summary>
        public float fallSpeed = 200f;

        /// <summary>
        /// Sideways friction of the wheels while on the ground.
        /// </summary>
        public float frictionMult = 1f;

        /// <summary>
        /// Time scale for the updates.
        /// </summary>
        public float timeRate = 1f;

        //Soft step spring multiplier, used to create a cushion when landing.
        private float softMult = 400f;
        /// <summary>
        /// The arm cushion is kept separate from softMult so the two can be tuned apart. Neither
        /// constructor changes it.
        /// </summary>
        private float softMultArms = 900f;

        //Error reduction multipier, to keep errors from adding up.
        private float erMult = 1.25f;
        /// <summary>
        /// The arm error multiplier is separate from erMult for the same reason, and is likewise
        /// left at its initializer value by both constructors.
        /// </summary>
        private float erMultArms = 1.05f;

        /// <summary>
        /// Causes a boost on the board, often used when starting the ground or when doing a power grind.
        /// </summary>
        private float trBoostMult = 1f;

        /// <summary>
        /// Filter for the shadow ray cast.
        /// </summary>
        private Func<BroadPhaseEntry, bool> rayCastFilter;
        
        /// <summary>
        /// Initial constructor for the skateboarder.
        /// </summary>
        /// <param name="StartingPosition"></param>
        /// <param name="StartingOrientation"></param>
        /// <param name="PlayerNumber"></param>
        /// <param name="PlayerIndex"></param>
        public Actor(Vector3 StartingPosition, Vector3 StartingOrientation, int PlayerNumber, PlayerIndex PlayerIndex)
        {
            playerNumber = PlayerNumber;
            // Player numbers 0 and 2 give a second index of 1. Every other value, including 1, 3
            // and negatives, gives 0, so playerNumber2 is always 0 or 1.
            if (playerNumber == 0 || playerNumber == 2)
            {
                playerNumber2 = 1;
            }
            else
            {
                playerNumber2 = 0;
            }
            startingPosition = StartingPosition;
            startingOrientation = StartingOrientation;

            // The start bounds are only filled once the menu is done. Otherwise they keep their
            // default zero vectors, so anything that reads them before then sees Vector3.Zero for
            // both.
            if (Game1.menuDone == true)
            {
                // Min sits 1200 units short of half the terrain extent on X and Z. For example,
                // xLength 100 and xSpacing 64 give a half extent of 3200, so the minimum X is
                // 2000. The Y range of ±100000 keeps height from ever limiting the start.
                startingPositionMin = new Vector3(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2f
                    - 1200, -100000, Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2f - 1200);
                // Max sits 50 units short of the same half extent, so with the numbers above the
                // maximum X is 3150. Min stays below max on each axis as long as the half extent
                // is positive.
                startingPositionMax = new Vector3(Game1.gameTerrain.xLength * Game1.gameTerrain.xSpacing / 2f
                    - 50, 100000, Game1.gameTerrain.zLength * Game1.gameTerrain.zSpacing / 2f - 50);
            }

            // The body translation starts at the given position, so the global transform begins
            // exactly where the start transform puts the actor.
            bodyXTrans = startingPosition.X;
            bodyYTrans = startingPosition.Y;
            bodyZTrans = startingPosition.Z;
            // The orientation is taken in degrees here and only converted to radians when the
            // matrix is built.
            bodyXRot = startingOrientation.X;
            bodyYRot = startingOrientation.Y;
            bodyZRot = startingOrientation.Z;
            // Only this constructor sets the controller index. The other one leaves playerIndex at
            // its default, PlayerIndex.One.
            playerIndex = PlayerIndex;


            // XNA uses row vectors, so t ends up as Rx * Ry * Rz. A point is turned about X first,
            // then Y, then Z. Reordering these lines gives a different orientation whenever more
            // than one angle is nonzero.
            Matrix t = Matrix.Identity;
            t *= Matrix.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(bodyXRot));
            t *= Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(bodyYRot));
            // Vector3.Backward is +Z, so a positive bodyZRot turns about the axis pointing toward
            // the viewer.
            t *= Matrix.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(bodyZRot));

            // The rotation comes before the translation, so the actor turns about its own origin
            // and is then moved to the start position. Swapping the two factors would swing the
            // position around the world origin.
            startingTransform = t *
            Matrix.CreateTranslation(startingPosition);

            // This constructor replaces the field initializer values with its own tuning. The
            // constructor without a PlayerIndex keeps the initializer values (stabMult 1000,
            // fallSpeed 200, dfTurn 0.6 and so on), so the two kinds of actor handle differently.
            stabMult = 2000;
            fallSpeed = 100f;
            // dfTurn is raised above dfStraight here (1.5 against 0.85), the same order as the
            // initializers (0.6 against 0.5).
            dfTurn = 1.5f;
            dfStraight = 0.85f;
            dfLerp = 0.3f;
            tLerp1 = 0.7f;
            tLerp2 = 0.7f;
            tMult = 500f;
            crossMult = 0.9f;
            bfError = 0.1f;
            // The turn range stays symmetric, ±0.35 here against ±1.25 by default, so left and
            // right turning keep equal limits.
            turnRateMin = -0.35f;
            turnRateMax = 0.35f;
            // Only softMult and erMult are set here. The arm variants softMultArms and erMultArms
            // keep their initializer values in both constructors.
            softMult = 200f;
            // This assigns the same 1.25 the initializer already gives, so erMult is 1.25 for both
            // constructors.
            erMult = 1.25f;
        }

        /// <summary>
        /// Initial constructor for the skateboarder
        /// </summary>
        /// <param name="StartingPosition"></param>
        /// <param name="StartingOrientation"></param>
        /// <param name="PlayerNumber"></param>
        public Actor(Vector3 StartingPosition, Vector3 StartingOrientation, int PlayerNumber)
        {
            // This follows the same player number rule as the other constructor: 0 or 2 gives 1,
            // anything else gives 0.
            playerNumber = PlayerNumber;
            if (playerNumber == 0 || playerNumber == 2)
            {
                playerNumber2 = 1;
            }
            else
            {
                playerNumber2 = 0;
            }
            // No start bounds are computed here, so startingPositionMin and startingPositionMax
            // stay zero whatever the menu state.
            startingPosition = StartingPosition;
            startingOrientation = StartingOrientation;

            bodyXTrans = startingPosition.X;
            bodyYTrans = startingPosition.Y;
            bodyZTrans = startingPosition.Z;
            bodyXRot = startingOrientation.X;
            bodyYRot = startingOrientation.Y;
            bodyZRot = startingOrientation.Z;

            // This builds the same X, then Y, then Z rotation order as the other constructor, so
            // both produce an identical startingTransform for the same arguments.
            Matrix t = Matrix.Identity;
            t *= Matrix.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(bodyXRot));
            t *= Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(bodyYRot));
            t *= Matrix.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(bodyZRot));

            startingTransform = t *
            Matrix.CreateTranslation(startingPosition);
        }
    }
}
