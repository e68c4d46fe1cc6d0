/*
 * Manages the avatar shown for one controller slot, switching between a shared random avatar and
 * the signed-in gamer's avatar as gamers sign in and out. The sign-in and sign-out handlers
 * replace the renderer and set justSignedIn and justSignedOut. LoadRandomAvatar and the
 * asynchronous LoadGamerAvatar callback read those flags to decide which load wins. Update must
 * run each frame: it waits for a new renderer to reach Ready, then copies the skeleton and sets
 * the lighting. Draw renders with the public bonesLocalSpace list as the bone transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarPoser
{
    public class AvatarHandler
    {
        public PlayerIndex playerIndex;
        public string playerName = "";
        public int playerNumber = -1;
        public Gamer pGamer;

        /// <summary>
        /// The first random description is kept here and reused, so a slot returns to the same
        /// random avatar after each sign-out.
        /// </summary>
        public AvatarDescription avatarDescriptionRandom;
        public AvatarDescription avatarDescription;
        public AvatarRenderer avatarRenderer;
        public float avatarHeight;
        public AvatarExpression avatarExpression;
        public int eRightEye, eRightEyebrow, eLeftEye, eLeftEyebrow, eMouth;


        public bool isAvatarLoading, lastAvatarLoading;
        public bool isAvatarLoaded, lastAvatarLoaded;
        public bool justSignedIn;
        public bool justSignedOut;

        public bool isUserAvatar;
        public bool isFemale;

        public Texture2D texPicture;
        public bool hasPicture;

        /// <summary>
        /// Each list has one entry per bind-pose bone and is filled by CopyAvatarStructure; the O
        /// lists hold the pose without local transforms.
        /// </summary>
        List<Matrix> bonesWorldSpace, bonesWorldSpaceO;
        public List<Matrix> bonesLocalSpace;
        List<Matrix> bonesLocalSpaceO;
        List<Matrix> poseCopy;
        List<int> parentsCopy;

        public bool useDefaultExpression = true;


        public AvatarHandler(PlayerIndex pi)
        {
            playerIndex = pi;

            // A load starts here only when no gamer is signed in at this slot; if one is, no
            // renderer exists until a sign-in event or a LoadRandomAvatar call.
            if (Gamer.SignedInGamers[pi] == null)
            {
                isAvatarLoading = true;
                isAvatarLoaded = false;
                isFemale = false;
                LoadRandomAvatar();
            }
            // These are static events, so every handler receives every slot's sign-in and sign-out
            // and filters by playerIndex.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }

        public void Update(float dt)
        {
            if (avatarDescription != null && avatarRenderer != null)
            {
                // The renderer loads asynchronously, and BindPose and ParentBones are read only
                // after it reports Ready, so copying the skeleton waits for that state.
                if (isAvatarLoading && avatarRenderer.State == AvatarRendererState.Ready)
                {
                    CopyAvatarStructure();
                    
                    isAvatarLoading = false;
                    isAvatarLoaded = true;

                    avatarRenderer.LightDirection = Game1.l0Direction;
                    avatarRenderer.LightColor = Game1.l0DiffuseColor;
                    avatarRenderer.AmbientLightColor = new Vector3(0.6f, 0.6f, 0.6f);

                    avatarExpression = new AvatarExpression();
                    avatarHeight = avatarDescription.Height;
                }
            }
        }

        public void SetPlayerNumber(int PlayerNumber)
        {
            playerNumber = PlayerNumber;

            // With no gamer the name is one-based, so playerNumber 0 gives "Player 1".
            if (pGamer != null)
                playerName = pGamer.Gamertag;
            else
                playerName = "Player " + (playerNumber + 1);
        }

        public void ResetExpression()
        {
            avatarExpression = new AvatarExpression();
            useDefaultExpression = true;
            eRightEye = 0;
            eRightEyebrow = 0;
            eLeftEye = 0;
            eLeftEyebrow = 0;
            eMouth = 0;
        }

        public void LoadRandomAvatar()
        {
            // A sign-in has just started a gamer avatar load. This call skips the random load and
            // clears the sign-in flag, so only this one call is swallowed. A sign-out flag stays
            // set for the load's callback, which then drops the gamer's avatar.
            if (justSignedIn == false)
            {
                isAvatarLoading = true;
                isAvatarLoaded = false;

                if (avatarDescriptionRandom == null)
                {
                    avatarDescription = AvatarDescription.CreateRandom();
                    avatarDescriptionRandom = avatarDescription;
                }
                else
                    avatarDescription = avatarDescriptionRandom;

                avatarRenderer = new AvatarRenderer(avatarDescription, false);

                if (texPicture != null)
                {
                    texPicture.Dispose();
                    texPicture = null;
                }
                hasPicture = false;

                if (avatarDescription.BodyType == AvatarBodyType.Female)
                    isFemale = true;
                else
                    isFemale = false;

                isUserAvatar = false;

                justSignedIn = false;
                justSignedOut = false;
            }
            else
            {
                justSignedIn = false;
            }
        }

        public void LoadGamerAvatar(IAsyncResult result)
        {
            // A sign-out after this load began leaves justSignedOut set, and the gamer's result is
            // then dropped in favour of the random avatar.
            if (justSignedOut == false)
            {
                avatarDescription = AvatarDescription.EndGetFromGamer(result);

                if (avatarDescription.IsValid)
                {

                    avatarRenderer = new AvatarRenderer(avatarDescription, false);

                    if (avatarDescription.BodyType == AvatarBodyType.Female)
                        isFemale = true;
                    else
                        isFemale = false;

                    isUserAvatar = true;
                }
                else
                    LoadRandomAvatar();

                justSignedIn = false;
                justSignedOut = false;
            }
            else
            {
                justSignedOut = false;
                justSignedIn = false;
                // Both flags are cleared first so that this LoadRandomAvatar call is not swallowed
                // by the sign-in flag.
                LoadRandomAvatar();
            }
        }

        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            if (e.Gamer != null)
            {
                if (e.Gamer.PlayerIndex == playerIndex)
                {
                    isAvatarLoading = true;
                    isAvatarLoaded = false;

                    // Dropping the old renderer makes Update and Draw skip this slot until the
                    // gamer's renderer exists.
                    if (avatarRenderer != null)
                    {
                        avatarRenderer.Dispose();
                        avatarRenderer = null;
                        avatarDescription = null;
                    }

                    pGamer = e.Gamer;
                    // This flag is set before the request so that a sign-out arriving before the
                    // callback has its LoadRandomAvatar call skipped; the callback then sees
                    // justSignedOut and loads the random avatar itself.
                    justSignedIn = true;
                    AvatarDescription.BeginGetFromGamer(pGamer, LoadGamerAvatar, System.Threading.ThreadState.StopRequested);
                    
                    playerName = pGamer.Gamertag;
                    hasPicture = true;
                    // The stream is disposed once the texture is built; LoadRandomAvatar disposes
                    // this texture when the slot goes back to a random avatar.
                    using (System.IO.Stream picture = pGamer.GetProfile().GetGamerPicture())
                        texPicture = Texture2D.FromStream(Game1.graphics.GraphicsDevice, picture);
                }
            }
            else
            {
                // When the event carries no gamer, every handler that receives it reloads its
                // random avatar.
                LoadRandomAvatar();
            }
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (e.Gamer.PlayerIndex == playerIndex)
            {
                if (avatarRenderer != null)
                {
                    avatarRenderer.Dispose();
                    avatarRenderer = null;
                    avatarDescription = null;
                }
                playerName = "Player " + (playerNumber+1);
                pGamer = null;
                justSignedOut = true;

                isUserAvatar = false;

                // Trace: a sign-in sets justSignedIn, then a sign-out before the gamer load
                // returns sets justSignedOut, and this call only clears justSignedIn. The callback
                // then finds justSignedOut set, clears both flags and loads the random avatar.
                LoadRandomAvatar();
            }
        }

        public void Draw(GraphicsDevice graphics, Matrix world, Matrix view, Matrix projection)
        {
            // Any exception while drawing is swallowed, so this avatar simply draws nothing that
            // frame.
            try
            {
                if (avatarRenderer != null)
                {
                    if (avatarRenderer.State == AvatarRendererState.Ready)
                    {
                        avatarRenderer.World = world;
                        avatarRenderer.View = view;
                        avatarRenderer.Projection = projection;

                        avatarRenderer.Draw(bonesLocalSpace, avatarExpression);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Snapshots the renderer's bind pose and parent indices and gives all four bone lists the
        /// same count with identity entries, so local transforms start as no change on top of the
        /// bind pose.
        /// </summary>
        public void CopyAvatarStructure()
        {
            avatarExpression = new AvatarExpression();

            poseCopy = new List<Matrix>(avatarRenderer.BindPose.Count);
            parentsCopy = new List<int>(avatarRenderer.BindPose.Count);

            bonesWorldSpace = new List<Matrix>(avatarRenderer.BindPose.Count);
            bonesWorldSpaceO = new List<Matrix>(avatarRenderer.BindPose.Count);
            bonesLocalSpace = new List<Matrix>(avatarRenderer.BindPose.Count);
            bonesLocalSpaceO = new List<Matrix>(avatarRenderer.BindPose.Count);


            for (int i = 0; i < avatarRenderer.BindPose.Count; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
                bonesWorldSpaceO.Add(Matrix.Identity);
                bonesLocalSpace.Add(Matrix.Identity);
                bonesLocalSpaceO.Add(Matrix.Identity);
                poseCopy.Add(avatarRenderer.BindPose[i]);
                parentsCopy.Add(avatarRenderer.ParentBones[i]);
            }

            // The O pass uses the bind pose alone; while every local entry is identity, both
            // passes produce the same matrices.
            BonesToWorldSpaceO(0);
            BonesToWorldSpace(0);
        }

        public void BonesToWorldSpace(int counter)
        {
            IList<Matrix> pose = poseCopy;
            IList<int> parents = parentsCopy;
            for (int i = 0; i < pose.Count; i++)
            {
                // Each bone reads its parent's entry as already stored in this pass, so the result
                // is current only when every parent's index is below its child's. Roots, with
                // parent -1, use the renderer's World.
                Matrix wMat = parents[i] != -1 ? bonesWorldSpace[parents[i]] : avatarRenderer.World;
                // XNA uses row vectors, so the local transform applies first, then the bind
                // offset, then the parent's world; an identity local gives the same result as the
                // O pass.
                bonesWorldSpace[i] = Matrix.Multiply(pose[i] * bonesLocalSpace[i], wMat);
            }
        }

        public void BonesToWorldSpaceO(int counter)
        {
            IList<Matrix> pose = poseCopy;
            IList<int> parents = parentsCopy;
            for (int i = 0; i < pose.Count; i++)
            {
                Matrix wMat = parents[i] != -1 ? bonesWorldSpaceO[parents[i]] : avatarRenderer.World;
                bonesWorldSpaceO[i] = Matrix.Multiply(pose[i], wMat);
            }
        }

        public void Dispose()
        {
            avatarRenderer.Dispose();
            avatarRenderer = null;
            avatarDescription = null;
            lastAvatarLoaded = false;
            isAvatarLoaded = false;
        }
    }
}
