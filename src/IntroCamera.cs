using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarPoser
{
    /// <summary>
    /// Camera that precomputes a Catmull-Rom point list and moves one point per Update, so its
    /// speed depends on frame rate, not on speedMax.
    /// </summary>
    public class IntroCamera
    {
        #region Variables

        //Top Down view
        public Vector3 Position;
        public float yaw, YawAngle, pitch;

        //Path
        public float speedMax, speed;
        public List<Vector3> points;
        public float pCount;
        public int targetPoint;
        public Vector3 vLookAt;

        //Other Vars
        public float vOffset;
        public bool hasStarted, isRunning;

        public Matrix ViewMatrix;
        public Matrix ProjectionMatrix;
        public Matrix WorldMatrix;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Camera that flies along a Catmull-Rom curve built from the given path points.
        /// </summary>
        /// <param name="CameraSpeed">How fast camera moves across the field</param>
        /// <param name="PathPoints">How many points should the loop have 4 is ussually enought</param>
        public IntroCamera(float CameraSpeed,
        List<Vector3> PathPoints,int Segments, Vector3 LookAtTarget,
        float VOffsetStart, Matrix ProjMatrix)
        {

            #region Current
            speed = 0;
            speedMax = CameraSpeed;

            vOffset = VOffsetStart;

            #region Generate Curve Array (better - 2013.5.31)

            points = new List<Vector3>();
            Vector3 nVec;


            // The end points are doubled so the curve has the control points it needs. With one or
            // no points the list stays empty, and reading points[0] below throws.
            if (PathPoints.Count == 2)
            {
                // Each span adds Segments samples at t = i/Segments for i from 0 to Segments-1,
                // and the next span supplies its end point. The last span of a two- or
                // three-point path also samples t = 1, so the camera ends on the last point.
                for (int i = 0; i <= Segments; i++)
                {
                    nVec = Vector3.CatmullRom(
                        PathPoints[0],
                        PathPoints[0],
                        PathPoints[1],
                        PathPoints[1], (float)i / Segments);

                    points.Add(nVec);
                }
            }
            else if (PathPoints.Count == 3)
            {
                for (int i = 0; i < Segments; i++)
                {
                    nVec = Vector3.CatmullRom(
                        PathPoints[0],
                        PathPoints[0],
                        PathPoints[1],
                        PathPoints[2], (float)i / Segments);

                    points.Add(nVec);
                }
                for (int i = 0; i <= Segments; i++)
                {
                    nVec = Vector3.CatmullRom(
                        PathPoints[0],
                        PathPoints[1],
                        PathPoints[2],
                        PathPoints[2], (float)i / Segments);

                    points.Add(nVec);
                }
            }

            else if (PathPoints.Count > 3)
            {
                // first, find the segments along the first three cameraPoints
                for (int i = 0; i < Segments; i++)
                {
                    nVec = Vector3.CatmullRom(
                        PathPoints[0],
                        PathPoints[0],
                        PathPoints[1],
                        PathPoints[2], (float)i / Segments);

                    points.Add(nVec);
                }

                // then, for all but the last and second to last camera positions, interpolate between them using catmullrom
                for (int j = 2; j < PathPoints.Count - 1; j++)
                {
                    for (int i = 0; i < Segments; i++)
                    {
                        nVec = Vector3.CatmullRom(
                            PathPoints[j-2],
                            PathPoints[j-1],
                            PathPoints[j],
                            PathPoints[j+1], (float)i / Segments);

                        points.Add(nVec);

                    }

                }
                // The step starts at 1 and eases toward 0.08, so samples pile up near the last
                // point and the camera slows there. For example, with Segments 20 the tail adds
                // well over 20 points.
                float hcCounter = 0;
                float hcPush = 1;

                // for the last part, we need to interpolate between the final three camera positions.
                //, sticking to the last one longer.

                while (hcCounter < Segments)
                {
                    nVec = Vector3.CatmullRom(
                        PathPoints[PathPoints.Count - 3],
                        PathPoints[PathPoints.Count - 2],
                        PathPoints[PathPoints.Count - 1],
                        PathPoints[PathPoints.Count - 1], hcCounter / Segments);

                    points.Add(nVec);

                    hcCounter += hcPush;
                    hcPush = MathHelper.SmoothStep(hcPush, 0.08f, 0.06f);
                }
            }
            #endregion
            #endregion

            // pCount is the camera position counter used by Update() 
            pCount =points.Count-1;

            // The camera starts at the first sample, but targetPoint stays 0 until StartCamera
            // sets it to 1. A started camera therefore skips a repeat of point 0.
            Position = points[0];
            vLookAt = LookAtTarget;
            ProjectionMatrix = ProjMatrix;        
        }

        #endregion

        #region Methods

        public void StartCamera()
        {
            hasStarted = true;
            isRunning = true;

            targetPoint = 1;
        }


        public void Update(float dt)
        {
            if (isRunning)
            {
                // Position jumps to the next stored sample each call, and dt is not used, so the
                // same path takes longer at lower frame rates.
                Position = points[targetPoint];

                vOffset = MathHelper.SmoothStep(vOffset, 0, 0.01f);


                // pCount is Count-1, so the last index is shown once before running stops; after
                // that the camera holds the final point.
                if (targetPoint < pCount)
                {
                    targetPoint++;
                }
                else
                {
                    isRunning = false;
                }
            }

            WorldMatrix = Matrix.Identity;
            
            // The extra pitch rotation of vOffset radians is applied after the look-at. It eases
            // 1% of the way toward 0 each frame only while running.
            ViewMatrix = Matrix.CreateLookAt(Position, vLookAt, Vector3.Up)
                *Matrix.CreateFromYawPitchRoll(0, vOffset, 0);


            // The camera's world Backward vector is taken from the inverse view, and Atan2(X, Z)
            // gives its heading around the Y axis.
            YawAngle = (float)Math.Atan2(
                Matrix.Invert(ViewMatrix).Backward.X,
                Matrix.Invert(ViewMatrix).Backward.Z);
        }

        public void Dispose()
        {
            for (int i = points.Count - 1; i >= 0; i--)
                points.RemoveAt(i);


            points = null;
        }

        #endregion
    }
}
