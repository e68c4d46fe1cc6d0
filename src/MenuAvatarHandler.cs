/*
 * Loads a randomly generated avatar and follows its loading through repeated Update calls. Once
 * the renderer reports Ready, it copies the bind pose and parent bone indices into its own lists,
 * creates identity local bone transforms and a neutral expression, and computes world-space bone
 * matrices. Draw passes bonesLocalSpace and avatarExpression to the renderer, so callers pose the
 * avatar by writing into bonesLocalSpace. After Dispose, Update and Draw do nothing until
 * LoadRandomAvatar creates a new avatar.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;


namespace AvatarPoser
{
	public class MenuAvatarHandler
	{
		public bool isAvatarLoading;
		public bool lastAvatarLoading;
		public bool isAvatarLoaded;
		public bool lastAvatarLoaded;

		public AvatarDescription avatarDescription;
		public AvatarRenderer avatarRenderer;
		public float avatarHeight;

		public AvatarExpression avatarExpression;

		public int eRightEye;
		public int eRightEyebrow;
		public int eLeftEye;
		public int eLeftEyebrow;
		public int eMouth;

		/// <summary>
		/// The plain lists include each bone's local transform, while the lists ending in O hold
		/// the bind pose alone.
		/// </summary>
		List<Matrix> bonesWorldSpace;
		List<Matrix> bonesWorldSpaceO;
		public List<Matrix> bonesLocalSpace;
		List<Matrix> bonesLocalSpaceO;
		List<Matrix> poseCopy;
		List<Int32> parentsCopy;
		
		public bool useDefaultExpression=true;

		public MenuAvatarHandler()
		{
    		isAvatarLoading = true;
    		isAvatarLoaded = false;
			
			LoadRandomAvatar();
		}

		public void Update(float dt)
		{
			if (avatarDescription!=null && avatarRenderer!=null)
			{
    			// The bone data is copied once per avatar, because isAvatarLoaded stays true until
    			// LoadRandomAvatar or Dispose clears it.
    			if (!isAvatarLoaded)
    			{
			        if (avatarRenderer.State == AvatarRendererState.Ready)
			        {
			            // The avatar is ready to draw; update our state.
			            CopyAvatarStructure();
			            isAvatarLoading = false;
			            isAvatarLoaded = true;
			
						avatarExpression=new AvatarExpression();
						avatarHeight=avatarDescription.Height;
			        }
    			}
			}
		}

		public void LoadRandomAvatar()
		{
    		isAvatarLoading = true;
    		isAvatarLoaded = false;
		
			// The renderer loads in the background, so its State becomes Ready only later, and
			// Update checks for that on each call.
			avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription, false);
		}
		
		public void Draw(GraphicsDevice graphics, Matrix world, Matrix view, Matrix projection)
		{
			// Draw the avatar.
			try
			{
		        // The empty catch below swallows any exception from these checks or from drawing,
		        // so a failed draw only leaves the avatar out of that frame.
		        if (avatarRenderer!=null)
		        {
		            if (avatarRenderer.State == AvatarRendererState.Ready)
		            {
			            // Draw the avatar.
						avatarRenderer.World = world;
						avatarRenderer.View = view;
						avatarRenderer.Projection = projection;
			            avatarRenderer.Draw(bonesLocalSpace, avatarExpression);
		            }
		        }
			}
			catch{}
		}
		
		public void CopyAvatarStructure()
		{
			poseCopy = new List<Matrix>(avatarRenderer.BindPose.Count);
			parentsCopy = new List<Int32>(avatarRenderer.BindPose.Count);
			bonesWorldSpace = new List<Matrix>(avatarRenderer.BindPose.Count);
			bonesWorldSpaceO = new List<Matrix>(avatarRenderer.BindPose.Count);
			bonesLocalSpace = new List<Matrix>(avatarRenderer.BindPose.Count);
			bonesLocalSpaceO = new List<Matrix>(avatarRenderer.BindPose.Count);
            
			// All six lists are sized to the bind pose count, so index i refers to the same bone
			// in every list.
			for (int i = 0; i < avatarRenderer.BindPose.Count; ++i)
            {
				bonesWorldSpace.Add(Matrix.Identity);
				bonesWorldSpaceO.Add(Matrix.Identity);
				bonesLocalSpace.Add(Matrix.Identity);
				bonesLocalSpaceO.Add(Matrix.Identity);
				poseCopy.Add(avatarRenderer.BindPose[i]);				
				parentsCopy.Add(avatarRenderer.ParentBones[i]);
			}
			
			BonesToWorldSpaceO(0);
			BonesToWorldSpace(0);
		}
	
		public void BonesToWorldSpace(int counter)
		{
			IList<Matrix> pose = poseCopy;
			IList<Int32> parents = parentsCopy;

			Int32 numBones = pose.Count;
			
			// Each bone's parent must have a lower index, so the parent's world matrix is already
			// updated in this pass. For example, root bone 0 (parent -1) gets pose[0] × local[0] ×
			// World, and a bone 1 with parent 0 gets pose[1] × local[1] × world[0].
			for (Int32 bone = 0; bone < numBones; bone++)
			{
				Matrix parentWorld =	(parents[bone] != -1) ? 
										(bonesWorldSpace[parents[bone]]) : 
										(avatarRenderer.World);
                                    
				bonesWorldSpace[bone] = Matrix.Multiply(
											Matrix.Multiply(
												pose[bone], 
												bonesLocalSpace[bone]), 
											parentWorld);
			}
		}
				
		public void BonesToWorldSpaceO(int counter)
		{
			IList<Matrix> pose = poseCopy;
			IList<Int32> parents = parentsCopy;

			Int32 numBones = pose.Count;
			
			for (Int32 bone = 0; bone < numBones; bone++)
			{
				Matrix parentWorld =	(parents[bone] != -1) ? 
										(bonesWorldSpaceO[parents[bone]]) : 
										(avatarRenderer.World);
                                    
				// The local transform is left out here, so the result is the bind pose chained
				// through the parents and the renderer's World.
				bonesWorldSpaceO[bone] = Matrix.Multiply(
											pose[bone], 
											parentWorld);
			}
		}
		
		public void Dispose()
		{
            // A renderer must still exist here, because Dispose is called on it before it is
            // cleared.
            avatarRenderer.Dispose();
            avatarRenderer = null;
            avatarDescription = null;
			lastAvatarLoaded=false;
    		isAvatarLoaded = false;
		}
	}
}
