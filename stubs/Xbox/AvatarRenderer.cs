// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarRenderer of XNA 4.0 (Xbox 360
// avatars). There is no avatar model here: it holds a 71-bone skeleton built from the game's own
// bone table (src/Actor.CreateActor.cs), a T-pose whose root is at the feet and whose root-to-head height is
// the description's Height, and draws the posed skeleton as plain lines. Expressions are ignored;
// the lights are kept but not used.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarRenderer : IDisposable
    {
        const int BoneCount = 71;

        // The parent of each bone. The parents the game names in its bone table are kept; the
        // bones it never drives (face and inner bones, props, toes, collars) hang off a body bone
        // nearby, always one with a lower index.
        static readonly int[] parentBones =
        {
            -1, 0, 0, 0, 1, 1, 2, 2, 3, 3,
            5, 6, 5, 5, 5, 8, 5, 14, 14, 14,
            12, 11, 16, 15, 19, 20, 19, 19, 22, 19,
            19, 19, 19, 25, 19, 19, 28, 33, 33, 33,
            33, 33, 33, 33, 36, 36, 36, 36, 36, 36,
            36, 37, 38, 39, 40, 43, 44, 45, 46, 47,
            50, 51, 52, 53, 54, 55, 56, 57, 58, 59,
            60,
        };

        // Joint positions (bone index, x, y, z) of the bones that have a place of their own, in the
        // units and axes of the game's ragdoll (Actor.CreateActor.cs): box sizes over h, the pelvis centre at
        // the origin, facing -Z with the right arm along +X. Each joint is where the ragdoll's
        // joint anchor sits. The root is 2.6875 below the pelvis centre, where the game puts the
        // avatar's root (Actor.DrawAndReset.cs); the head's top is 2.32 above it. Every other bone sits on
        // its parent.
        static readonly float[,] joints =
        {
            { 0, 0, -2.6875f, 0 },          // Root
            { 1, 0, 0.2f, 0 },              // BackLower
            { 2, -0.21f, -0.2f, 0 },        // HipLeft
            { 3, 0.21f, -0.2f, 0 },         // HipRight
            { 5, 0, 0.65f, 0 },             // BackUpper
            { 6, -0.21f, -1.12f, 0 },       // KneeLeft
            { 8, 0.21f, -1.12f, 0 },        // KneeRight
            { 11, -0.21f, -2.03f, 0 },      // AnkleLeft
            { 12, -0.12f, 1.2f, 0.0924f },  // CollarLeft
            { 14, 0, 1.35f, 0 },            // Neck
            { 15, 0.21f, -2.03f, 0 },       // AnkleRight
            { 16, 0.12f, 1.2f, 0.0924f },   // CollarRight
            { 19, 0, 1.835f, 0 },           // Head
            { 20, -0.375f, 1.0875f, 0.0924f }, // ShoulderLeft
            { 21, -0.21f, -2.25f, -0.6f },  // ToeLeft
            { 22, 0.375f, 1.0875f, 0.0924f },  // ShoulderRight
            { 23, 0.21f, -2.25f, -0.6f },   // ToeRight
            { 25, -1.175f, 1.0875f, 0.0924f }, // ElbowLeft
            { 28, 1.175f, 1.0875f, 0.0924f },  // ElbowRight
            { 33, -1.675f, 1.0475f, 0.0924f }, // WristLeft
            { 36, 1.675f, 1.0475f, 0.0924f },  // WristRight
            { 37, -2.025f, 1.0575f, 0.0049f }, // FingerIndexLeft
            { 51, -2.185f, 1.0575f, 0.0049f },
            { 61, -2.335f, 1.0575f, 0.0049f },
            { 38, -2.025f, 1.0575f, 0.0777f }, // FingerMiddleLeft
            { 52, -2.195f, 1.0575f, 0.0777f },
            { 62, -2.355f, 1.0575f, 0.0777f },
            { 39, -2.025f, 1.0575f, 0.1071f }, // FingerRingLeft
            { 53, -2.19f, 1.0575f, 0.1071f },
            { 63, -2.345f, 1.0575f, 0.1071f },
            { 40, -2.025f, 1.0575f, 0.1799f }, // FingerSmallLeft
            { 54, -2.16f, 1.0575f, 0.1799f },
            { 64, -2.275f, 1.0575f, 0.1799f },
            { 43, -1.691f, 1.0575f, 0.0737f }, // FingerThumbLeft
            { 55, -1.991f, 1.0575f, 0.0737f },
            { 65, -2.141f, 1.0575f, 0.0737f },
            { 44, 2.025f, 1.0575f, 0.0049f },  // FingerIndexRight
            { 56, 2.185f, 1.0575f, 0.0049f },
            { 66, 2.335f, 1.0575f, 0.0049f },
            { 45, 2.025f, 1.0575f, 0.0777f },  // FingerMiddleRight
            { 57, 2.195f, 1.0575f, 0.0777f },
            { 67, 2.355f, 1.0575f, 0.0777f },
            { 46, 2.025f, 1.0575f, 0.1071f },  // FingerRingRight
            { 58, 2.19f, 1.0575f, 0.1071f },
            { 68, 2.345f, 1.0575f, 0.1071f },
            { 47, 2.025f, 1.0575f, 0.1799f },  // FingerSmallRight
            { 59, 2.16f, 1.0575f, 0.1799f },
            { 69, 2.275f, 1.0575f, 0.1799f },
            { 50, 1.691f, 1.0575f, 0.0737f },  // FingerThumbRight
            { 60, 1.991f, 1.0575f, 0.0737f },
            { 70, 2.141f, 1.0575f, 0.0737f },
        };

        const float RootY = -2.6875f;
        const float HeadTopY = 2.32f;
        const int HeadBone = 19;

        static BasicEffect effect;

        readonly Matrix[] bindPose = new Matrix[BoneCount];
        readonly Matrix[] boneWorlds = new Matrix[BoneCount];
        readonly bool[] isDrawn = new bool[BoneCount];
        readonly VertexPositionColor[] vertices = new VertexPositionColor[2 * BoneCount + 2];
        readonly float headLength;

        /// <summary>
        /// Ready at once. The skeleton is scaled so that root to head top is the description's
        /// Height.
        /// </summary>
        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
        {
            float scale = avatarDescription.Height / (HeadTopY - RootY);

            Vector3[] positions = new Vector3[BoneCount];
            bool[] isPlaced = new bool[BoneCount];
            for (int row = 0; row < joints.GetLength(0); row++)
            {
                int bone = (int)joints[row, 0];
                // Turned half round about Y from the ragdoll's axes: the skeleton faces +Z, its
                // right arm along -X, and the root sits at the origin.
                positions[bone] = new Vector3(-joints[row, 1], joints[row, 2] - RootY, -joints[row, 3]) * scale;
                isPlaced[bone] = true;
            }
            for (int i = 1; i < BoneCount; i++)
            {
                if (!isPlaced[i])
                    positions[i] = positions[parentBones[i]];
            }

            // The bind transforms are relative to the parent. The root's turns the skeleton half
            // round about Y, back onto the ragdoll's axes: the game mirrors every bone rotation it
            // hands over into the skeleton's axes (Game1.Update.cs) but places the root with the
            // ragdoll's own rotation (Actor.DrawAndReset.cs), so the drawn skeleton lies on the ragdoll.
            bindPose[0] = Matrix.CreateRotationY(MathHelper.Pi);
            for (int i = 1; i < BoneCount; i++)
            {
                bindPose[i] = Matrix.CreateTranslation(positions[i] - positions[parentBones[i]]);
                // A bone on its parent has no line; one on the root (at the feet) joins the lower
                // back instead.
                isDrawn[i] = i != 1 && positions[i] != positions[LineParent(i)];
            }
            headLength = avatarDescription.Height - positions[HeadBone].Y;

            BindPose = new ReadOnlyCollection<Matrix>(bindPose);
            ParentBones = new ReadOnlyCollection<int>(parentBones);
            State = AvatarRendererState.Ready;
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public AvatarRendererState State { get; private set; }

        public ReadOnlyCollection<Matrix> BindPose { get; private set; }

        public ReadOnlyCollection<int> ParentBones { get; private set; }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public Vector3 LightDirection { get; set; }

        public Vector3 LightColor { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        static int LineParent(int bone)
        {
            return parentBones[bone] == 0 ? 1 : parentBones[bone];
        }

        /// <summary>
        /// Draws the skeleton posed by bones, one local transform per bone applied before its bind
        /// transform (bones[i] * BindPose[i] * parent's world; the root's parent is World), as
        /// lines in the current viewport. The expression is not drawn.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            GraphicsDevice device = GamerServicesComponent.ActiveGame.GraphicsDevice;
            if (effect == null || effect.IsDisposed || effect.GraphicsDevice != device)
            {
                effect = new BasicEffect(device);
                effect.VertexColorEnabled = true;
            }

            for (int i = 0; i < BoneCount; i++)
            {
                Matrix parentWorld = parentBones[i] == -1 ? World : boneWorlds[parentBones[i]];
                boneWorlds[i] = bones[i] * bindPose[i] * parentWorld;
            }

            Color color = Color.OrangeRed;
            int count = 0;
            for (int i = 1; i < BoneCount; i++)
            {
                if (isDrawn[i])
                {
                    vertices[count++] = new VertexPositionColor(boneWorlds[LineParent(i)].Translation, color);
                    vertices[count++] = new VertexPositionColor(boneWorlds[i].Translation, color);
                }
            }
            vertices[count++] = new VertexPositionColor(boneWorlds[HeadBone].Translation, color);
            vertices[count++] = new VertexPositionColor(Vector3.Transform(new Vector3(0, headLength, 0), boneWorlds[HeadBone]), color);

            effect.World = Matrix.Identity;
            effect.View = View;
            effect.Projection = Projection;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, count / 2);
        }

        /// <summary>
        /// Holds nothing of its own to free: the line effect is shared.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
