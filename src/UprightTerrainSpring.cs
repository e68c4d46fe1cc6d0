using System;
using Microsoft.Xna.Framework;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Entities;
using BEPUphysics.UpdateableSystems;

namespace AvatarPoser
{
	///<summary>
	/// A simple controller which attempts to keep the object upright using another, artificial, ray cast.  
	///</summary>
	public class UprightTerrainSpring : Updateable, IDuringForcesUpdateable
	{
		public float cMult;
		public float turnRate;
		public float tMult=100, tLerp1=.9f, tLerp2=.9f;
		public float crossMult=1;
		public bool isOnGround;
		
		private Vector3 vTurn;
		private Matrix mTurn;
		
		Func<BroadPhaseEntry, bool> rayCastFilter;
		
		public UprightTerrainSpring(Entity entity)
		{
			Entity = entity;
			
			cMult=10;
			turnRate=0;
			isOnGround=false;
			
			vTurn=Vector3.Zero;
			mTurn=Matrix.Identity;
			
			rayCastFilter=RayCastFilter;
		}

		bool RayCastFilter(BroadPhaseEntry entry)
		{
			return entry.CollisionRules.Group==Game1.gameTerrain.gTerrain;
		}
		
		public Entity Entity { get; set; }
		
		//By itself, the Updateable does nothing. This class is an IDuringForcesUpdateable; it 
		//uses that to apply the torques to the entity every timestep updated by the space's ForceUpdater system.
		void IDuringForcesUpdateable.Update(float dt)
		{
			RayCastResult result;
			// Casts straight down from the body's centre and counts only terrain-group hits; with
			// no hit within 100000 units, no torque is applied this step.
			if (Game1.bepu.Space.RayCast(new Ray(Entity.Position, Vector3.Down), 100000f, rayCastFilter, out result))
			{
				var t = Vector3.Zero;
				var r = Vector3.Normalize(new Vector3(result.HitData.Normal.X, result.HitData.Normal.Y, result.HitData.Normal.Z));
				var f = Vector3.Normalize(Entity.OrientationMatrix.Up);
			    // Axis that turns the body's up toward the terrain normal; its length is the sine
			    // of the tilt, so it is zero when already aligned.
			    var torqueVector = Vector3.Cross(f,r);
			    // Damps large tilts: a 30 degree tilt gives length 0.5, so adjust is 1.5 and, with
			    // crossMult 1, the correction is divided by 1.5.
			    var torqueAdjust = MathHelper.Clamp(1 + torqueVector.Length(), 1, 2);
			    var aVel=torqueVector * cMult * dt/(torqueAdjust/crossMult);
				// Steering applies only when moving, turning noticeably and grounded; its return
				// skips the upright-only blend below.
				if (Entity.LinearVelocity.Length()>.01f)
				{
					if (turnRate>.1f || turnRate<-.1f)
					{
						if (isOnGround)
						{
							t=Vector3.Transform(new Vector3(0, turnRate, 0)*tMult*dt, Matrix.CreateFromQuaternion(Entity.Orientation));
							aVel=Vector3.SmoothStep(aVel, aVel+t, tLerp1);
							Entity.AngularVelocity=Vector3.SmoothStep(Entity.AngularVelocity, aVel, tLerp2);
							return;
						}
					}
				}
				// While airborne the angular velocity is left untouched.
				if (isOnGround)
				{
					Entity.AngularVelocity=Vector3.SmoothStep(Entity.AngularVelocity, aVel, tLerp1);
				}
			}
		}
	}
}
