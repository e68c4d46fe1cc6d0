/*
 * Builds one player's ragdoll out of BEPUphysics boxes and mounts it on a four-wheeled board
 * vehicle, then prepares the effect used to draw the board's wheel. Every box size and angle range
 * is scaled from the avatar height h. Each Bone is built against a parent that must already be in
 * Bones, so list order is also the bone index that the joint-basis, motor-tuning and board code
 * look up later. After the bases are set and the motors tuned, the space is stepped thirty times
 * to settle; the board is then placed under the settled right foot, welded to both feet and held
 * by servos, and once the menu is done it is pinned to the ground found by a downward ray. The
 * motors, vehicle, board and start poses written here are fields of the partial Actor, so the rest
 * of the class works with what this method leaves behind.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BEPUphysics;
using BEPUphysics.Constraints;
using BEPUphysics.Constraints.SingleEntity;
using BEPUphysics.Constraints.SolverGroups;
using BEPUphysics.Constraints.TwoEntity;
using BEPUphysics.Constraints.TwoEntity.Motors;
using BEPUphysics.Constraints.TwoEntity.Joints;
using BEPUphysics.Constraints.TwoEntity.JointLimits;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;
using BEPUphysics.ResourceManagement;
using BEPUphysics.Vehicle;


#endregion //Using Directives

namespace AvatarPoser
{
    public partial class Actor
    {
        /// <summary>
        /// Reads fields that must be set before the call: playerNumber, startingPosition,
        /// addFingers, the softness and error multipliers and the terrain-spring settings.
        /// Game1.avatars or Game1.menuAvatar, Game1.gBody and Game1.bepu must already exist for
        /// this player. Bones is expected to be empty on entry, because the code indexes it from 0
        /// and counts positions from 0.
        /// </summary>
        public void CreateActor() {

            #region Create Avatar Limbs

            // Player number 2 takes its height from the menu avatar. Every other player number
            // indexes Game1.avatars directly.
            if (playerNumber != 2) {
                // playerNumber indexes Game1.avatars here and Game1.gBody on every Bone below, so
                // a number outside those arrays throws before any physics object is made.
                h = Game1.avatars[playerNumber].avatarHeight;
            }
            else {
                // Only avatarHeight is read from the menu avatar; the bones' collision group still
                // comes from Game1.gBody[2].
                h = Game1.menuAvatar.avatarHeight;
            }

            // Every segment size is a fraction of the avatar height h. With h = 2, the whole body
            // is 1.7 × 0.8 × 1.0.
            Vector3 cubeSize0 = new Vector3(0.85f, 0.4f, 0.5f) * h;       //Whole body
            // Every bone gets two range pairs, each a lower vector followed by an upper vector.
            // For the lower back both pairs are the same ±35, ±65, ±45 set, so the Bone receives
            // one range twice.
            Vector3 cubeSize1 = new Vector3(0.75f, 0.45f, 0.5f) * h;      //Lower back
            Vector3 m11 = ToRads(-35, -65, -45);  //Lower back
            Vector3 m12 = ToRads(35, 65, 45);     //Lower back
            Vector3 m21 = ToRads(-35, -65, -45);  //Lower back
            Vector3 m22 = ToRads(35, 65, 45);     //Lower back

            // The upper back keeps the ±35 first axis but allows less on the others, ±40 and ±25
            // against the lower back's ±65 and ±45, so most twist and side bend comes from the
            // lower joint.
            Vector3 cubeSize2 = new Vector3(0.75f, 0.7f, 0.5f) * h;     //Upper back
            Vector3 m31 = ToRads(-35, -40, -25);  //Upper back
            Vector3 m32 = ToRads(35, 40, 25);     //Upper back
            Vector3 m41 = ToRads(-35, -40, -25);  //Upper back
            Vector3 m42 = ToRads(35, 40, 25);     //Upper back

            // The neck is the first bone whose two pairs differ: the first pair runs -15 to 30 on
            // its first axis and the second -35 to 35, while the other two axes match at ±20.
            Vector3 cubeSize3 = new Vector3(0.25f, 0.22f, 0.25f) * h;    //Neck
            Vector3 m51 = ToRads(-15, -20, -20);  //Neck
            Vector3 m52 = ToRads(30, 20, 20);     //Neck
            Vector3 m61 = ToRads(-35, -20, -20);  //Neck
            Vector3 m62 = ToRads(35, 20, 20);     //Neck

            // The head box is a cube of 0.75h on each side, so with h = 2 it is 1.5 wide, tall and
            // deep. Its pairs again differ on the first axis: -45 to 30 against -35 to 35.
            Vector3 cubeSize4 = new Vector3(0.75f, 0.75f, 0.75f) * h;   //Head
            Vector3 m71 = ToRads(-45, -30, -45);  //Head
            Vector3 m72 = ToRads(30, 30, 45);     //Head
            Vector3 m81 = ToRads(-35, -30, -45);  //Head
            Vector3 m82 = ToRads(35, 30, 45);     //Head

            // Arm segments are long along X because they are laid out sideways from the torso. The
            // upper arm's ranges are lopsided, -175 to 75, -20 to 120 and -100 to 95, and the left
            // arm below mirrors them.
            Vector3 cubeSize5 = new Vector3(0.8f, 0.25f, 0.25f) * h;    //Upper right arm
            Vector3 m91 = ToRads(-175, -20, -100);//Upper right arm
            Vector3 m92 = ToRads(75, 120, 95);    //Upper right arm
            Vector3 mA1 = ToRads(-175, -20, -100);//Upper right arm
            Vector3 mA2 = ToRads(75, 120, 95);    //Upper right arm

            // The lower arm's second axis runs -130 to 5, almost all on one side, while its third
            // axis is held to ±5.
            Vector3 cubeSize6 = new Vector3(0.5f, 0.2f, 0.2f) * h;      //Lower right arm
            Vector3 mB1 = ToRads(-65, -130, -5);   //Lower right arm
            Vector3 mB2 = ToRads(45, 5, 5);        //Lower right arm
            Vector3 mC1 = ToRads(-65, -130, -5);   //Lower right arm
            Vector3 mC2 = ToRads(45, 5, 5);        //Lower right arm

            // The hands differ by side only in the third axis: -80 to 45 here, -45 to 80 on the
            // left.
            Vector3 cubeSize7 = new Vector3(0.35f, 0.12f, 0.275f) * h;  //Right hand
            Vector3 mD1 = ToRads(-80, -40, -80);  //Right hand
            Vector3 mD2 = ToRads(40, 40, 45);        //Right hand
            Vector3 mE1 = ToRads(-80, -40, -80);  //Right hand
            Vector3 mE2 = ToRads(40, 40, 45);        //Right hand

            // Mirroring the right arm negates and swaps the ends of the second and third axes:
            // -20..120 becomes -120..20 and -100..95 becomes -95..100. The first axis, -175..75,
            // is the same on both sides.
            Vector3 cubeSize8 = new Vector3(0.8f, 0.25f, 0.25f) * h;    //Upper left arm
            Vector3 mF1 = ToRads(-175, -120, -95);//Upper left arm
            Vector3 mF2 = ToRads(75, 20, 100);   //Upper left arm
            Vector3 mG1 = ToRads(-175, -120, -95);//Upper left arm
            Vector3 mG2 = ToRads(75, 20, 100);   //Upper left arm

            // The same mirroring turns the right forearm's -130..5 on the second axis into -5..130
            // here.
            Vector3 cubeSize9 = new Vector3(0.5f, 0.2f, 0.2f) * h;      //Lower left arm
            Vector3 mH1 = ToRads(-65, -5, -5);     //Lower left arm
            Vector3 mH2 = ToRads(45, 130, 5);      //Lower left arm
            Vector3 mI1 = ToRads(-65, -5, -5);     //Lower left arm
            Vector3 mI2 = ToRads(45, 130, 5);      //Lower left arm

            Vector3 cubeSizeA = new Vector3(0.35f, 0.12f, 0.275f) * h;  //Left hand
            Vector3 mJ1 = ToRads(-80, -40, -45);  //Left hand
            Vector3 mJ2 = ToRads(40, 40, 80);        //Left hand
            Vector3 mK1 = ToRads(-80, -40, -45);  //Left hand
            Vector3 mK2 = ToRads(40, 40, 80);        //Left hand

            // Leg segments are long along Y. Unlike the arms, the left leg below copies these
            // ranges without mirroring, so both hips use -135..55, ±60 and ±40.
            Vector3 cubeSizeB = new Vector3(0.42f, 0.92f, 0.42f) * h;    //Upper right leg
            Vector3 mL1 = ToRads(-135, -60, -40);  //Upper right leg
            Vector3 mL2 = ToRads(55, 60, 40);      //Upper right leg
            Vector3 mM1 = ToRads(-135, -60, -40);  //Upper right leg
            Vector3 mM2 = ToRads(55, 60, 40);      //Upper right leg

            // The knee's first axis runs -70 to 95, the widest of its three; the others are held
            // to ±10 and ±20.
            Vector3 cubeSizeC = new Vector3(0.4f, 0.91f, 0.4f) * h;    //Lower right leg
            Vector3 mN1 = ToRads(-70, -10, -20);   //Lower right leg
            Vector3 mN2 = ToRads(95, 10, 20);      //Lower right leg
            Vector3 mO1 = ToRads(-70, -10, -20);   //Lower right leg
            Vector3 mO2 = ToRads(95, 10, 20);      //Lower right leg

            // The foot is long along Z, 0.8h, the only limb box laid out front to back, and its
            // ranges are a symmetric ±60 on all three axes.
            Vector3 cubeSizeD = new Vector3(0.4f, 0.26f, 0.8f) * h;    //Right foot
            Vector3 mP1 = ToRads(-60, -60, -60);   //Right foot
            Vector3 mP2 = ToRads(60, 60, 60);      //Right foot
            Vector3 mQ1 = ToRads(-60, -60, -60);   //Right foot
            Vector3 mQ2 = ToRads(60, 60, 60);      //Right foot
            
            
            Vector3 cubeSizeE = new Vector3(0.42f, 0.92f, 0.42f) * h;    //Upper left leg
            Vector3 mR1 = ToRads(-135, -60, -40);  //Upper left leg
            Vector3 mR2 = ToRads(55, 60, 40);      //Upper left leg
            Vector3 mS1 = ToRads(-135, -60, -40);  //Upper left leg
            Vector3 mS2 = ToRads(55, 60, 40);      //Upper left leg

            // The lower leg is 0.91h tall, just under the upper leg's 0.92h, with the same ranges
            // as the right side.
            Vector3 cubeSizeF = new Vector3(0.4f, 0.91f, 0.4f) * h;    //Lower left leg
            Vector3 mT1 = ToRads(-70, -10, -20);   //Lower left leg
            Vector3 mT2 = ToRads(95, 10, 20);      //Lower left leg
            Vector3 mU1 = ToRads(-70, -10, -20);   //Lower left leg
            Vector3 mU2 = ToRads(95, 10, 20);      //Lower left leg

            Vector3 cubeSizeG = new Vector3(0.4f, 0.26f, 0.8f) * h;    //Left foot
            Vector3 mV1 = ToRads(-60, -60, -60);   //Left foot
            Vector3 mV2 = ToRads(60, 60, 60);      //Left foot
            Vector3 mW1 = ToRads(-60, -60, -60);   //Left foot
            Vector3 mW2 = ToRads(60, 60, 60);      //Left foot

            // Each finger segment has a single range pair, passed to its Bone twice where the
            // limbs pass two pairs. Only the X length varies between segments; every segment is
            // 0.1h in Y and Z.
            Vector3 cubeSize10 = new Vector3(0.16f, 0.1f, 0.1f) * h;    //Fingers
            Vector3 m1k1 = ToRads(-5, -25, -45);
            Vector3 m1k2 = ToRads(5, 25, 85);

            // The second and third segments hold the first two axes to ±5 and put nearly all
            // motion on the third: up to 100 on the middle segment and 45 on the tip.
            Vector3 cubeSize11 = new Vector3(0.15f, 0.1f, 0.1f) * h;
            Vector3 m1r1 = ToRads(-5, -5, -10);
            Vector3 m1r2 = ToRads(5, 5, 100);

            Vector3 cubeSize12 = new Vector3(0.12f, 0.1f, 0.1f) * h;
            Vector3 m1s1 = ToRads(-5, -5, -20);
            Vector3 m1s2 = ToRads(5, 5, 45);

            // Finger lengths taper from base to tip, here 0.17h, 0.16h and 0.13h, and the ranges
            // repeat the first finger's pattern.
            Vector3 cubeSize12a = new Vector3(0.17f, 0.1f, 0.1f) * h;   //Fingers
            Vector3 m12a1 = ToRads(-5, -25, -45);
            Vector3 m12a2 = ToRads(5, 25, 85);

            Vector3 cubeSize12b = new Vector3(0.16f, 0.1f, 0.1f) * h;
            Vector3 m12b1 = ToRads(-5, -5, -10);
            Vector3 m12b2 = ToRads(5, 5, 100);

            Vector3 cubeSize12c = new Vector3(0.13f, 0.1f, 0.1f) * h;
            Vector3 m12c1 = ToRads(-5, -5, -20);
            Vector3 m12c2 = ToRads(5, 5, 45);

            Vector3 cubeSize13 = new Vector3(0.165f, 0.1f, 0.1f) * h;   //Fingers
            Vector3 m1t1 = ToRads(-5, -25, -45);
            Vector3 m1t2 = ToRads(5, 25, 85);

            Vector3 cubeSize14 = new Vector3(0.155f, 0.1f, 0.1f) * h;
            Vector3 m1u1 = ToRads(-5, -5, -10);
            Vector3 m1u2 = ToRads(5, 5, 100);

            Vector3 cubeSize15 = new Vector3(0.125f, 0.1f, 0.1f) * h;
            Vector3 m1v1 = ToRads(-5, -5, -20);
            Vector3 m1v2 = ToRads(5, 5, 45);

            Vector3 cubeSize16 = new Vector3(0.135f, 0.1f, 0.1f) * h;   //Fingers
            Vector3 m1w1 = ToRads(-5, -25, -45);
            Vector3 m1w2 = ToRads(5, 25, 85);

            Vector3 cubeSize17 = new Vector3(0.115f, 0.1f, 0.1f) * h;
            Vector3 m1x1 = ToRads(-5, -5, -10);
            Vector3 m1x2 = ToRads(5, 5, 100);

            Vector3 cubeSize18 = new Vector3(0.1f, 0.1f, 0.1f) * h;
            Vector3 m1y1 = ToRads(-5, -5, -20);
            Vector3 m1y2 = ToRads(5, 5, 45);

            // The thumb's base segment is about twice a finger base's length, 0.3h. Its ranges
            // open the first axis to ±15 and the second to -35..15, against the fingers' ±5 and
            // ±25.
            Vector3 cubeSize19 = new Vector3(0.3f, 0.1f, 0.1f) * h;     //Fingers
            Vector3 m1z1 = ToRads(-15, -35, -15);
            Vector3 m1z2 = ToRads(15, 15, 40);

            Vector3 cubeSize20 = new Vector3(0.15f, 0.1f, 0.1f) * h;
            Vector3 m201 = ToRads(-25, -15, -20);
            Vector3 m202 = ToRads(25, 25, 50);

            Vector3 cubeSize21 = new Vector3(0.12f, 0.1f, 0.1f) * h;
            Vector3 m211 = ToRads(-5, -15, -20);
            Vector3 m212 = ToRads(5, 25, 45);

            // Left-hand fingers reuse the right-hand sizes in the same order, but their third-axis
            // ranges are negated and swapped, so -45..85 on the right becomes -85..45 here.
            Vector3 cubeSize22 = new Vector3(0.16f, 0.1f, 0.1f) * h;    //Fingers
            Vector3 m221 = ToRads(-5, -25, -85);
            Vector3 m222 = ToRads(5, 25, 45);

            Vector3 cubeSize23 = new Vector3(0.15f, 0.1f, 0.1f) * h;
            Vector3 m231 = ToRads(-5, -5, -100);
            Vector3 m232 = ToRads(5, 5, 10);

            Vector3 cubeSize24 = new Vector3(0.12f, 0.1f, 0.1f) * h;
            Vector3 m241 = ToRads(-5, -5, -45);
            Vector3 m242 = ToRads(5, 5, 20);

            Vector3 cubeSize25 = new Vector3(0.17f, 0.1f, 0.1f) * h;    //Fingers
            Vector3 m251 = ToRads(-5, -25, -85);
            Vector3 m252 = ToRads(5, 25, 45);

            Vector3 cubeSize26 = new Vector3(0.16f, 0.1f, 0.1f) * h;
            Vector3 m261 = ToRads(-5, -5, -100);
            Vector3 m262 = ToRads(5, 5, 10);

            Vector3 cubeSize27 = new Vector3(0.13f, 0.1f, 0.1f) * h;
            Vector3 m271 = ToRads(-5, -5, -45);
            Vector3 m272 = ToRads(5, 5, 20);

            Vector3 cubeSize28 = new Vector3(0.165f, 0.1f, 0.1f) * h;   //Fingers
            Vector3 m281 = ToRads(-5, -25, -85);
            Vector3 m282 = ToRads(5, 25, 45);

            Vector3 cubeSize29 = new Vector3(0.155f, 0.1f, 0.1f) * h;
            Vector3 m291 = ToRads(-5, -5, -100);
            Vector3 m292 = ToRads(5, 5, 10);

            Vector3 cubeSize30 = new Vector3(0.125f, 0.1f, 0.1f) * h;
            Vector3 m301 = ToRads(-5, -5, -45);
            Vector3 m302 = ToRads(5, 5, 20);

            Vector3 cubeSize31 = new Vector3(0.135f, 0.1f, 0.1f) * h;   //Fingers
            Vector3 m311 = ToRads(-5, -25, -85);
            Vector3 m312 = ToRads(5, 25, 45);

            Vector3 cubeSize32 = new Vector3(0.115f, 0.1f, 0.1f) * h;
            Vector3 m321 = ToRads(-5, -5, -100);
            Vector3 m322 = ToRads(5, 5, 10);

            Vector3 cubeSize33 = new Vector3(0.1f, 0.1f, 0.1f) * h;
            Vector3 m331 = ToRads(-5, -5, -45);
            Vector3 m332 = ToRads(5, 5, 20);

            // Both the second and third axes of the left thumb are negated and swapped from the
            // right thumb: -35..15 becomes -15..35 and -15..40 becomes -40..15.
            Vector3 cubeSize34 = new Vector3(0.3f, 0.1f, 0.1f) * h;     //Fingers
            Vector3 m341 = ToRads(-15, -15, -40);
            Vector3 m342 = ToRads(15, 35, 15);

            Vector3 cubeSize35 = new Vector3(0.15f, 0.1f, 0.1f) * h;
            Vector3 m351 = ToRads(-25, -25, -50);
            Vector3 m352 = ToRads(25, 15, 20);

            Vector3 cubeSize36 = new Vector3(0.12f, 0.1f, 0.1f) * h;
            Vector3 m361 = ToRads(-5, -25, -45);
            Vector3 m362 = ToRads(5, 15, 20);

            // b is reused for every bone, and each instance is kept only through Bones.Add.
            Bone b;

            //Fixed Variables
            float mScalar = 0.05f; //Mass scalar for bone masses
            // Finger mass scale. Multiplied by 4, 2 and 1 per segment below.
            float fScalar = 0.005f;//Finger scalar
            // z, y and x go to every Bone, root included, in the order z, y, x.
            float x = 0.05f; //Erp
            float y = 0.05f; //Softness
            float z = 0.0f;
            // iThreshold and p are passed unchanged to every Bone except the root, which takes 0
            // in their places.
            float iThreshold = 1E-10f; //Inverse inertia threshold
            float p = 0.1f;
            // mS and bS are the spring pair given to torso, arm and leg bones. The fingers get fS
            // and fb instead, 40 and 10 times smaller.
            float mS = 200000f;    //bone motor spring
            float bS = 20000f;
            float fS = 5000f;      //motor spring finger
            float fb = 2000f;      //motor damping finger
            // Passed unchanged to every non-root bone; the root gets 0 in this position.
            float sMotorErrorClampingFactor = 2f;
            // l = 4 is the one tuning value every Bone, root included, receives unchanged.
            int l = 4;
            // rBreak and rLeg divide mS. At 1.0 the spine, arm and leg springs all stay at 200000.
            float rBreak = 1.0f;
            // rLeg divides mS only for indices 11 to 16 and rBreak for the rest of the body; the
            // fingers take fS directly and use neither.
            float rLeg = 1.0f;
 
            // These indices are positions in Bones, and they hold only because the Bones.Add calls
            // below run in the same order. Inserting a bone anywhere but the end shifts every
            // later index, so the Bones[b_...] lookups in the basis and board code would reach the
            // wrong bone.
            int b_Zero = 0;   //Enum index of whole body bone
            int b_Lower_Back = 1;   //Lower back
            int b_Upper_Back = 2;   //Upper back
            int b_Neck = 3;   //Neck
            int b_Head = 4;   //Head
            int b_Upper_Right_Arm = 5;   //Upper right arm
            int b_Lower_Right_Arm = 6;   //Lower right arm
            int b_Right_Hand = 7;             //Right hand
            int b_Upper_Left_Arm = 8;   //Upper left arm
            int b_Lower_Left_Arm = 9;   //Lower left arm
            int b_Left_Hand = 10;             //Left hand
            int b_Upper_Right_Leg = 11; //Right leg
            int b_Lower_Right_Leg = 12; //Right lower leg
            int b_Right_Foot = 13;            //Right foot
            int b_Upper_Left_Leg = 14; //Left leg
            int b_Lower_Left_Leg = 15; //Left Lower leg
            int b_Left_Foot = 16;             //Left foot
            // Indices 17 to 46 exist only when addFingers is true; otherwise Bones stops at 17
            // entries and these constants go unused.
            int b_Right_Finger_1_Segment_1 = 17;
            int b_Right_Finger_1_Segment_2 = 18;
            int b_Right_Finger_1_Segment_3 = 19;
            int b_Right_Finger_2_Segment_1 = 20;
            int b_Right_Finger_2_Segment_2 = 21;
            int b_Right_Finger_2_Segment_3 = 22;
            int b_Right_Finger_3_Segment_1 = 23;
            int b_Right_Finger_3_Segment_2 = 24;
            int b_Right_Finger_3_Segment_3 = 25;
            int b_Right_Finger_4_Segment_1 = 26;
            int b_Right_Finger_4_Segment_2 = 27;
            int b_Right_Finger_4_Segment_3 = 28;
            int b_Right_Thumb_Segment_1 = 29;
            int b_Right_Thumb_Segment_2 = 30;
            int b_Right_Thumb_Segment_3 = 31;
            int b_Left_Finger_1_Segment_1 = 32;
            int b_Left_Finger_1_Segment_2 = 33;
            int b_Left_Finger_1_Segment_3 = 34;
            int b_Left_Finger_2_Segment_1 = 35;
            int b_Left_Finger_2_Segment_2 = 36;
            int b_Left_Finger_2_Segment_3 = 37;
            int b_Left_Finger_3_Segment_1 = 38;
            int b_Left_Finger_3_Segment_2 = 39;
            int b_Left_Finger_3_Segment_3 = 40;
            int b_Left_Finger_4_Segment_1 = 41;
            int b_Left_Finger_4_Segment_2 = 42;
            int b_Left_Finger_4_Segment_3 = 43;
            int b_Left_Thumb_Segment_1 = 44;
            int b_Left_Thumb_Segment_2 = 45;
            int b_Left_Thumb_Segment_3 = 46;

            #region Bones
            //Pelvis
            b = new Bone(playerNumber, "Whole Body", Vector3.Up * 0 + startingPosition, cubeSize0, mScalar * 1, l, b_Zero, -1, nullEntity, z, y, x, Vector3.Zero, 0, 0, 0, 0, 0, Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, 0, "Root", -1, "", Game1.gBody[playerNumber]);
            // Bones are added in index order. Later constructors read Bones[n].bEntity, so each
            // parent must already be in the list.
            Bones.Add(b);
            //Lower back

            b = new Bone(playerNumber, "Lower Back", Bones[0].bEntity.Position + Vector3.Up * (cubeSize0.Y / 2 + cubeSize1.Y / 2), cubeSize1, mScalar * 1.5f, l, b_Lower_Back, 0, Bones[0].bEntity, z, y, x, Bones[0].bEntity.Position + Vector3.Up * cubeSize0.Y / 2, iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, m11, m12, m21, m22, 1, "BackLower", 0, "Root", Game1.gBody[playerNumber]);
            // The lower back sits on top of the root: its centre is raised by half of each box's
            // height, 0.4 + 0.45 = 0.85 with h = 2. Its joint anchor is the root's top face, 0.4
            // above the root centre, where the two boxes touch.
            Bones.Add(b);
            //Upper back 
            b = new Bone(playerNumber, "Upper Back", Bones[1].bEntity.Position + Vector3.Up * (cubeSize1.Y / 2 + cubeSize2.Y / 2), cubeSize2, mScalar * 2f, l, b_Upper_Back, 1, Bones[1].bEntity, z, y, x, Bones[1].bEntity.Position + Vector3.Up * cubeSize1.Y / 2, iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, m31, m32, m41, m42, 5, "BackUpper", 1, "BackLower", Game1.gBody[playerNumber]);
            // The upper back has mass factor mScalar * 2, the largest in the body, and it is the
            // bone the linear servo holds in place further down.
            Bones.Add(b);
            //Neck
            b = new Bone(playerNumber, "Neck", Bones[2].bEntity.Position + Vector3.Up * (cubeSize2.Y / 2 + cubeSize3.Y / 2), cubeSize3, mScalar * 0.5f, l, b_Neck, 2, Bones[2].bEntity, z, y, x, Bones[2].bEntity.Position + Vector3.Up * cubeSize2.Y / 2, iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, m51, m52, m61, m62, 14, "Neck", 5, "BackUpper", Game1.gBody[playerNumber]);
            // The neck stacks by the same rule, half its parent's height plus half its own, so
            // with h = 2 it sits 0.7 + 0.22 = 0.92 above the upper back.
            Bones.Add(b);
            //Head
            b = new Bone(playerNumber, "Head", Bones[3].bEntity.Position + Vector3.Up * (cubeSize3.Y / 2 + cubeSize4.Y / 2), cubeSize4, mScalar * 1.5f, l, b_Head, 3, Bones[3].bEntity, z, y, x, Bones[3].bEntity.Position + Vector3.Up * cubeSize3.Y / 2, iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, m71, m72, m81, m82, 19, "Head", 14, "Neck", Game1.gBody[playerNumber]);
            // The head stacks on the neck the same way and has mass factor 1.5, three times the
            // neck's 0.5.
            Bones.Add(b);
            //R Upper Arm
            b = new Bone(playerNumber, "Upper Right Arm", Bones[2].bEntity.Position + Vector3.Up * (cubeSize2.Y / 2 - cubeSize5.Y * 1.05f) + Vector3.Right * (cubeSize2.X / 2 + cubeSize5.X / 2) + Vector3.Backward * (cubeSize2.Z / 2.3f - cubeSize5.Z / 2), cubeSize5, mScalar * 0.5f, l, b_Upper_Right_Arm, 2, Bones[2].bEntity, z, y, x, Bones[2].bEntity.Position + Vector3.Up * (cubeSize2.Y / 2 - cubeSize5.Y * 1.05f) + Vector3.Right * (cubeSize2.X / 2) + Vector3.Backward * (cubeSize2.Z / 2.3f - cubeSize5.Z / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, m91, m92, mA1, mA2, 22, "ShoulderRight", 16, "CollarRight", Game1.gBody[playerNumber]);
            // The upper arm hangs from the upper back's side. Its centre drops from the torso top
            // by 1.05 arm thicknesses and moves out by half of each box's width, and with h = 1
            // the Backward term is 0.5/2.3 - 0.125 ≈ 0.092. The anchor uses the same Up and
            // Backward terms but only the torso's half width, so it lies on the torso's side face.
            Bones.Add(b);
            //R Lower Arm
            b = new Bone(playerNumber, "Lower Right Arm", Bones[5].bEntity.Position + Vector3.Up * (cubeSize5.Y / 2.5f - cubeSize6.Y / 2) + Vector3.Right * (cubeSize5.X / 2 + cubeSize6.X / 2), cubeSize6, mScalar * 0.5f, l, b_Lower_Right_Arm, 5, Bones[5].bEntity, z, y, x, Bones[5].bEntity.Position + Vector3.Up * (cubeSize5.Y / 2.5f - cubeSize6.Y / 2) + Vector3.Right * (cubeSize5.X / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, mB1, mB2, mC1, mC2, 28, "ElbowRight", 22, "ShoulderRight", Game1.gBody[playerNumber]);
            // With h = 1 the Up term is 0.25/2.5 - 0.2/2 = 0.1 - 0.1 = 0, so the forearm is level
            // with the upper arm's centre and sits out by 0.4 + 0.25 = 0.65. Its anchor is the
            // upper arm's outer end.
            Bones.Add(b);
            //R Hand
            b = new Bone(playerNumber, "Right Hand", Bones[6].bEntity.Position + Vector3.Up * (-cubeSize6.Y / 2 + cubeSize7.Y / 2) + Vector3.Right * (cubeSize6.X / 2 + cubeSize7.X / 2), cubeSize7, mScalar * 0.5f, l, b_Right_Hand, 6, Bones[6].bEntity, z, y, x, Bones[6].bEntity.Position + Vector3.Up * (-cubeSize6.Y / 2 + cubeSize7.Y / 2) + Vector3.Right * (cubeSize6.X / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, mD1, mD2, mE1, mE2, 36, "WristRight", 28, "ElbowRight", Game1.gBody[playerNumber]);
            // The hand's Up term is -0.2/2 + 0.12/2 = -0.04 at h = 1, which brings the hand's
            // bottom face level with the forearm's bottom face.
            Bones.Add(b);
            //L Upper Arm
            b = new Bone(playerNumber, "Upper Left Arm", Bones[2].bEntity.Position + Vector3.Up * (cubeSize2.Y / 2 - cubeSize8.Y * 1.05f) + Vector3.Left * (cubeSize2.X / 2 + cubeSize8.X / 2) + Vector3.Backward * (cubeSize2.Z / 2.3f - cubeSize8.Z / 2), cubeSize8, mScalar * 0.5f, l, b_Upper_Left_Arm, 2, Bones[2].bEntity, z, y, x, Bones[2].bEntity.Position + Vector3.Up * (cubeSize2.Y / 2 - cubeSize8.Y * 1.05f) + Vector3.Left * (cubeSize2.X / 2) + Vector3.Backward * (cubeSize2.Z / 2.3f - cubeSize8.Z / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, mF1, mF2, mG1, mG2, 20, "ShoulderLeft", 12, "CollarLeft", Game1.gBody[playerNumber]);
            // The left arm repeats the right arm's terms with Vector3.Left in place of
            // Vector3.Right, so its placement is the right arm's mirrored in X.
            Bones.Add(b);
            //L Lower Arm
            b = new Bone(playerNumber, "Lower Left Arm", Bones[8].bEntity.Position + Vector3.Up * (cubeSize8.Y / 2.5f - cubeSize9.Y / 2) + Vector3.Left * (cubeSize8.X / 2 + cubeSize9.X / 2), cubeSize9, mScalar * 0.5f, l, b_Lower_Left_Arm, 8, Bones[8].bEntity, z, y, x, Bones[8].bEntity.Position + Vector3.Up * (cubeSize8.Y / 2.5f - cubeSize9.Y / 2) + Vector3.Left * (cubeSize8.X / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, mH1, mH2, mI1, mI2, 25, "ElbowLeft", 20, "ShoulderLeft", Game1.gBody[playerNumber]);
            Bones.Add(b);
            //L Hand
            b = new Bone(playerNumber, "Left Hand", Bones[9].bEntity.Position + Vector3.Up * (-cubeSize9.Y / 2 + cubeSizeA.Y / 2) + Vector3.Left * (cubeSize9.X / 2 + cubeSizeA.X / 2), cubeSizeA, mScalar * 0.5f, l, b_Left_Hand, 9, Bones[9].bEntity, z, y, x, Bones[9].bEntity.Position + Vector3.Up * (-cubeSize9.Y / 2 + cubeSizeA.Y / 2) + Vector3.Left * (cubeSize9.X / 2), iThreshold, p, mS / rBreak, bS, sMotorErrorClampingFactor, mJ1, mJ2, mK1, mK2, 33, "WristLeft", 25, "ElbowLeft", Game1.gBody[playerNumber]);
            Bones.Add(b);
            //R Upper Leg
            b = new Bone(playerNumber, "Upper Right Leg", Bones[0].bEntity.Position + Vector3.Down * (cubeSize0.Y / 2 + cubeSizeB.Y / 2) + Vector3.Right * (cubeSizeB / 2), cubeSizeB, mScalar * 1f, l, b_Upper_Right_Leg, 0, Bones[0].bEntity, z, y, x, Bones[0].bEntity.Position + Vector3.Down * (cubeSize0.Y / 2) + Vector3.Right * (cubeSizeB / 2), iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mL1, mL2, mM1, mM2, 3, "HipRight", 0, "Root", Game1.gBody[playerNumber]);
            // Vector3.Right * (cubeSizeB / 2) multiplies two vectors component by component, so
            // only the X term survives: (0.21h, 0, 0). The hip anchor moves out by the same amount
            // on the root's bottom face, and the leg centre hangs half of each height below the
            // root centre. This is the first bone given mS / rLeg.
            Bones.Add(b);
            //R Lower Leg
            b = new Bone(playerNumber, "Lower Right Leg", Bones[11].bEntity.Position + Vector3.Down * (cubeSizeB.Y / 2 + cubeSizeC.Y / 2), cubeSizeC, mScalar * 1f, l, b_Lower_Right_Leg, 11, Bones[11].bEntity, z, y, x, Bones[11].bEntity.Position + Vector3.Down * cubeSizeB.Y / 2, iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mN1, mN2, mO1, mO2, 8, "KneeRight", 3, "HipRight", Game1.gBody[playerNumber]);
            // The knee anchor is the upper leg's bottom face directly below its centre, with no
            // sideways offset.
            Bones.Add(b);
            //R Feet
            b = new Bone(playerNumber, "Right Foot", Bones[12].bEntity.Position + Vector3.Down * (cubeSizeC.Y / 2 + cubeSizeD.Y / 2) + Vector3.Forward * (cubeSizeD.Z / 4), cubeSizeD, mScalar * 1f, l, b_Right_Foot, 12, Bones[12].bEntity, z, y, x, Bones[12].bEntity.Position + Vector3.Down * (cubeSizeC.Y / 2), iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mP1, mP2, mQ1, mQ2, 15, "AnkleRight", 8, "KneeRight", Game1.gBody[playerNumber]);
            // The foot centre is pushed Forward by a quarter of its length, 0.2h, so it sticks out
            // ahead of the shin, while its anchor stays at the shin's bottom centre.
            Bones.Add(b);
            //L Upper Leg
            b = new Bone(playerNumber, "Upper Left Leg", Bones[0].bEntity.Position + Vector3.Down * (cubeSize0.Y / 2 + cubeSizeE.Y / 2) + Vector3.Left * (cubeSizeE / 2), cubeSizeE, mScalar * 1f, l, b_Upper_Left_Leg, 0, Bones[0].bEntity, z, y, x, Bones[0].bEntity.Position + Vector3.Down * (cubeSize0.Y / 2) + Vector3.Left * (cubeSizeE / 2), iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mR1, mR2, mS1, mS2, 2, "HipLeft", 0, "Root", Game1.gBody[playerNumber]);
            // Vector3.Left * (cubeSizeE / 2) gives (-0.21h, 0, 0), the mirror of the right hip.
            Bones.Add(b);
            //L Lower Leg
            b = new Bone(playerNumber, "Lower Left Leg", Bones[14].bEntity.Position + Vector3.Down * (cubeSizeE.Y / 2 + cubeSizeF.Y / 2), cubeSizeF, mScalar * 1f, l, b_Lower_Left_Leg, 14, Bones[14].bEntity, z, y, x, Bones[14].bEntity.Position + Vector3.Down * cubeSizeE.Y / 2, iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mT1, mT2, mU1, mU2, 6, "KneeLeft", 2, "HipLeft", Game1.gBody[playerNumber]);
            Bones.Add(b);
            //L Feet
            b = new Bone(playerNumber, "Left Foot", Bones[15].bEntity.Position + Vector3.Down * (cubeSizeF.Y / 2 + cubeSizeG.Y / 2) + Vector3.Forward * (cubeSizeG.Z / 4), cubeSizeG, mScalar * 1f, l, b_Left_Foot, 15, Bones[15].bEntity, z, y, x, Bones[15].bEntity.Position + Vector3.Down * (cubeSizeF.Y / 2), iThreshold, p, mS / rLeg, bS, sMotorErrorClampingFactor, mV1, mV2, mW1, mW2, 11, "AnkleLeft", 6, "KneeLeft", Game1.gBody[playerNumber]);
            // The left leg chain ends at index 16; without fingers, Bones is complete here with 17
            // entries.
            Bones.Add(b);
            // The fingers add 30 bones, indices 17–46, three segments per finger. Each chain's
            // first segment hangs off the hand (7 or 10) and each later one off the segment
            // before.
            if (addFingers)
            {
                //RF1
                b = new Bone(playerNumber, "Right Finger 1 Section 1", Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize10.Y / 2) + Vector3.Right * (cubeSize7.X / 2 + cubeSize10.X / 2) + Vector3.Forward * (cubeSize7.Z / 2 - cubeSize10.Z / 2), cubeSize10, fScalar * 4f, l, b_Right_Finger_1_Segment_1, 7, Bones[7].bEntity, z, y, x, Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize10.Y / 2) + Vector3.Right * (cubeSize7.X / 2) + Vector3.Forward * (cubeSize7.Z / 2 - cubeSize10.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1k1, m1k2, m1k1, m1k2, 44, "FingerIndexRight", 36, "WristRight", Game1.gBody[playerNumber]);
                // The first segment's top face is flush with the hand's top and its base touches
                // the hand's outer end. The Forward term puts it at the hand's front edge: (0.275
                // - 0.1)/2 = 0.0875 at h = 1. Its mass factor, fScalar * 4 = 0.02, is under half
                // the root's 0.05.
                Bones.Add(b);

                // Later segments get no Forward or Backward term, so they keep the Z of the
                // segment they hang from and chain outward along X from its end.
                b = new Bone(playerNumber, "Right Finger 1 Section 2", Bones[17].bEntity.Position + Vector3.Up * (cubeSize10.Y / 2 - cubeSize11.Y / 2) + Vector3.Right * (cubeSize10.X / 2 + cubeSize11.X / 2), cubeSize11, fScalar * 2f, l, b_Right_Finger_1_Segment_2,
                    17, Bones[17].bEntity, z, y, x, Bones[17].bEntity.Position + Vector3.Up * (cubeSize10.Y / 2 - cubeSize11.Y / 2) + Vector3.Right * (cubeSize10.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1r1, m1r2, m1r1, m1r2, 56, "FingerIndex2Right", 44, "FingerIndexRight", Game1.gBody[playerNumber]);
                Bones.Add(b);

                // Tip segments take fScalar * 1 = 0.005, a quarter of the base segment's mass
                // factor.
                b = new Bone(playerNumber, "Right Finger 1 Section 3", Bones[18].bEntity.Position + Vector3.Up * (cubeSize11.Y / 2 - cubeSize12.Y / 2) + Vector3.Right * (cubeSize11.X / 2 + cubeSize12.X / 2), cubeSize12, fScalar * 1f, l, b_Right_Finger_1_Segment_3,
                    18, Bones[18].bEntity, z, y, x, Bones[18].bEntity.Position + Vector3.Up * (cubeSize11.Y / 2 - cubeSize12.Y / 2) + Vector3.Right * (cubeSize11.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1s1, m1s2, m1s1, m1s2, 66, "FingerIndex3Right", 56, "FingerIndex2Right", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //RF2
                b = new Bone(playerNumber, "Right Finger 2 Section 1", Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize12a.Y / 2) + Vector3.Right * (cubeSize7.X / 2 + cubeSize12a.X / 2) + Vector3.Forward * (cubeSize7.Z / 4.25f - cubeSize12a.Z / 2), cubeSize12a, fScalar * 4f, l, b_Right_Finger_2_Segment_1, 7, Bones[7].bEntity, z, y, x, Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize12a.Y / 2) + Vector3.Right * (cubeSize7.X / 2) + Vector3.Forward * (cubeSize7.Z / 4.25f - cubeSize12a.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m12a1, m12a2, m12a1, m12a2, 45, "FingerMiddleRight", 36, "WristRight", Game1.gBody[playerNumber]);
                // The middle finger is moved Forward by Z/4.25 - Z/2, which at h = 1 is 0.0647 -
                // 0.05 ≈ 0.015, close to the hand's centre.
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 2 Section 2", Bones[20].bEntity.Position + Vector3.Up * (cubeSize12a.Y / 2 - cubeSize12b.Y / 2) + Vector3.Right * (cubeSize12a.X / 2 + cubeSize12b.X / 2), cubeSize12b, fScalar * 2f, l, b_Right_Finger_2_Segment_2, 20, Bones[20].bEntity, z, y, x, Bones[20].bEntity.Position + Vector3.Up * (cubeSize12a.Y / 2 - cubeSize12b.Y / 2) + Vector3.Right * (cubeSize12a.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m12b1, m12b2, m12b1, m12b2, 57, "FingerMiddle2Right", 45, "FingerMiddleRight", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 2 Section 3", Bones[21].bEntity.Position + Vector3.Up * (cubeSize12b.Y / 2 - cubeSize12c.Y / 2) + Vector3.Right * (cubeSize12b.X / 2 + cubeSize12c.X / 2), cubeSize12c, fScalar * 1f, l, b_Right_Finger_2_Segment_3, 21, Bones[21].bEntity, z, y, x, Bones[21].bEntity.Position + Vector3.Up * (cubeSize12b.Y / 2 - cubeSize12c.Y / 2) + Vector3.Right * (cubeSize12b.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m12c1, m12c2, m12c1, m12c2, 67, "FingerMiddle3Right", 57, "FingerMiddle2Right", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //RF3
                b = new Bone(playerNumber, "Right Finger 3 Section 1", Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize13.Y / 2) + Vector3.Right * (cubeSize7.X / 2 + cubeSize13.X / 2) + Vector3.Backward * (cubeSize7.Z / 4.25f - cubeSize13.Z / 2), cubeSize13, fScalar * 4f, l, b_Right_Finger_3_Segment_1, 7, Bones[7].bEntity, z, y, x, Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize13.Y / 2) + Vector3.Right * (cubeSize7.X / 2) + Vector3.Backward * (cubeSize7.Z / 4.25f - cubeSize13.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1t1, m1t2, m1t1, m1t2, 46, "FingerRingRight", 36, "WristRight", Game1.gBody[playerNumber]);
                // The ring finger uses the same amount toward Backward, so middle and ring sit
                // about 0.015 either side of the hand's centre at h = 1.
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 3 Section 2", Bones[23].bEntity.Position + Vector3.Up * (cubeSize13.Y / 2 - cubeSize14.Y / 2) + Vector3.Right * (cubeSize13.X / 2 + cubeSize14.X / 2), cubeSize14, fScalar * 2f, l, b_Right_Finger_3_Segment_2, 23, Bones[23].bEntity, z, y, x, Bones[23].bEntity.Position + Vector3.Up * (cubeSize13.Y / 2 - cubeSize14.Y / 2) + Vector3.Right * (cubeSize13.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1u1, m1u2, m1u1, m1u2, 58, "FingerRing2Right", 46, "FingerRingRight", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 3 Section 3", Bones[24].bEntity.Position + Vector3.Up * (cubeSize14.Y / 2 - cubeSize15.Y / 2) + Vector3.Right * (cubeSize14.X / 2 + cubeSize15.X / 2), cubeSize15, fScalar * 1f, l, b_Right_Finger_3_Segment_3, 24, Bones[24].bEntity, z, y, x, Bones[24].bEntity.Position + Vector3.Up * (cubeSize14.Y / 2 - cubeSize15.Y / 2) + Vector3.Right * (cubeSize14.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1v1, m1v2, m1v1, m1v2, 68, "FingerRing3Right", 58, "FingerRing2Right", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //RF4
                b = new Bone(playerNumber, "Right Finger 4 Section 1", Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize16.Y / 2) + Vector3.Right * (cubeSize7.X / 2 + cubeSize16.X / 2) + Vector3.Backward * (cubeSize7.Z / 2 - cubeSize16.Z / 2), cubeSize16, fScalar * 4f, l, b_Right_Finger_4_Segment_1, 7, Bones[7].bEntity, z, y, x, Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize16.Y / 2) + Vector3.Right * (cubeSize7.X / 2) + Vector3.Backward * (cubeSize7.Z / 2 - cubeSize16.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1w1, m1w2, m1w1, m1w2, 47, "FingerSmallRight", 36, "WristRight", Game1.gBody[playerNumber]);
                // The small finger's Backward term equals the index finger's Forward term, putting
                // it at the hand's back edge.
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 4 Section 2", Bones[26].bEntity.Position + Vector3.Up * (cubeSize16.Y / 2 - cubeSize17.Y / 2) + Vector3.Right * (cubeSize16.X / 2 + cubeSize17.X / 2), cubeSize17, fScalar * 2f, l, b_Right_Finger_4_Segment_2, 26, Bones[26].bEntity, z, y, x, Bones[26].bEntity.Position + Vector3.Up * (cubeSize16.Y / 2 - cubeSize17.Y / 2) + Vector3.Right * (cubeSize16.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1x1, m1x2, m1x1, m1x2, 59, "FingerSmall2Right", 47, "FingerSmallRight", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Finger 4 Section 3", Bones[27].bEntity.Position + Vector3.Up * (cubeSize17.Y / 2 - cubeSize18.Y / 2) + Vector3.Right * (cubeSize17.X / 2 + cubeSize18.X / 2), cubeSize18, fScalar * 1f, l, b_Right_Finger_4_Segment_3, 27, Bones[27].bEntity, z, y, x, Bones[27].bEntity.Position + Vector3.Up * (cubeSize17.Y / 2 - cubeSize18.Y / 2) + Vector3.Right * (cubeSize17.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1y1, m1y2, m1y1, m1y2, 69, "FingerSmall3Right", 59, "FingerSmall2Right", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //RThumb
                b = new Bone(playerNumber, "Right Thumb Section 1", Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize19.Y / 2) + Vector3.Right * (-cubeSize7.X / 2.2f + cubeSize19.X / 2) + Vector3.Forward * (cubeSize7.Z / 4 - cubeSize19.Z / 2), cubeSize19, fScalar * 4f, l, b_Right_Thumb_Segment_1, 7, Bones[7].bEntity, z, y, x, Bones[7].bEntity.Position + Vector3.Up * (cubeSize7.Y / 2 - cubeSize19.Y / 2) + Vector3.Right * (-cubeSize7.X / 2.2f) + Vector3.Forward * (cubeSize7.Z / 4 - cubeSize19.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m1z1, m1z2, m1z1, m1z2, 50, "FingerThumbRight", 36, "WristRight", Game1.gBody[playerNumber]);
                // With h = 1 the thumb's Right term is -0.35/2.2 + 0.3/2 ≈ -0.159 + 0.15 = -0.009,
                // so its centre is almost at the hand's centre. Its anchor sits 0.159 inward from
                // the hand centre, not at the hand's outer end like the fingers.
                Bones.Add(b);

                // The thumb's later segments chain outward along X just like the finger segments.
                b = new Bone(playerNumber, "Right Thumb Section 2", Bones[29].bEntity.Position + Vector3.Up * (cubeSize19.Y / 2 - cubeSize20.Y / 2) + Vector3.Right * (cubeSize19.X / 2 + cubeSize20.X / 2), cubeSize20, fScalar * 2f, l, b_Right_Thumb_Segment_2, 29, Bones[29].bEntity, z, y, x, Bones[29].bEntity.Position + Vector3.Up * (cubeSize19.Y / 2 - cubeSize20.Y / 2) + Vector3.Right * (cubeSize19.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m201, m202, m201, m202, 60, "FingerThumb2Right", 50, "FingerThumbRight", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Right Thumb Section 3", Bones[30].bEntity.Position + Vector3.Up * (cubeSize20.Y / 2 - cubeSize21.Y / 2) + Vector3.Right * (cubeSize20.X / 2 + cubeSize21.X / 2), cubeSize21, fScalar * 1f, l, b_Right_Thumb_Segment_3, 30, Bones[30].bEntity, z, y, x, Bones[30].bEntity.Position + Vector3.Up * (cubeSize20.Y / 2 - cubeSize21.Y / 2) + Vector3.Right * (cubeSize20.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m211, m212, m211, m212, 70, "FingerThumb3Right", 60, "FingerThumb2Right", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //LF1
                b = new Bone(playerNumber, "Left Finger 1 Section 1", Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize22.Y / 2) + Vector3.Left * (cubeSizeA.X / 2 + cubeSize22.X / 2) + Vector3.Forward * (cubeSizeA.Z / 2 - cubeSize22.Z / 2), cubeSize22, fScalar * 4f, l, b_Left_Finger_1_Segment_1, 10, Bones[10].bEntity, z, y, x, Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize22.Y / 2) + Vector3.Left * (cubeSizeA.X / 2) + Vector3.Forward * (cubeSizeA.Z / 2 - cubeSize22.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m221, m222, m221, m222, 37, "FingerIndexLeft", 33, "WristLeft", Game1.gBody[playerNumber]);
                // Left-hand segments repeat the right-hand placements with Vector3.Left and take
                // bone 10 as the hand.
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 1 Section 2", Bones[32].bEntity.Position + Vector3.Up * (cubeSize22.Y / 2 - cubeSize23.Y / 2) + Vector3.Left * (cubeSize22.X / 2 + cubeSize23.X / 2), cubeSize23, fScalar * 2f, l, b_Left_Finger_1_Segment_2,
                    32, Bones[32].bEntity, z, y, x, Bones[32].bEntity.Position + Vector3.Up * (cubeSize22.Y / 2 - cubeSize23.Y / 2) + Vector3.Left * (cubeSize22.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m231, m232, m231, m232, 51, "FingerIndex2Left", 37, "FingerIndexLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 1 Section 3", Bones[33].bEntity.Position + Vector3.Up * (cubeSize23.Y / 2 - cubeSize24.Y / 2) + Vector3.Left * (cubeSize23.X / 2 + cubeSize24.X / 2), cubeSize24, fScalar * 1f, l, b_Left_Finger_1_Segment_3,
                    33, Bones[33].bEntity, z, y, x, Bones[33].bEntity.Position + Vector3.Up * (cubeSize23.Y / 2 - cubeSize24.Y / 2) + Vector3.Left * (cubeSize23.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m241, m242, m241, m242, 61, "FingerIndex3Left", 51, "FingerIndex2Left", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //LF2
                b = new Bone(playerNumber, "Left Finger 2 Section 1", Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize25.Y / 2) + Vector3.Left * (cubeSizeA.X / 2 + cubeSize25.X / 2) + Vector3.Forward * (cubeSizeA.Z / 4.25f - cubeSize25.Z / 2), cubeSize25, fScalar * 4f, l, b_Left_Finger_2_Segment_1, 10, Bones[10].bEntity, z, y, x, Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize25.Y / 2) + Vector3.Left * (cubeSizeA.X / 2) + Vector3.Forward * (cubeSizeA.Z / 4.25f - cubeSize25.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m251, m252, m251, m252, 38, "FingerMiddleLeft", 33, "WristLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 2 Section 2", Bones[35].bEntity.Position + Vector3.Up * (cubeSize25.Y / 2 - cubeSize26.Y / 2) + Vector3.Left * (cubeSize25.X / 2 + cubeSize26.X / 2), cubeSize26, fScalar * 2f, l, b_Left_Finger_2_Segment_2, 35, Bones[35].bEntity, z, y, x, Bones[35].bEntity.Position + Vector3.Up * (cubeSize25.Y / 2 - cubeSize26.Y / 2) + Vector3.Left * (cubeSize25.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m261, m262, m261, m262, 52, "FingerMiddle2Left", 38, "FingerMiddleLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 2 Section 3", Bones[36].bEntity.Position + Vector3.Up * (cubeSize26.Y / 2 - cubeSize27.Y / 2) + Vector3.Left * (cubeSize26.X / 2 + cubeSize27.X / 2), cubeSize27, fScalar * 1f, l, b_Left_Finger_2_Segment_3,
                    36, Bones[36].bEntity, z, y, x, Bones[36].bEntity.Position + Vector3.Up * (cubeSize26.Y / 2 - cubeSize27.Y / 2) + Vector3.Left * (cubeSize26.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m271, m272, m271, m272, 62, "FingerMiddle3Left", 52, "FingerMiddle2Left", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //LF3
                b = new Bone(playerNumber, "Left Finger 3 Section 1", Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize28.Y / 2) + Vector3.Left * (cubeSizeA.X / 2 + cubeSize28.X / 2) + Vector3.Backward * (cubeSizeA.Z / 4.25f - cubeSize28.Z / 2), cubeSize28, fScalar * 4f, l, b_Left_Finger_3_Segment_1, 10, Bones[10].bEntity, z, y, x, Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize28.Y / 2) + Vector3.Left * (cubeSizeA.X / 2) + Vector3.Backward * (cubeSizeA.Z / 4.25f - cubeSize28.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m281, m282, m281, m282, 39, "FingerRingLeft", 33, "WristLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 3 Section 2", Bones[38].bEntity.Position + Vector3.Up * (cubeSize28.Y / 2 - cubeSize29.Y / 2) + Vector3.Left * (cubeSize28.X / 2 + cubeSize29.X / 2), cubeSize29, fScalar * 2f, l, b_Left_Finger_3_Segment_2, 38, Bones[38].bEntity, z, y, x, Bones[38].bEntity.Position + Vector3.Up * (cubeSize28.Y / 2 - cubeSize29.Y / 2) + Vector3.Left * (cubeSize28.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m291, m292, m291, m292, 53, "FingerRing2Left", 39, "FingerRingLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 3 Section 3", Bones[39].bEntity.Position + Vector3.Up * (cubeSize29.Y / 2 - cubeSize30.Y / 2) + Vector3.Left * (cubeSize29.X / 2 + cubeSize30.X / 2), cubeSize30, fScalar * 1f, l, b_Left_Finger_3_Segment_3,
                    39, Bones[39].bEntity, z, y, x, Bones[39].bEntity.Position + Vector3.Up * (cubeSize29.Y / 2 - cubeSize30.Y / 2) + Vector3.Left * (cubeSize29.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m301, m302, m301, m302, 63, "FingerRing3Left", 53, "FingerRing2Left", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //LF4
                b = new Bone(playerNumber, "Left Finger 4 Section 1", Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize31.Y / 2) + Vector3.Left * (cubeSizeA.X / 2 + cubeSize31.X / 2) + Vector3.Backward * (cubeSizeA.Z / 2 - cubeSize31.Z / 2), cubeSize31, fScalar * 4f, l, b_Left_Finger_4_Segment_1, 10, Bones[10].bEntity, z, y, x, Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize31.Y / 2) + Vector3.Left * (cubeSizeA.X / 2) + Vector3.Backward * (cubeSizeA.Z / 2 - cubeSize31.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m311, m312, m311, m312, 40, "FingerSmallLeft", 33, "WristLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 4 Section 2", Bones[41].bEntity.Position + Vector3.Up * (cubeSize31.Y / 2 - cubeSize32.Y / 2) + Vector3.Left * (cubeSize31.X / 2 + cubeSize32.X / 2), cubeSize32, fScalar * 2f, l, b_Left_Finger_4_Segment_2, 41, Bones[41].bEntity, z, y, x, Bones[41].bEntity.Position + Vector3.Up * (cubeSize31.Y / 2 - cubeSize32.Y / 2) + Vector3.Left * (cubeSize31.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m321, m322, m321, m322, 54, "FingerSmall2Left", 40, "FingerSmallLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Finger 4 Section 3", Bones[42].bEntity.Position + Vector3.Up * (cubeSize32.Y / 2 - cubeSize33.Y / 2) + Vector3.Left * (cubeSize32.X / 2 + cubeSize33.X / 2), cubeSize33, fScalar * 1f, l, b_Left_Finger_4_Segment_3,
                    42, Bones[42].bEntity, z, y, x, Bones[42].bEntity.Position + Vector3.Up * (cubeSize32.Y / 2 - cubeSize33.Y / 2) + Vector3.Left * (cubeSize32.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m331, m332, m331, m332, 64, "FingerSmall3Left", 54, "FingerSmall2Left", Game1.gBody[playerNumber]);
                Bones.Add(b);

                //LThumb
                b = new Bone(playerNumber, "Left Thumb Section 1", Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize34.Y / 2) + Vector3.Left * (-cubeSizeA.X / 2.2f + cubeSize34.X / 2) + Vector3.Forward * (cubeSizeA.Z / 4 - cubeSize34.Z / 2), cubeSize34, fScalar * 4f, l, b_Left_Thumb_Segment_1, 10, Bones[10].bEntity, z, y, x, Bones[10].bEntity.Position + Vector3.Up * (cubeSizeA.Y / 2 - cubeSize34.Y / 2) + Vector3.Left * (-cubeSizeA.X / 2.2f) + Vector3.Forward * (cubeSizeA.Z / 4 - cubeSize34.Z / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m341, m342, m341, m342, 43, "FingerThumbLeft", 33, "WristLeft", Game1.gBody[playerNumber]);
                // Because Vector3.Left multiplies a negative term here, the left thumb's anchor
                // moves toward +X, mirroring the right thumb.
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Thumb Section 2", Bones[44].bEntity.Position + Vector3.Up * (cubeSize34.Y / 2 - cubeSize35.Y / 2) + Vector3.Left * (cubeSize34.X / 2 + cubeSize35.X / 2), cubeSize35, fScalar * 2f, l, b_Left_Thumb_Segment_2, 44, Bones[44].bEntity, z, y, x, Bones[44].bEntity.Position + Vector3.Up * (cubeSize34.Y / 2 - cubeSize35.Y / 2) + Vector3.Left * (cubeSize34.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m351, m352, m351, m352, 55, "FingerThumb2Left", 43, "FingerThumbLeft", Game1.gBody[playerNumber]);
                Bones.Add(b);

                b = new Bone(playerNumber, "Left Thumb Section 3", Bones[45].bEntity.Position + Vector3.Up * (cubeSize35.Y / 2 - cubeSize36.Y / 2) + Vector3.Left * (cubeSize35.X / 2 + cubeSize36.X / 2), cubeSize36, fScalar * 1f, l, b_Left_Thumb_Segment_3, 45, Bones[45].bEntity, z, y, x, Bones[45].bEntity.Position + Vector3.Up * (cubeSize35.Y / 2 - cubeSize36.Y / 2) + Vector3.Left * (cubeSize35.X / 2), iThreshold, p, fS, fb, sMotorErrorClampingFactor, m361, m362, m361, m362, 65, "FingerThumb3Left", 55, "FingerThumb2Left", Game1.gBody[playerNumber]);
                // With fingers, all 47 bones are now in place: 17 body bones plus 30 finger
                // segments.
                Bones.Add(b);
            }
            #endregion

            #region Joint Limits

            // Each basis is a product of rotations about Backward, then Right, then Up, in degrees
            // converted with MathHelper.ToRadians. The right hip uses 18°, 25° and -8°.
            float joint11Limit = 18;
            // The three joint11Limit values are scratch angles reassigned before each SetWorldAxes
            // call. A block that sets only two of them leaves the third holding the previous
            // block's value.
            float joint11Limit2 = 25;
            float joint11Limit3 = -8;
            // The same Backward, Right and Up world axes go to every joint, so only the rotation
            // product differs, and a zero-angle product leaves the basis on the world axes. No
            // call is made for the root.
            Bones[b_Upper_Right_Leg].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            // joint11Limit3 is not used in this call. Knees use only two rotations, tilting 55°
            // about Right.
            joint11Limit = 0;
            joint11Limit2 = -55;
            Bones[b_Lower_Right_Leg].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            // The feet tilt 15° about Backward with opposite signs per side, plus 25° about Right.
            joint11Limit = -15;
            joint11Limit2 = 25;
            Bones[b_Right_Foot].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            // The left hip mirrors the right: the Backward and Up angles flip sign and the Right
            // angle stays at 25°.
            joint11Limit = -18;
            joint11Limit2 = 25;
            joint11Limit3 = 8;
            Bones[b_Upper_Left_Leg].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            joint11Limit = 0;
            joint11Limit2 = -55;
            Bones[b_Lower_Left_Leg].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            joint11Limit = 15;
            joint11Limit2 = 25;
            Bones[b_Left_Foot].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            // The shoulders are turned 70° about Backward, with the sign opposite for the left
            // side (547).
            joint11Limit = -70;
            // joint11Limit2 and joint11Limit3 are set back to 0 here so that the 25° and 8° left
            // from the leg blocks do not enter the shoulder's three-rotation product.
            joint11Limit2 = 0;
            joint11Limit3 = 0;
            Bones[b_Upper_Right_Arm].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            // The elbows get only a 10° turn about Up, negated on the left side (555).
            joint11Limit = 0;
            joint11Limit2 = 0;
            joint11Limit3 = 10;
            // The elbow's product is a single 10° turn about Up, because the other two angles are
            // 0.
            Bones[b_Lower_Right_Arm].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            joint11Limit = 70;
            joint11Limit2 = 0;
            joint11Limit3 = 0;
            Bones[b_Upper_Left_Arm].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            joint11Limit = 0;
            joint11Limit2 = 0;
            joint11Limit3 = -10;
            Bones[b_Lower_Left_Arm].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            // The lower back gets a single -5° tilt about Right, with Backward at 0.
            joint11Limit = 0;
            joint11Limit2 = -5;
            Bones[b_Lower_Back].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            // With both angles at 0 the upper back's product is the identity, so its basis stays
            // on the world axes.
            joint11Limit = 0;
            joint11Limit2 = 0;
            Bones[b_Upper_Back].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)));

            // Neck and head use the three-rotation form with every angle at 0, which also gives
            // the identity.
            joint11Limit = 0;
            joint11Limit2 = 0;
            joint11Limit3 = 0;
            Bones[b_Neck].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            joint11Limit = 0;
            joint11Limit2 = 0;
            joint11Limit3 = 0;
            Bones[b_Head].bMotor.Basis.SetWorldAxes(Vector3.Backward, Vector3.Right, Vector3.Up,
                Matrix3X3.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(joint11Limit)) * Matrix3X3.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(joint11Limit2)) * Matrix3X3.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(joint11Limit3)));

            #endregion

            #region Start Motor
            // While the board is absent, the pelvis holds its orientation and the upper back holds
            // its position.
            saBone = b_Zero;
            // saBone and slBone are stored in fields, so the indices of the two held bones stay
            // available after this method returns.
            slBone = b_Upper_Back;

            // The motor acts on one entity only, so it drives the pelvis toward its goal against
            // the world rather than against another bone.
            sa = new SingleEntityAngularMotor(Bones[saBone].bEntity);
            sa.Settings.Mode = MotorMode.Servomechanism;
            // The stiffness of 1E+11 and damping of 1E+9 are orders of magnitude above the limb
            // motor springs (mS = 200000). This makes the pelvis orientation effectively fixed
            // against them.
            sa.Settings.Servo.SpringSettings.StiffnessConstant = 1E+11f;
            sa.Settings.Servo.SpringSettings.DampingConstant = 1E+9f;
            // The goal is the pelvis orientation at the moment of creation, so the starting pose
            // is what gets held.
            sa.Settings.Servo.Goal = Bones[saBone].bEntity.Orientation;
            // IsActive is set before Space.Add, so the servo acts from the first solver step.
            sa.IsActive = true;
            Game1.bepu.Space.Add(sa);


            // The linear servo targets the upper back's current translation, holding that bone
            // where it was placed.
            sl = new SingleEntityLinearMotor(Bones[slBone].bEntity, Bones[slBone].bEntity.WorldTransform.Translation);
            // Only the mode is set on sl; its spring stiffness and damping stay at the library
            // defaults, unlike sa above.
            sl.Settings.Mode = MotorMode.Servomechanism;
            sl.IsActive = true;
            // Both servos are in the space before the settling steps, so the pelvis and upper back
            // hold while the limbs settle around them.
            Game1.bepu.Space.Add(sl);
            #endregion

            #region Set Initial Bone Values

            // i counts list positions and is the only means this loop has to tell body parts
            // apart.
            int i = 0;

            // i follows list order, so it equals the bone index only if Bones held nothing before
            // this call. The ranges below rely on that: 11–16 are legs and feet, 5–10 are arms and
            // hands, 1–4 are spine, neck and head, and 17 and up are fingers.
            foreach (Bone bone in Bones) {

                // This first capture records the pose as built, before any solver step.
                bone.startingOrientation = Matrix.CreateFromQuaternion(bone.bEntity.Orientation);
                bone.startingPosition = bone.bEntity.Position;
                // Each bone's inverse inertia is overwritten with a uniform 0.5 scale, so
                // rotational response no longer depends on box size or mass.
                bone.bEntity.LocalInertiaTensorInverse = Matrix3X3.CreateScale(0.5f);
                // Zero friction on every bone, so contacts between limbs and with the board do not
                // grip.
                bone.bEntity.Material.KineticFriction = 0;
                bone.bEntity.Material.StaticFriction = 0;

                // Index 0 is the root. It is skipped because it was built with no parent,
                // nullEntity and zero motor values, so there is no motor to tune and MakeAlive is
                // not called for it.
                if (i != 0){

                    // The advanced spring settings must be switched on before they are read.
                    // Otherwise the Softness and ErrorReductionFactor values saved next would not
                    // be the ones the solver uses.
                    bone.bMotor.Settings.Servo.SpringSettings.Advanced.UseAdvancedSettings = true;
                    // The values are recorded before the multipliers are applied. This keeps a
                    // copy of the unscaled values, since the multiplications below change them in
                    // place.
                    bone.bMotorSoftnessO = bone.bMotor.Settings.Servo.SpringSettings.Advanced.Softness;
                    bone.bMotorErrorO = bone.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor;

                    //Arms / Legs / Body
                    if (i >= 11 && i <= 16)
                    {
                        // Legs take softMult and erMult, the same pair the spine and fingers use;
                        // only indices 5 to 10 get separate multipliers. With a softMult of 2, for
                        // example, a leg spring's softness becomes twice the value just saved in
                        // bMotorSoftnessO.
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMult;
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMult;
                    }
                    else if (i >= 5 && i <= 10)
                    {
                        // Arms alone use softMultArms and erMultArms, so arm stiffness can be
                        // tuned without touching the rest of the body.
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMultArms;
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMultArms;
                    }
                    else if (i >= 1 && i <= 4)
                    {
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMult;
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMult;
                    }
                    else
                    {
                        // Indices 17 and above, the finger segments, fall into this branch and
                        // take the same multipliers as legs and spine.
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.Softness *= softMult;
                        bone.bMotor.Settings.Servo.SpringSettings.Advanced.ErrorReductionFactor *= erMult;
                    }

                    // MakeAlive runs after the multipliers, so it sees the scaled spring settings;
                    // the root never reaches it.
                    bone.MakeAlive();
                }

                // i advances for the root as well, which keeps it equal to the list position.
                i++;
            }

            // Thirty solver steps let the joints and motors pull the freshly placed boxes into a
            // resting pose. The board below is positioned from the right foot's settled position,
            // so this must come before the board is built.
            for (int j = 0; j < 30; j++)
            {
                // Each call steps the whole space, so every other body already in Game1.bepu.Space
                // also moves thirty steps here.
                Game1.bepu.Space.Update();
            }

            #endregion

            #region "Board" creation

            // The board's mass is kept at 0.5, far below the per-bone masses times the servo
            // stiffnesses used here. The two feet are welded to it below, so the board follows the
            // body rather than dragging it.
            boardMass = 0.5f;

            // The box is 3.5 wide, 0.5 high and 8 long. Its centre sits below the right foot by
            // cubeSizeD.Y/2 - 0.1 and 1.05 to the left. With h = 1 the drop is 0.13 - 0.1 = 0.03.
            eBoard1 = new Box(Bones[b_Right_Foot].bEntity.Position + Vector3.Down * (cubeSizeD.Y / 2 - 0.1f) + Vector3.Left * 1.05f, 3.5f, 0.5f, 8, boardMass);
            // The board shares the body's collision group for this player, so board and bones
            // follow the same group rules.
            eBoard1.CollisionInformation.CollisionRules.Group = Game1.gBody[playerNumber];

            // A 90° turn about Up lays the 8-long side along the X axis.
            eBoard1.Orientation *= Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(90));
            // Collision start and end handlers are attached to the board's collidable.
            eBoard1.CollisionInformation.Events.InitialCollisionDetected += cBoardStart;
            // The handlers are attached before the vehicle, and with it the board, is added to the
            // space, so the first contact is already reported.
            eBoard1.CollisionInformation.Events.CollisionEnded += cBoardEnd;

            // The Vehicle takes eBoard1 as its body; the wheels below are added to it before the
            // vehicle enters the space.
            vehicle = new Vehicle(eBoard1);

            // wRadius is both the wheel shape's radius and part of the mount height computed for
            // each wheel.
            wRadius = 1f;
            attachXOffset = 1.5f;
            attachYOffset = 1f;
            attachZOffset = 4f;
            // Suspension stiffness 4000 against damping 200, a 20 to 1 ratio, acting along a
            // downward axis with rest length 2.0.
            wSuspStiff = 4000f;
            wSuspDamp = 200f;
            wSuspRest = 2.0f;
            // A grip of 0, together with the zero brake coefficients below, means the motors and
            // brakes apply no force as built. Motion then comes only from the sliding friction
            // values and the outside forces.
            wMotorGrip = 0f;
            wMotorMaxForward = 20000f;
            wMotorMaxBackward = 8000f;
            wBrakeDBFC = 0f;
            wBrakeSBFC = 0f;
            wBrakeRFC = 0f;
            // WheelSlidingFriction takes the dynamic coefficient first and the static second, so
            // the sliding value here, 6, is six times the static 1.
            wSFD = 6f;
            wSFS = 1f;

            // The wheel shape's local frame is turned 90° about Forward. This sets the direction
            // the wheel is treated as rolling around.
            Matrix wTorque = Matrix.CreateFromAxisAngle(Vector3.Forward, MathHelper.ToRadians(90f));

            // The wheel mount is at (-1.5, -wRadius/4 + 1, 4), which is (-1.5, 0.75, 4). w2–w4
            // flip the X and Z signs, so the four wheels sit at the corners ±1.5 by ±4. Suspension
            // is cast downward with a rest length of 2.
            w1 = new Wheel(new RaycastWheelShape(wRadius, wTorque), new WheelSuspension(wSuspStiff, wSuspDamp, Vector3.Down, wSuspRest, new Vector3(-attachXOffset, -wRadius / 4 + attachYOffset, attachZOffset)), new WheelDrivingMotor(wMotorGrip, wMotorMaxForward, wMotorMaxBackward), new WheelBrake(wBrakeDBFC, wBrakeSBFC, wBrakeRFC), new WheelSlidingFriction(wSFD, wSFS));
            // Each Wheel gets its own shape, suspension, motor, brake and friction objects built
            // from the same settings; only the mount's X and Z signs change between them.
            w2 = new Wheel(new RaycastWheelShape(wRadius, wTorque), new WheelSuspension(wSuspStiff, wSuspDamp, Vector3.Down, wSuspRest, new Vector3(-attachXOffset, -wRadius / 4 + attachYOffset, -attachZOffset)), new WheelDrivingMotor(wMotorGrip, wMotorMaxForward, wMotorMaxBackward), new WheelBrake(wBrakeDBFC, wBrakeSBFC, wBrakeRFC), new WheelSlidingFriction(wSFD, wSFS));
            w3 = new Wheel(new RaycastWheelShape(wRadius, wTorque), new WheelSuspension(wSuspStiff, wSuspDamp, Vector3.Down, wSuspRest, new Vector3(attachXOffset, -wRadius / 4 + attachYOffset, attachZOffset)), new WheelDrivingMotor(wMotorGrip, wMotorMaxForward, wMotorMaxBackward), new WheelBrake(wBrakeDBFC, wBrakeSBFC, wBrakeRFC), new WheelSlidingFriction(wSFD, wSFS));
            w4 = new Wheel(new RaycastWheelShape(wRadius, wTorque), new WheelSuspension(wSuspStiff, wSuspDamp, Vector3.Down, wSuspRest, new Vector3(attachXOffset, -wRadius / 4 + attachYOffset, -attachZOffset)), new WheelDrivingMotor(wMotorGrip, wMotorMaxForward, wMotorMaxBackward), new WheelBrake(wBrakeDBFC, wBrakeSBFC, wBrakeRFC), new WheelSlidingFriction(wSFD, wSFS));

            // All four wheels join the vehicle before the vehicle is added to the space.
            vehicle.AddWheel(w1);
            vehicle.AddWheel(w2);
            vehicle.AddWheel(w3);
            vehicle.AddWheel(w4);

            // The group is set after AddWheel, on the shape each wheel was built with.
            foreach (var wheel in vehicle.Wheels)
            {
                // Every wheel goes into gWheel[0] whatever the player number, unlike the board and
                // bones, which use this player's group.
                wheel.Shape.CollisionRules.Group = Game1.gWheel[0];
            }

            // With bounciness and both friction values at 0, the board's own contacts neither
            // bounce nor grip.
            eBoard1.Material.Bounciness = 0;
            eBoard1.Material.KineticFriction = 0;
            eBoard1.Material.StaticFriction = 0;
            // The board's inverse inertia is overwritten with a uniform 0.35 scale, replacing the
            // one computed from the box's mass and size.
            eBoard1.LocalInertiaTensorInverse = Matrix3X3.CreateScale(0.35f);

            // The terrain spring is added only once the menu is finished. The menu avatar's board
            // gets only the angular servo below.
            if (Game1.menuDone) {
                // The spring is built on eBoard1 and given stabMult, tLerp1, tLerp2, tMult and
                // crossMult before it enters the space.
                utSpring = new UprightTerrainSpring(eBoard1);
                utSpring.cMult = stabMult;
                utSpring.tLerp1 = tLerp1;
                utSpring.tLerp2 = tLerp2;
                utSpring.tMult = tMult;
                utSpring.crossMult = crossMult;
                Game1.bepu.Space.Add(utSpring);
            }

            // A second angular servo is made for the board itself, separate from sa, which at this
            // point still holds the pelvis.
            saBoard = new SingleEntityAngularMotor(eBoard1);
            saBoard.Settings.Mode = MotorMode.Servomechanism;
            // The board servo uses 1E+8 and 1E+6, three orders below the pelvis servo. Its goal is
            // the board's orientation after the 90° turn.
            saBoard.Settings.Servo.SpringSettings.StiffnessConstant = 1E+8f;
            saBoard.Settings.Servo.SpringSettings.DampingConstant = 1E+6f;
            saBoard.Settings.Servo.Goal = eBoard1.Orientation;
            saBoard.IsActive = true;
            Game1.bepu.Space.Add(saBoard);

            // Both feet are welded to the board, tying the ragdoll's lower end to the vehicle
            // body.
            jBoard1 = new WeldJoint(eBoard1, Bones[b_Right_Foot].bEntity);
            // WeldJoint fixes the two bodies at their current relative position and orientation,
            // so each foot stays locked at the offset it had when the board was placed beneath it.
            jBoard2 = new WeldJoint(eBoard1, Bones[b_Left_Foot].bEntity);
            // The vehicle is added before the welds. The welds reference eBoard1, which the
            // vehicle owns.
            Game1.bepu.Space.Add(vehicle);
            Game1.bepu.Space.Add(jBoard1);
            Game1.bepu.Space.Add(jBoard2);

            // The board's start orientation and position are stored for later resets.
            eBoard1SO = eBoard1.Orientation;
            // These are taken before the ray step below adds any motors, while the board is still
            // where it was placed.
            eBoard1SP = eBoard1.Position;

            #endregion

            // The start pose is recorded a second time because the settling steps moved the bones.
            // Without this, a reset would return to the pre-settle layout.
            foreach (Bone bone in Bones) {
                bone.startingOrientation = Matrix.CreateFromQuaternion(bone.bEntity.Orientation);
                bone.startingPosition = bone.bEntity.Position;
            }

            #region RayCast

            RayCastResult result;
            // rayCastFilter holds the RayCastFilter method as a delegate; the space calls it for
            // each candidate to decide whether the ray may hit it.
            rayCastFilter = RayCastFilter;

            // The ray points straight down from the board's centre with a reach of 100000. If
            // nothing is hit, the pelvis and upper-back motors created earlier stay in place.
            if (Game1.menuDone) {
                // RayCast reports the nearest accepted hit within 100000 along the ray and fills
                // result; result is read only when it returns true.
                if (Game1.bepu.Space.RayCast(new Ray(eBoard1.Position, -Vector3.Up), 100000, rayCastFilter, out result)) {
                    // The old body motors are removed before new ones are made for the board.
                    // Otherwise two sets of servos would hold different targets and work against
                    // each other.
                    Game1.bepu.Space.Remove(sa);
                    // The pelvis and upper-back servos leave the space, and the fields are then
                    // reassigned, so those motors are no longer reachable from this class.
                    Game1.bepu.Space.Remove(sl);
                    // The new sa acts on the board, not on a bone, so after this branch sa and
                    // saBoard both drive eBoard1's orientation.
                    sa = new SingleEntityAngularMotor(eBoard1);
                    sa.Settings.Mode = MotorMode.Servomechanism;
                    // No stiffness or damping is set on this servo, so it uses the library
                    // defaults, unlike the 1E+11 pelvis servo it replaces.
                    sa.IsActive = true;

                    // The normal is rebuilt from its components and normalized, so the cross
                    // product below is a sine-scaled axis and not scaled by the hit normal's
                    // length.
                    Vector3 norm = Vector3.Normalize(new Vector3(result.HitData.Normal.X, result.HitData.Normal.Y, result.HitData.Normal.Z));
                    // On flat ground with a level board both vectors are (0, 1, 0), their cross
                    // product is zero, and the goal set below reduces to the starting-orientation
                    // term alone.
                    Vector3 nNorm = Vector3.Normalize(eBoard1.OrientationMatrix.Up);
                    // The length of the cross product equals the sine of the tilt between the
                    // board's up and the ground normal. Its components are then fed in directly as
                    // angles. For a 10° slope about X, sin 10° = 0.174, close to 0.1745 rad, so
                    // small tilts map nearly one to one.
                    Vector3 cross = Vector3.Cross(nNorm, norm);

                    // The linear servo pins the board to the ground hit point and not to its
                    // current height.
                    sl = new SingleEntityLinearMotor(eBoard1, result.HitData.Location);
                    // The hit location becomes the linear servo's goal, so the board's centre is
                    // pulled to the surface point beneath it.
                    sl.Settings.Mode = MotorMode.Servomechanism;
                    sl.IsActive = true;

                    // The terrain tilt is composed with the stored starting orientation. The yaw
                    // term is negated and pitch and roll are passed as they stand.
                    sa.Settings.Servo.Goal = Quaternion.CreateFromYawPitchRoll(cross.Y, cross.X, cross.Z) * Quaternion.CreateFromYawPitchRoll(-startingOrientation.Y, startingOrientation.X, startingOrientation.Z);
                    // The computed goal is kept in tsa so it can be read back after this method
                    // returns.
                    tsa = sa.Settings.Servo.Goal;

                    // Both motors enter the space only after their goals are set.
                    Game1.bepu.Space.Add(sa);
                    Game1.bepu.Space.Add(sl);
                }
            }
            // The null check runs first, so isAvatarLoaded is never read on a missing avatar.
            // playerIndex is cast to int to index the array.
            if (Game1.avatars[(int)playerIndex] != null && Game1.avatars[(int)playerIndex].isAvatarLoaded)
            {
                // This check indexes Game1.avatars by playerIndex, while the bones and groups
                // above use playerNumber.
                Game1.avatars[(int)playerIndex].ResetExpression();
            }
            #endregion

            #region Root Creation (for use with adventure mode medals, ledge grabs, etc.)
            // The root motors are added to the space but left inactive. They can later be switched
            // on by setting IsActive, without another Space.Add.
            rl = new SingleEntityLinearMotor(Bones[0].bEntity, Bones[0].bEntity.Position);
            // rl's goal is the root bone's position after settling, not the position it was first
            // built at.
            rl.Settings.Mode = MotorMode.Servomechanism;
            rl.IsActive = false;

            // ra is given no goal here, only its mode.
            ra = new SingleEntityAngularMotor(Bones[0].bEntity);
            ra.Settings.Mode = MotorMode.Servomechanism;
            ra.IsActive = false;

            // Both are added while inactive, so they exert nothing until IsActive is set.
            Game1.bepu.Space.Add(rl);
            Game1.bepu.Space.Add(ra);
            #endregion

            #region Shaders
            vAmbient = new Vector3(1f, 1f, 1f);
            vDiffuse = new Vector3(1f, 1f, 1f);
            // 45° becomes 0.785 rad. The aspect ratio is vpDefault's width over the current device
            // viewport's height, so the two viewports can differ.
            mProjection = Matrix.CreatePerspectiveFieldOfView(45.0f * ((float)Math.PI / 180.0f), (float)Game1.vpDefault.Width / (float)Game1.graphics.GraphicsDevice.Viewport.Height, 0.25f, 1000f);

            //Wheel
            qWheel = new TexturedQuad.Quad(Vector3.Backward * 0, Vector3.Backward, Vector3.Up, 1.0f, 1.0f);
            // A new BasicEffect is created on every call, bound to the current graphics device.
            qeWheel = new BasicEffect(Game1.graphics.GraphicsDevice);
            // Lighting is on with ambient and diffuse at full white, so the wheel texture shows at
            // its own colour.
            qeWheel.LightingEnabled = true; // turn on the lighting subsystem. 
            qeWheel.AmbientLightColor = vAmbient;
            qeWheel.DiffuseColor = vDiffuse;
            // World and View start as identity, so the wheel quad does not appear in place until
            // they are set elsewhere.
            qeWheel.World = Matrix.Identity;
            qeWheel.View = Matrix.Identity;
            // The projection clips anything nearer than 0.25 or farther than 1000 from the camera.
            qeWheel.Projection = mProjection;
            qeWheel.TextureEnabled = true;
            // The texture is shared from Game1.texWheel and not loaded here.
            qeWheel.Texture = Game1.texWheel;


            #endregion //Shader

            #endregion //Create Avatar Limbs
        }
    }
}
