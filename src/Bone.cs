/*
 * Builds one body part of a player's ragdoll as a box in the shared Game1.bepu physics space and
 * reacts to that box's collisions. The constructor copies every setting into fields and then calls
 * CreateBone. For a bone with a parent, CreateBone also adds a ball-socket joint, a servo angular
 * motor and inactive swing and twist limits tied to the parent entity. Collision events drive the
 * rest: cBoneStart and cBoneEnd keep the ground-contact flags that Update turns into a sliding
 * state and play hit and grunt sounds once the player is dead, while cFallStart kills a living
 * player on a hard landing or a tree. Per-player state such as isDead and the shared hit and grunt
 * times lives in Game1.player[playerNumber], so all bones of one player throttle against the same
 * clocks.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarPoser
{
    /// <summary>
    /// Fields are public and read or written directly; bEntity and the constraints exist only once
    /// CreateBone has run, which the constructor does as its last step.
    /// </summary>
    public class Bone
    {
        public Boolean showBoxes;
        /// <summary>
        /// Index into the per-player Game1 arrays used below, such as player, the sndBodyHit sets,
        /// CloudParticles, pPart, hasStartedLevel and playerIndex.
        /// </summary>
        public int playerNumber;
        public String bName;
        public Vector3 bPosition;
        public Vector3 bScale;
        /// <summary>
        /// These feed the motor goal as yaw = bYRot, pitch = bXRot, roll = bZRot; the constructor
        /// never sets them, so they are still zero when CreateBone runs and the first goal is the
        /// identity rotation.
        /// </summary>
        public float bXRot;
        public float bYRot;
        public float bZRot;
        public int avatarBoneID;
        public int avatarParentBoneID;
        public String avatarBoneName;
        public String avatarParentBoneName;

        public BEPUphysics.Entities.Entity bEntity;
        /// <summary>
        /// CreateBone uses this to pick the joint limits and to decide which collision handlers to
        /// attach.
        /// </summary>
        public int bIndex;
        /// <summary>
        /// A value of -1 marks a root bone with no joint or motor; any other value requires
        /// bParentEntity to be a live entity before CreateBone runs.
        /// </summary>
        public int bParentIndex;
        public BEPUphysics.Entities.Entity bParentEntity;
        public float bMass;
        public float bBounciness;
        public float bKineticFriction;
        public float bStaticFriction;
        public int bTextureIndex;
        public BEPUphysics.CollisionRuleManagement.CollisionGroup bCollisionGroup;

        public Matrix startingOrientation;
        public Vector3 startingPosition;

        public BEPUphysics.Constraints.TwoEntity.Joints.BallSocketJoint bJoint;
        public Vector3 bJointPosition;
        public float bJointStiffness;
        public float bJointDampening;

        public BEPUphysics.Constraints.TwoEntity.Motors.AngularMotor bMotor;
        public float bMotorStiffness;
        public float bMotorDampening;
        public float bMotorSpeed;
        public Vector3 bMotorMin;
        public Vector3 bMotorMax;
        public Vector3 bMotorMinDead;
        public Vector3 bMotorMaxDead;
        public Vector3 bMin;
        public Vector3 bMax;
        /// <summary>
        /// Hold the servo's stiffness and damping as they stand after CreateBone has divided the
        /// library defaults.
        /// </summary>
        public float bMotorStiffnessO;
        public float bMotorDampeningO;
        public float bMotorSoftnessO;
        public float bMotorErrorO;

        /// <summary>
        /// Created only for child bones with bIndex from 1 to 16; for any other bone they stay
        /// null.
        /// </summary>
        public BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit sw;
        public BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit tw;
        public BEPUphysics.Constraints.TwoEntity.JointLimits.EllipseSwingLimit ew;

        /// <summary>
        /// isBoneOnGround follows contact, and lastIsBoneOnGround keeps a second
        /// InitialCollisionDetected from replaying sounds until CollisionEnded clears it.
        /// </summary>
        public bool isBoneOnGround = false;
        public bool lastIsBoneOnGround = false;
        public bool isSliding = false;
        /// <summary>
        /// timeSinceOnGround is zeroed when contact ends and then grows in Update while airborne,
        /// so at landing it holds the length of the last flight.
        /// </summary>
        public float timeOnGround;
        public float timeSinceOnGround;

        /// <summary>
        /// Both start at DateTime's default, the earliest representable time, so the first hit and
        /// grunt checks always see a large elapsed time and pass.
        /// </summary>
        public DateTime lastBoneHitTime = new DateTime();
        public DateTime lastBoneGruntTime = new DateTime();

        public Boolean hasPlayedThud = false;

        /// <summary>
        /// Each bone owns its own generator, used for choosing sounds and jittering pitch.
        /// </summary>
        Random r = new Random();

        /// <summary>
        /// Only copies arguments into fields; CreateBone runs last, so every value it reads,
        /// including ParentEntity when ParentIndex is not -1, must be passed here.
        /// </summary>
        public Bone(int PlayerNumber, String Name, Vector3 Position, Vector3 Scale, float Mass, int TextureIndex, int Index, int ParentIndex, BEPUphysics.Entities.Entity ParentEntity, float Bounciness, float KineticFriction, float StaticFriction, Vector3 JointPosition, float JointStiffness, float JointDampening, float MotorStiffness, float MotorDampening, float MotorSpeed, Vector3 MotorMin, Vector3 MotorMax, Vector3 MotorMinDead, Vector3 MotorMaxDead, int AvatarBoneID, String AvatarBoneName, int AvatarParentBoneID, String AvatarParentBoneName, BEPUphysics.CollisionRuleManagement.CollisionGroup BodyGroup)
        {
            playerNumber = PlayerNumber;
            bName = Name;
            bPosition = Position;
            bScale = Scale;
            bMass = Mass;
            bTextureIndex = TextureIndex;
            bIndex = Index;
            bParentIndex = ParentIndex;
            bParentEntity = ParentEntity;
            bBounciness = Bounciness;
            bKineticFriction = KineticFriction;
            bStaticFriction = StaticFriction;
            bJointPosition = JointPosition;
            bJointStiffness = JointStiffness;
            bJointDampening = JointDampening;
            bMotorStiffness = MotorStiffness;
            bMotorDampening = MotorDampening;
            bMotorSpeed = MotorSpeed;
            bMotorMin = MotorMin;
            bMotorMax = MotorMax;
            bMotorMinDead = MotorMinDead;
            bMotorMaxDead = MotorMaxDead;
            bCollisionGroup = BodyGroup;
            avatarBoneID = AvatarBoneID;
            avatarBoneName = AvatarBoneName;
            avatarParentBoneID = AvatarParentBoneID;
            avatarParentBoneName = AvatarParentBoneName;
            CreateBone();
        }

        /// <summary>
        /// Each call adds new objects to Game1.bepu.Space and replaces the references held in these
        /// fields.
        /// </summary>
        public void CreateBone()
        {
            if (bParentIndex == -1)
            {
                // Mass 0 selects the Box constructor without mass, which BEPUphysics makes
                // kinematic, so other bodies cannot push it. Both branches otherwise set the same
                // material values, the bone name as collision tag and the collision group.
                if (bMass == 0)
                {
                    bEntity = new BEPUphysics.Entities.Prefabs.Box(bPosition, bScale.X, bScale.Y, bScale.Z);
                    bEntity.Material.Bounciness = bBounciness;
                    bEntity.Material.StaticFriction = bStaticFriction;
                    bEntity.Material.KineticFriction = bKineticFriction;

                    bEntity.CollisionInformation.Tag = bName;
                    bEntity.CollisionInformation.CollisionRules.Group = bCollisionGroup;

                    Game1.bepu.Space.Add(bEntity);
                }
                else
                {
                    bEntity = new BEPUphysics.Entities.Prefabs.Box(bPosition, bScale.X, bScale.Y, bScale.Z, bMass);
                    bEntity.Material.Bounciness = bBounciness;
                    bEntity.Material.StaticFriction = bStaticFriction;
                    bEntity.Material.KineticFriction = bKineticFriction;

                    bEntity.CollisionInformation.Tag = bName;
                    bEntity.CollisionInformation.CollisionRules.Group = bCollisionGroup;

                    Game1.bepu.Space.Add(bEntity);
                }
                // Root bones always get the ground-contact handlers, whatever their index.
                bEntity.CollisionInformation.Events.InitialCollisionDetected +=
                    new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(cBoneStart);
                bEntity.CollisionInformation.Events.CollisionEnded +=
                    new BEPUphysics.Collidables.Events.CollisionEndedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(cBoneEnd);

            }
            else
            {
                if (bMass == 0)
                {
                    bEntity = new BEPUphysics.Entities.Prefabs.Box(bPosition, bScale.X, bScale.Y, bScale.Z);
                    bEntity.Material.Bounciness = bBounciness;
                    bEntity.Material.StaticFriction = bStaticFriction;
                    bEntity.Material.KineticFriction = bKineticFriction;

                    bEntity.CollisionInformation.Tag = bName;
                    bEntity.CollisionInformation.CollisionRules.Group = bCollisionGroup;

                    Game1.bepu.Space.Add(bEntity);
                }
                else
                {
                    bEntity = new BEPUphysics.Entities.Prefabs.Box(bPosition, bScale.X, bScale.Y, bScale.Z, bMass);
                    bEntity.Material.Bounciness = bBounciness;
                    bEntity.Material.StaticFriction = bStaticFriction;
                    bEntity.Material.KineticFriction = bKineticFriction;

                    bEntity.CollisionInformation.Tag = bName;
                    bEntity.CollisionInformation.CollisionRules.Group = bCollisionGroup;

                    Game1.bepu.Space.Add(bEntity);
                }

                // The joint anchor is the world point bJointPosition. Dividing the default spring
                // constants by 40 softens the joint so it can stretch, and cFallStart later reads
                // that stretch through bJoint.Error.
                bJoint = new BEPUphysics.Constraints.TwoEntity.Joints.BallSocketJoint(bEntity, bParentEntity, bJointPosition);
                bJoint.SpringSettings.DampingConstant /= 40;
                bJoint.SpringSettings.StiffnessConstant /= 40;
                Game1.bepu.Space.Add(bJoint);

                // Servo mode drives this bone's orientation relative to the parent toward Goal.
                // Stiffness is divided by 240 and damping by 40, so the spring pulling toward the
                // pose is weak and collisions can push the bone out of it.
                bMotor = new BEPUphysics.Constraints.TwoEntity.Motors.AngularMotor(bEntity, bParentEntity);
                bMotor.Settings.Mode = BEPUphysics.Constraints.TwoEntity.Motors.MotorMode.Servomechanism;
                bMotor.Settings.Servo.SpringSettings.DampingConstant /= 40;
                bMotor.Settings.Servo.SpringSettings.StiffnessConstant /= 240;
                bMotorDampeningO = bMotor.Settings.Servo.SpringSettings.DampingConstant;
                bMotorStiffnessO = bMotor.Settings.Servo.SpringSettings.StiffnessConstant;
                bMotor.Settings.Servo.Goal = Quaternion.CreateFromYawPitchRoll(bYRot, bXRot, bZRot);
                bMotor.IsActive = true;
                Game1.bepu.Space.Add(bMotor);

                // Limits are picked by index range. Indices 1–2 allow 40° of swing about the
                // parent's up axis and ±20° of twist; 3–4 tighten this to 20° and ±10°; 5–10 use
                // 40° and ±20° but take the swing axis from this bone's up vector; 11–16 allow 50°
                // of swing. All axes come from the orientations at creation time, every limit is
                // added to the space inactive, and a child with index 0 or above 16 gets none.
                if (bIndex >= 1 && bIndex <= 2)
                {
                    sw = new BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit(bEntity, bParentEntity, bParentEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(40));
                    sw.IsActive = false;
                    Game1.bepu.Space.Add(sw);
                    tw = new BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(-20), MathHelper.ToRadians(20));
                    tw.IsActive = false;
                    Game1.bepu.Space.Add(tw);
                }
                else if (bIndex >= 3 && bIndex <= 4)
                {
                    sw = new BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit(bEntity, bParentEntity, bParentEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(20));
                    sw.IsActive = false;
                    Game1.bepu.Space.Add(sw);
                    tw = new BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(-10), MathHelper.ToRadians(10));
                    tw.IsActive = false;
                    Game1.bepu.Space.Add(tw);
                }
                else if (bIndex >= 5 && bIndex <= 7)
                {
                    sw = new BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(40));
                    sw.IsActive = false;
                    Game1.bepu.Space.Add(sw);
                    tw = new BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(-20), MathHelper.ToRadians(20));
                    tw.IsActive = false;
                    Game1.bepu.Space.Add(tw);
                }
                else if (bIndex >= 8 && bIndex <= 10)
                {
                    sw = new BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(40));
                    sw.IsActive = false;
                    Game1.bepu.Space.Add(sw);
                    tw = new BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(-20), MathHelper.ToRadians(20));
                    tw.IsActive = false;
                    Game1.bepu.Space.Add(tw);
                }
                else if (bIndex >= 11 && bIndex <= 16)
                {
                    sw = new BEPUphysics.Constraints.TwoEntity.JointLimits.SwingLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(50));
                    sw.IsActive = false;
                    Game1.bepu.Space.Add(sw);
                    tw = new BEPUphysics.Constraints.TwoEntity.JointLimits.TwistLimit(bEntity, bParentEntity, bEntity.OrientationMatrix.Up, bParentEntity.OrientationMatrix.Up, MathHelper.ToRadians(-20), MathHelper.ToRadians(20));
                    tw.IsActive = false;
                    Game1.bepu.Space.Add(tw);
                }

                // Indices 1, 4, 6, 9, 12 and 15 track ground contact, and 2, 3, 4, 5, 8, 11 and 14
                // can trigger a fatal fall. Index 4 is in both lists and gets all three handlers.
                if (bIndex == 1 || bIndex == 4 || bIndex == 6 || bIndex == 9 || bIndex == 12 || bIndex == 15)
                {
                    bEntity.CollisionInformation.Events.InitialCollisionDetected +=
                    new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(cBoneStart);
                    bEntity.CollisionInformation.Events.CollisionEnded +=
                    new BEPUphysics.Collidables.Events.CollisionEndedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(cBoneEnd);
                }
                if (bIndex == 2 || bIndex == 3 || bIndex == 4 || bIndex == 5 || bIndex == 8 || bIndex == 11 || bIndex == 14)
                {
                    bEntity.CollisionInformation.Events.InitialCollisionDetected +=
                    new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(cFallStart);
                }
            }
        }

        /// <summary>
        /// Runs the timers only while the player is dead. Landing after a flight shorter than 0.5
        /// (in dt's units) sets isSliding, and staying airborne past 0.25 clears it. Example: a 0.1
        /// bounce never reaches 0.25, and on landing 0.1 &lt; 0.5 sets sliding; a 0.6 flight clears
        /// it at 0.25, and on landing 0.6 is not below 0.5, so it stays clear.
        /// </summary>
        public void Update(float dt)
        {
            if (Game1.player[playerNumber].isDead)
            {
                if (isBoneOnGround)
                {
                    timeOnGround += dt;
                    if (timeSinceOnGround < 0.5f)
                    {
                        isSliding = true;
                    }
                }
                else
                {
                    timeSinceOnGround += dt;
                    if (timeSinceOnGround > 0.25f)
                    {
                        isSliding = false;
                    }
                }
            }
        }

        /// <summary>
        /// MakeAlive and MakeDead only copy one of the two configured range pairs into bMin and
        /// bMax; whichever ran last decides which pair they hold.
        /// </summary>
        public void MakeAlive()
        {
            bMin = bMotorMin;
            bMax = bMotorMax;
        }
        public void MakeDead()
        {
            bMin = bMotorMinDead;
            bMax = bMotorMaxDead;
        }


        #region Collision Detection Code

        /// <summary>
        /// Event handler called when this bone starts touching another object.
        /// Plays impact and grunt sounds for a dead player and marks the bone as on the ground.
        /// </summary>
        /// <param name="sender">The reference to the object that generated the event.</param>
        /// <param name="other">The reference to the other object involved in the collision.</param>
        /// <param name="collisionPair">The reference to the CollidablePairHandler that generated the event.</param>

        public void cBoneStart(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler collisionPair)
        {
            // Any contact counts as ground, since other is not checked before this.
            isBoneOnGround = true;
            // Sounds are considered only on the first contact after a CollisionEnded; later
            // contacts while the bone is still touching skip both blocks.
            if (lastIsBoneOnGround == false)
            {
                TimeSpan timeSinceLastHit = DateTime.Now.Subtract(lastBoneHitTime);
                // Two throttles apply: this bone must not have hit within 250 ms, and no bone of
                // the player within 100 ms.
                if (timeSinceLastHit.TotalMilliseconds > 250.0)
                {
                    TimeSpan timeSinceLastGlobalHit = DateTime.Now.Subtract(Game1.player[playerNumber].lastGlobalBodyHitTime);
                    if (timeSinceLastGlobalHit.TotalMilliseconds > 100.0)
                    {
                        if (Game1.player[playerNumber].isDead == true)
                        {
                            // r.Next(0, 2) returns 0 or 1 and picks one of two hit sounds.
                            // landSpeed maps a speed of 0–100 onto 0–1: a speed of 40 gives 0.4
                            // and a volume of 0.7 × 0.4 = 0.28 times soundVolume. Pitch is
                            // jittered by up to ±0.25 and pan is 0.
                            Int32 bhSnd = r.Next(0, 2);
                            float landSpeed = MathHelper.Clamp(bEntity.LinearVelocity.Length(), 0, 100) / 100.0f;

                            // A sliding bone stays silent, but the timestamps below still advance,
                            // so its contact still restarts both throttle windows.
                            if (isSliding == false)
                            {
                                if (bhSnd == 0)
                                {
                                    Game1.sndBodyHit1[playerNumber].Play(0.7f * landSpeed * Game1.soundVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.5f, 0.0f);
                                }
                                else if (bhSnd == 1)
                                {
                                    Game1.sndBodyHit2[playerNumber].Play(0.7f * landSpeed * Game1.soundVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.5f, 0.0f);
                                }
                            }
                            // Dust appears only when the player's first bone moves faster than 30;
                            // it is placed at this bone's position and given a quarter of this
                            // bone's velocity.
                            if (Game1.player[playerNumber].Bones[0].bEntity.LinearVelocity.Length() > 30f)
                            {
                                Game1.CloudParticles[playerNumber].AddParticle(bEntity.Position, bEntity.LinearVelocity / 4);
                            }
                            // Timestamps are written only while the player is dead, so contacts
                            // made while alive never open a throttle window.
                            lastBoneHitTime = DateTime.Now;
                            Game1.player[playerNumber].lastGlobalBodyHitTime = DateTime.Now;
                        }
                    }
                }
            }
            if (lastIsBoneOnGround == false)
            {
                TimeSpan timeSinceLastGrunt = DateTime.Now.Subtract(lastBoneGruntTime);
                // Grunts are throttled to 1000 ms both per bone and across the player, and unlike
                // hits they ignore isSliding.
                if (timeSinceLastGrunt.TotalMilliseconds > 1000.0)
                {
                    TimeSpan timeSinceLastGlobalGrunt = DateTime.Now.Subtract(Game1.player[playerNumber].lastGlobalBodyGruntTime);
                    if (timeSinceLastGlobalGrunt.TotalMilliseconds > 1000.0)
                    {
                        if (Game1.player[playerNumber].isDead == true)
                        {
                            // r.Next(0, 8) yields 0–7, but only 0–2 play a sound, so about 3 in 8
                            // eligible landings grunt; the other 5 still update the grunt times
                            // and silence the next second.
                            Int32 bhSnd = r.Next(0, 8);
                            float landSpeed = MathHelper.Clamp(bEntity.LinearVelocity.Length(), 0, 100) / 100.0f;

                            // The voice set follows the avatar selected through playerIndex for
                            // this player. Grunt volume also scales by fGruntVolume, and pitch
                            // jitter is ±0.075.
                            if (Game1.avatars[(Int32)Game1.playerIndex[playerNumber]].isFemale == false)
                            {
                                if (bhSnd == 0)
                                {
                                    Game1.sndBodyHit3[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                                else if (bhSnd == 1)
                                {
                                    Game1.sndBodyHit4[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                                else if (bhSnd == 2)
                                {
                                    Game1.sndBodyHit5[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                            }
                            else
                            {
                                if (bhSnd == 0)
                                {
                                    Game1.sndBodyHit6[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                                else if (bhSnd == 1)
                                {
                                    Game1.sndBodyHit7[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                                else if (bhSnd == 2)
                                {
                                    Game1.sndBodyHit8[playerNumber].Play(landSpeed * Game1.soundVolume * Game1.fGruntVolume, 0.0f + ((float)r.NextDouble() - 0.5f) * 0.15f, 0.0f);
                                }
                            }
                            lastBoneGruntTime = DateTime.Now;
                            Game1.player[playerNumber].lastGlobalBodyGruntTime = DateTime.Now;
                        }

                    }



                }
            }
            // Set only after the checks above, so they can see whether this contact is the first
            // one.
            lastIsBoneOnGround = true;
            if (Game1.splashScreens != null)
            {
                // Plays the splash-screen explosion once, when a bone touches the gboxes group
                // while fadeDir2 is not -1; hasPlayedExplosion blocks repeats.
                if (other.CollisionRules.Group == Game1.splashScreens.gboxes && Game1.splashScreens.hasPlayedExplosion == false && Game1.splashScreens.fadeDir2 != -1.0f)
                {
                    Game1.splashScreens.snd2I.Play();
                    Game1.splashScreens.hasPlayedExplosion = true;
                }
            }
            // Set on every contact, whether or not a sound played.
            hasPlayedThud = true;
        }

        /// <summary>
        /// Any one pair ending clears all ground state, even if other contacts on this bone remain,
        /// so the next contact counts as a fresh landing.
        /// </summary>
        public void cBoneEnd(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler collisionPair)
        {
            isBoneOnGround = false;
            timeSinceOnGround = 0;
            timeOnGround = 0;
            lastIsBoneOnGround = false;
        }

        /// <summary>
        /// Only child bones subscribe this handler, so bJoint exists here. With terrain loaded, a
        /// terrain hit kills a living player in a started level only if the first bone is faster
        /// than fallSpeed and this joint is stretched beyond bfError, while touching the trees
        /// group kills regardless of speed. Without terrain, any contact is tested against the same
        /// speed and stretch thresholds.
        /// </summary>
        public void cFallStart(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler collisionPair)
        {
            if (Game1.gameTerrain != null)
            {
                if (other.CollisionRules.Group == Game1.gameTerrain.gTerrain && Game1.hasStartedLevel[playerNumber] == true && Game1.player[playerNumber].isDead == false)
                {
                    if (Game1.player[playerNumber].Bones[0].bEntity.LinearVelocity.Length() > Game1.player[playerNumber].fallSpeed)
                    {
                        if (bJoint.Error.Length() > Game1.player[playerNumber].bfError)
                        {
                            // isDead is set before FallAndDie, so the isDead checks in later
                            // events for this player fail and the death fires once; pPart records
                            // the name of the bone that caused it.
                            Game1.player[playerNumber].isDead = true;
                            Game1.player[playerNumber].FallAndDie();
                            Game1.pPart[playerNumber] = bName;

                        }
                    }
                }
                if (other.CollisionRules.Group == Game1.gTrees && Game1.hasStartedLevel[playerNumber] == true && Game1.player[playerNumber].isDead == false)
                {
                    Game1.player[playerNumber].isDead = true;
                    Game1.player[playerNumber].FallAndDie();
                    Game1.pPart[playerNumber] = bName;

                }
            }
            else
            {
                if (Game1.player[playerNumber].isDead == false)
                {
                    if (Game1.player[playerNumber].Bones[0].bEntity.LinearVelocity.Length() > Game1.player[playerNumber].fallSpeed)
                    {
                        if (bJoint.Error.Length() > Game1.player[playerNumber].bfError)
                        {
                            Game1.player[playerNumber].isDead = true;
                            Game1.player[playerNumber].FallAndDie();
                            Game1.pPart[playerNumber] = bName;
                        }
                    }
                }
            }

        }
        #endregion

        #region Dispose Method

        /// <summary>
        /// Empty: the entity, joint, motor and limits remain in Game1.bepu.Space after this is
        /// called.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
