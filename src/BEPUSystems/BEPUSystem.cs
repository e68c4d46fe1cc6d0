/*
 * Wraps a BEPUphysics Space together with the fonts, sprite batch and three cameras used to run
 * and profile the simulation. The constructor builds the space through ResetSpace, then loads
 * fonts and creates drawing objects on Game1's graphics device. Each frame, one Update overload
 * advances the space through the matching UpdateSpace, which times every Space.Update call, and
 * then updates whichever cameras have a matching Game1 player. DrawPerf and DrawUI turn those
 * timings, frame times and a periodic memory reading into displayed figures. Dispose tears the
 * space down and clears Game1.bepu, after which the object cannot be updated again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysicsDrawer.Lines;
using BEPUphysicsDrawer.Font;
using BEPUphysicsDrawer;
using System.Diagnostics;
using BEPUphysics.Entities;
using BEPUphysics.PositionUpdating;
using BEPUphysics.Settings;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.CollisionRuleManagement;
  
namespace AvatarPoser.BEPUSystems {
  public class BEPUSystem  {   
    int step;
    public bool debugPhysics;

    public bool isWireframe;
    private ContentManager bepuContent;
    public Space Space;
    public BasicEffect LineDrawer;
    public SpriteBatch UIDrawer;
    public TextDrawer DataTextDrawer;
    public TextDrawer TinyTextDrawer;
    public SpriteFont dataFont;
    public SpriteFont tinyFont;
    public SpriteFont scoreFont;

    public double FPSlastTime = 0d;
    public double FPStotalSinceLast = 0d;
    public double FPStoDisplay;
    public double averagePhysicsTime;
    public int FPStotalFramesSinceLast = 0;
    public bool displayConstraints;
    public bool displayMenu;
    public bool displayContacts;
    public bool displayBoundingBoxes;
    public bool displaySimulationIslands;

    public double PhysicsTime;
    public int accumulatedPhysicsFrames;
    public double accumulatedPhysicsTime;
    public double previousTimeMeasurement;
    public Texture2D whitePixel;
    public bool renderModel;
    float y2Start;
    float yStart;
    Vector2 bgOffset;
    Color bgColor;
    Color fgColor;
    Func<BroadPhaseEntry, bool> rayCastFilter;
    /// <summary>
    /// Accepts a broad-phase entry only when its personal collision rule compares at or below
    /// CollisionRule.Normal by enum order.
    /// </summary>
    public bool RayCastFilter(BroadPhaseEntry entry) {
      return entry.CollisionRules.Personal <= CollisionRule.Normal;
    }

    /// <summary>
    /// Cached memory text, refreshed only every 120 draw calls because reading it forces a full
    /// garbage collection.
    /// </summary>
    string sMem = "";

    public float normalCameraDistance = 25f;
    public float normalCameraDistance2 = 35f;
    public float normalCameraYOffset = 4f;
    public float normalCameraYOffset2 = 2f;
    public float normalCameraPitch = MathHelper.ToRadians(0f);
    public float normalCameraYaw = MathHelper.ToRadians(0f);

    /// <summary>
    /// Indexed by player slot 0 to 2, matching Game1.player and Game1.gps in Update.
    /// </summary>
    public Camera[] Camera = new Camera[3];
    public bool[] isChaseCamera = new bool[3];
    public float[] cameraDistance = new float[3];

    private readonly List<VertexPositionColor> collisionNormalList = new List<VertexPositionColor>();
    private readonly List<VertexPositionColor> boundingBoxLines = new List<VertexPositionColor>();

    public bool displayEntities = true;
    public bool displayUI = true;
    /// <summary>
    /// Fixed physics step length in seconds; Update copies it into the space every frame, so
    /// changing it takes effect on the next step.
    /// </summary>
    public float tr = 1.0f / 60.0f;

    public BEPUSystem(ContentManager content) {
      this.bepuContent = content;
      ResetSpace();
      // ResetSpace has already run, so this collection happens before the fonts and drawing
      // objects are created.
      GC.Collect();
    
      dataFont = content.Load<SpriteFont>(@"Fonts\QuartzMS32");
      tinyFont = content.Load<SpriteFont>(@"Fonts\TinyFont");
      scoreFont = content.Load<SpriteFont>(@"Fonts\Miramonte20Bold");
      // Game1.graphics must already hold a graphics device when this object is constructed.
      this.LineDrawer = new BasicEffect(Game1.graphics.GraphicsDevice);
      this.UIDrawer = new SpriteBatch(Game1.graphics.GraphicsDevice);

      DataTextDrawer = new TextDrawer(UIDrawer, dataFont, Color.White);
      TinyTextDrawer = new TextDrawer(UIDrawer, tinyFont, Color.White);
      isWireframe = false;
      debugPhysics = false;

      bgOffset = new Vector2(4, 4);
      yStart = 350;
      y2Start = 100;
      bgColor = Color.White;
      fgColor = Color.Black;
    }


    /// <summary>
    /// Resets the physics space.
    /// </summary>
    public void ResetSpace() {
      Space = new Space();

      // Each worker thread pins itself to the given processor index when the thread manager starts
      // it.
      Space.ThreadManager.AddThread(a => { Thread.CurrentThread.SetProcessorAffinity(1); }, null);
      Space.ThreadManager.AddThread(a => { Thread.CurrentThread.SetProcessorAffinity(3); }, null);
      Space.ThreadManager.AddThread(a => { Thread.CurrentThread.SetProcessorAffinity(5); }, null);

      rayCastFilter = RayCastFilter;
      
      // MotionSettings are static, so these two flags apply to every space, not only this one.
      MotionSettings.UseRk4AngularIntegration = true;
      MotionSettings.ConserveAngularMomentum = true;
      Space.TimeStepSettings.TimeStepDuration = tr;
      Space.ForceUpdater.Gravity = new Vector3(0, -98.6f, 0);
      Space.Solver.IterationLimit = 25;
    }


    /// <summary>
    /// Updates the state of the physics simulation and cameras.
    /// </summary>
    public void Update(GameTime gameTime) {
      // dt is read before the early returns; a paused frame still reads it but does no work.
      float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
    
      if (Game1.isPaused) return;
      // The simulation and cameras run only when player 0, player 2 or the splash screens exist.
      if (Game1.player[0] == null && Game1.player[2] == null && Game1.splashScreens == null) return;

      Space.TimeStepSettings.TimeStepDuration = tr;
      UpdateSpace(gameTime);
    
      if (Camera[0] != null && Game1.player[0] != null) Camera[0].Update(dt, Game1.gps[0]);
      if (Camera[1] != null && Game1.player[1] != null) Camera[1].Update(dt, Game1.gps[1]);
      if (Camera[2] != null && Game1.player[2] != null) Camera[2].Update(dt, Game1.gps[2]);

      // When player 2 and the splash screens are both present, Camera[2] is updated a second time
      // in the same frame.
      if (Camera[2] != null && Game1.splashScreens != null) Camera[2].Update(dt, Game1.gps[2]);
    }

    /// <summary>
    /// Updates the state of the physics simulation and cameras.
    /// </summary>
    public void Update(float dt) {
    
      if (Game1.isPaused) return;
      if (Game1.player[0] == null && Game1.player[2] == null && Game1.splashScreens == null) return;

      Space.TimeStepSettings.TimeStepDuration = tr;
      UpdateSpace(dt);
    
      if (Camera[0] != null && Game1.player[0] != null) Camera[0].Update(dt, Game1.gps[0]);
      if (Camera[1] != null && Game1.player[1] != null) Camera[1].Update(dt, Game1.gps[1]);
      if (Camera[2] != null && Game1.player[2] != null) Camera[2].Update(dt, Game1.gps[2]);

      if (Camera[2] != null && Game1.splashScreens != null) Camera[2].Update(dt, Game1.gps[2]);
    }
    
    /// <summary>
    /// Space.Update() with no argument runs a single step of TimeStepDuration, whatever the real
    /// elapsed time was.
    /// </summary>
    public void UpdateSpace(GameTime gameTime) {
      TimeSpan elapsedTime = gameTime.ElapsedGameTime;
      double timeElapsedSeconds = elapsedTime.TotalSeconds;
      long timeBeforePhysicsStep = Stopwatch.GetTimestamp();
      Space.Update();
      long physicsUpdateTime = Stopwatch.GetTimestamp();
      accumulatedPhysicsTime += (physicsUpdateTime - timeBeforePhysicsStep) / (double)Stopwatch.Frequency;
      accumulatedPhysicsFrames++;

      previousTimeMeasurement += gameTime.ElapsedGameTime.TotalSeconds;
      // Every 0.3 s window yields a mean wall time per Space.Update call, for example 18 calls
      // totalling 0.036 s give PhysicsTime 0.002 s. The frame counter is at least 1 here, so the
      // division is safe, and subtracting 0.3 instead of zeroing carries the overshoot into the
      // next window.
      if (previousTimeMeasurement > 0.3f) {
        previousTimeMeasurement -= 0.3f;
        PhysicsTime = accumulatedPhysicsTime / accumulatedPhysicsFrames;
        accumulatedPhysicsTime = 0;
        accumulatedPhysicsFrames = 0;
      }
    }

    public void UpdateSpace(float dt) {
      long timeBeforePhysicsStep = Stopwatch.GetTimestamp();
      // Passing dt lets the space decide how many fixed steps of TimeStepDuration to take. The
      // timing below therefore covers all of those steps together.
      Space.Update(dt);
      long physicsUpdateTime = Stopwatch.GetTimestamp();
      accumulatedPhysicsTime += (physicsUpdateTime - timeBeforePhysicsStep) / (double)Stopwatch.Frequency;
      accumulatedPhysicsFrames++;

      previousTimeMeasurement += dt;
      if (previousTimeMeasurement > 0.3f) {
        previousTimeMeasurement -= 0.3f;
        PhysicsTime = accumulatedPhysicsTime / accumulatedPhysicsFrames;
        accumulatedPhysicsTime = 0;
        accumulatedPhysicsFrames = 0;
      }
    }
   
    
    public void Draw(GraphicsDevice graphics, GameTime gameTime, Matrix view, Matrix projection) {
    }

    public void DrawPerf(GraphicsDevice graphics, GameTime gameTime) {
      TimeSpan elapsedTime = gameTime.ElapsedGameTime;
      double timeElapsedSeconds = elapsedTime.TotalSeconds;
    
      // Resets the text column to 50 every call, replacing the 350 set in the constructor.
      yStart = 50f;
      // step is shared with DrawUI, so calling both each frame refreshes the memory text every 60
      // frames instead of 120.
      step++;
      if (step == 120) {
        // Bytes are divided by 1048576 to give megabytes, so 52428800 bytes show as "50.00MB".
        sMem = (GC.GetTotalMemory(true) / (1048576f)).ToString("#.00") + "MB";
        step = 0;
      }

      UIDrawer.Begin();

      if (displayUI) {
        FPStotalSinceLast += gameTime.ElapsedGameTime.TotalSeconds;
        FPStotalFramesSinceLast++;

        // The display refreshes once more than 0.25 s has passed. For example, 15 frames totalling
        // 0.25 s average 0.01667 s and show 60.0 FPS. A physics time of 0.002 s shows as 2.0, in
        // milliseconds.
        if ((gameTime.TotalGameTime.TotalSeconds - FPSlastTime) > 0.25d) {
          // Zero-length frames skip the refresh, and the running totals keep accumulating until a
          // frame with nonzero time arrives.
          if (gameTime.ElapsedGameTime.TotalSeconds > 0.0f) {
            double average = FPStotalSinceLast / FPStotalFramesSinceLast;
            FPSlastTime = gameTime.TotalGameTime.TotalSeconds;
            FPStoDisplay = System.Math.Round(1f / average, 1);
            averagePhysicsTime = Math.Round(1000f * PhysicsTime, 1);
            
            FPStotalSinceLast = 0;
            FPStotalFramesSinceLast = 0;
          }
        }

        // Row spacing is half the height of a measured glyph plus 12 pixels. Rows 0, 1 and 2 are
        // placed at multiples of it below yStart.
        float tStrHeight = dataFont.MeasureString("F").Y / 2f + 12;

        // Each line is drawn twice: first in bgColor shifted by bgOffset, then in fgColor at the
        // true position, so a white copy sits behind the black text.
        DataTextDrawer.Color = bgColor;
        DataTextDrawer.Draw("FPS: ", FPStoDisplay, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 0.00f)) + bgOffset);
        DataTextDrawer.Color = fgColor;
        DataTextDrawer.Draw("FPS: ", FPStoDisplay, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 0.00f)));
        DataTextDrawer.Color = bgColor;
        DataTextDrawer.Draw("MEM: " + sMem, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 1.00f)) + bgOffset);
        DataTextDrawer.Color = fgColor;
        DataTextDrawer.Draw("MEM: " + sMem, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 1.00f)));

        DataTextDrawer.Color = bgColor;
        DataTextDrawer.Draw("Physics Time: " + averagePhysicsTime, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 2.00f)) + bgOffset);
        DataTextDrawer.Color = fgColor;
        DataTextDrawer.Draw("Physics Time: " + averagePhysicsTime, Game1.vUpperLeft + new Vector2(0, yStart + (tStrHeight * 2.00f)));
      }
    
      UIDrawer.End();
    }

    public void DrawUI(GraphicsDevice graphics, GameTime gameTime) {
      step++;
      if (step == 120) {
        sMem = (GC.GetTotalMemory(true) / (1048576f)).ToString("#.00") + "MB";
        step = 0;
      }

      UIDrawer.Begin();

      if (displayUI) {
        FPStotalSinceLast += gameTime.ElapsedGameTime.TotalSeconds;
        FPStotalFramesSinceLast++;

        // Keeps the FPS and physics averages current even though this method draws no text between
        // Begin and End.
        if ((gameTime.TotalGameTime.TotalSeconds - FPSlastTime) > 0.25d) {
          if (gameTime.ElapsedGameTime.TotalSeconds > 0.0f) {
            double average = FPStotalSinceLast / FPStotalFramesSinceLast;
            FPSlastTime = gameTime.TotalGameTime.TotalSeconds;
            FPStoDisplay = System.Math.Round(1f / average, 1);
            averagePhysicsTime = Math.Round(1000f * PhysicsTime, 1);

            FPStotalSinceLast = 0;
            FPStotalFramesSinceLast = 0;
          }
        }

        float tStrHeight = dataFont.MeasureString("F").Y / 2f;
      }

      UIDrawer.End();
    }

    public void Dispose() {
      Camera[0] = null;
      Camera[1] = null;
      // Restores the library's default settings before the space is disposed, which undoes the
      // settings changed in ResetSpace.
      ConfigurationHelper.ApplyDefaultSettings(Space);
      Space.Dispose();
      Space = null;
      LineDrawer.Dispose();
      UIDrawer.Dispose();
      // Space is null from here on, so a later Update or ResetSpace-free use of this instance
      // would throw a NullReferenceException.
      Game1.bepu = null;
    }

    static RasterizerState Wireframe = new RasterizerState() { FillMode = FillMode.Solid };
  }
 
}
