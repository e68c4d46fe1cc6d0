// Stands in for BEPUphysics's Space: the simulation, stepped by Jitter2. One Update() is one fixed
// step; Update(dt) takes the whole steps dt has accumulated, at most 3. Each step runs gravity and
// the during-forces updateables, then Jitter2's step, then the collision events of the step.
using System;
using System.Collections.Generic;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities;
using BEPUphysics.Materials;
using BEPUphysics.OtherSpaceStages;
using BEPUphysics.SolverSystems;
using BEPUphysics.Threading;
using BEPUphysics.UpdateableSystems;
using Jitter2;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    public class Space
    {
        /// <summary>
        /// The step limit is fixed at 3 here, unlike BEPUphysics, where it can be set through
        /// TimeStepSettings.MaximumTimeStepsPerFrame.
        /// </summary>
        private const int MaximumTimeStepsPerFrame = 3;

        private readonly List<Entity> entities = new List<Entity>();
        private readonly List<Terrain> terrains = new List<Terrain>();
        private readonly List<IDuringForcesUpdateable> duringForcesUpdateables = new List<IDuringForcesUpdateable>();
        private float accumulatedTime;

        // The collidable pairs that touched at the end of the last step, smaller Id first.
        private HashSet<(Collidable, Collidable)> touching = new HashSet<(Collidable, Collidable)>();
        private HashSet<(Collidable, Collidable)> touchingNow = new HashSet<(Collidable, Collidable)>();

        public Space()
        {
            World = new World();
            World.Gravity = JVector.Zero;
            // Bodies never go to sleep here, unlike BEPUphysics, which by default deactivates
            // entities that stay still.
            World.AllowDeactivation = false;
            World.BroadPhaseFilter = new SpaceBroadPhaseFilter(this);
            World.PreStep += OnPreStep;
            TimeStepSettings = new TimeStepSettings();
            ForceUpdater = new ForceUpdater();
            Solver = new Solver();
            ThreadManager = new SingleThreadManager();
        }

        // The Jitter world.
        internal World World { get; private set; }

        // Raised each step at the same point as IDuringForcesUpdateable.Update(dt).
        internal event Action<float> DuringForces;

        // Raised each step after the Jitter step, before the step's collision events.
        internal event Action EndOfStep;

        public TimeStepSettings TimeStepSettings { get; private set; }

        public ForceUpdater ForceUpdater { get; private set; }

        public Solver Solver { get; private set; }

        public IThreadManager ThreadManager { get; private set; }

        public ReadOnlyList<Entity> Entities
        {
            get { return new ReadOnlyList<Entity>(entities); }
        }

        /// <summary>
        /// An object that is already in a space is not refused here; an entity added twice gets a
        /// second body. BEPUphysics throws an ArgumentException instead.
        /// </summary>
        public void Add(ISpaceObject spaceObject)
        {
            Entity entity = spaceObject as Entity;
            if (entity != null)
            {
                entities.Add(entity);
                entity.OnAdded(this);
            }
            Terrain terrain = spaceObject as Terrain;
            if (terrain != null)
            {
                terrains.Add(terrain);
                terrain.OnAdded(this);
            }
            IDuringForcesUpdateable updateable = spaceObject as IDuringForcesUpdateable;
            if (updateable != null)
            {
                duringForcesUpdateables.Add(updateable);
            }
            ISpaceAttachable attachable = spaceObject as ISpaceAttachable;
            if (attachable != null)
            {
                attachable.OnAdded(this);
            }
        }

        /// <summary>
        /// Removing an object that is not in this space passes quietly here, unlike BEPUphysics,
        /// which throws an ArgumentException.
        /// </summary>
        public void Remove(ISpaceObject spaceObject)
        {
            ISpaceAttachable attachable = spaceObject as ISpaceAttachable;
            if (attachable != null)
            {
                attachable.OnRemoved(this);
            }
            Entity entity = spaceObject as Entity;
            if (entity != null && entities.Remove(entity))
            {
                entity.OnRemoved(this);
            }
            Terrain terrain = spaceObject as Terrain;
            if (terrain != null && terrains.Remove(terrain))
            {
                terrain.OnRemoved(this);
            }
            IDuringForcesUpdateable updateable = spaceObject as IDuringForcesUpdateable;
            if (updateable != null)
            {
                duringForcesUpdateables.Remove(updateable);
            }
        }

        // Exactly one step of TimeStepDuration.
        public void Update()
        {
            Step();
        }

        public void Update(float dt)
        {
            accumulatedTime += dt;
            int steps = 0;
            while (accumulatedTime >= TimeStepSettings.TimeStepDuration && steps < MaximumTimeStepsPerFrame)
            {
                Step();
                accumulatedTime -= TimeStepSettings.TimeStepDuration;
                steps++;
            }
        }

        // The closest hit, along ray.Direction up to maximumLength times its length, among the
        // entries the filter accepts; the filter is asked before each entry's exact test.
        public bool RayCast(Ray ray, float maximumLength, Func<BroadPhaseEntry, bool> filter, out RayCastResult result)
        {
            result = default(RayCastResult);
            IDynamicTreeProxy proxy;
            JVector normal;
            float lambda;
            DynamicTree.RayCastFilterPre pre = candidate =>
            {
                BroadPhaseEntry entry = EntryOf(candidate);
                return entry != null && (filter == null || filter(entry));
            };
            if (!World.DynamicTree.RayCast(Conversions.ToJ(ray.Position), Conversions.ToJ(ray.Direction), maximumLength, pre, null, out proxy, out normal, out lambda))
            {
                return false;
            }
            result.HitData.Location = ray.Position + ray.Direction * lambda;
            result.HitData.Normal = Conversions.ToXna(normal);
            result.HitData.T = lambda;
            return true;
        }

        public void Dispose()
        {
            if (World.IsDisposed)
            {
                return;
            }
            // The entities keep their last state once the world is gone.
            foreach (Entity entity in entities)
            {
                entity.OnRemoved(this);
            }
            entities.Clear();
            terrains.Clear();
            duringForcesUpdateables.Clear();
            World.Dispose();
        }

        internal static BroadPhaseEntry EntryOf(IDynamicTreeProxy proxy)
        {
            TerrainProxy terrainProxy = proxy as TerrainProxy;
            if (terrainProxy != null)
            {
                return terrainProxy.Terrain;
            }
            RigidBodyShape shape = proxy as RigidBodyShape;
            if (shape != null && shape.RigidBody != null)
            {
                return shape.RigidBody.Tag as BroadPhaseEntry;
            }
            return null;
        }

        private void Step()
        {
            World.SolverIterations = (Solver.IterationLimit, World.SolverIterations.Item2);
            World.Step(TimeStepSettings.TimeStepDuration, false);
            if (EndOfStep != null)
            {
                EndOfStep();
            }
            DispatchCollisionEvents();
        }

        // Gravity, then the during-forces updateables, before Jitter detects and solves contacts.
        private void OnPreStep(TimeStep timeStep)
        {
            float dt = TimeStepSettings.TimeStepDuration;
            JVector gravity = Conversions.ToJ(ForceUpdater.Gravity * dt);
            for (int i = 0; i < entities.Count; i++)
            {
                Entity entity = entities[i];
                if (entity.IsDynamic && entity.Body != null)
                {
                    entity.Body.Velocity += gravity;
                }
            }
            for (int i = 0; i < duringForcesUpdateables.Count; i++)
            {
                duringForcesUpdateables[i].Update(dt);
            }
            if (DuringForces != null)
            {
                DuringForces(dt);
            }
        }

        // Finds the pairs that touch now, sets their friction and bounciness from the two
        // materials, and raises the events of pairs that started or stopped touching. A pair
        // touches while one of its contacts is valid or was solved in this step, so contacts that
        // break as a body slides and are found again next step do not end the touch.
        private void DispatchCollisionEvents()
        {
            touchingNow.Clear();
            for (int i = 0; i < entities.Count; i++)
            {
                RigidBody body = entities[i].Body;
                if (body == null)
                {
                    continue;
                }
                foreach (Arbiter arbiter in body.Contacts)
                {
                    Collidable a = arbiter.Body1.Tag as Collidable;
                    Collidable b = arbiter.Body2.Tag as Collidable;
                    if (a == null || b == null)
                    {
                        continue;
                    }
                    ref ContactData data = ref arbiter.Handle.Data;
                    Material ma = MaterialOf(a);
                    Material mb = MaterialOf(b);
                    data.Friction = (ma.StaticFriction + ma.KineticFriction + mb.StaticFriction + mb.KineticFriction) / 4;
                    data.Restitution = Math.Max(ma.Bounciness, mb.Bounciness);
                    if (data.UsageMask != 0)
                    {
                        touchingNow.Add(a.Id < b.Id ? (a, b) : (b, a));
                    }
                }
            }
            HashSet<(Collidable, Collidable)> previous = touching;
            touching = touchingNow;
            touchingNow = previous;
            foreach ((Collidable, Collidable) pair in touching)
            {
                if (!previous.Contains(pair))
                {
                    RaiseInitialCollisionDetected(pair.Item1, pair.Item2);
                    RaiseInitialCollisionDetected(pair.Item2, pair.Item1);
                }
            }
            foreach ((Collidable, Collidable) pair in previous)
            {
                if (!touching.Contains(pair))
                {
                    RaiseCollisionEnded(pair.Item1, pair.Item2);
                    RaiseCollisionEnded(pair.Item2, pair.Item1);
                }
            }
        }

        private static void RaiseInitialCollisionDetected(Collidable sender, Collidable other)
        {
            EntityCollidable entityCollidable = sender as EntityCollidable;
            if (entityCollidable != null)
            {
                entityCollidable.Events.OnInitialCollisionDetected(other);
            }
        }

        private static void RaiseCollisionEnded(Collidable sender, Collidable other)
        {
            EntityCollidable entityCollidable = sender as EntityCollidable;
            if (entityCollidable != null)
            {
                entityCollidable.Events.OnCollisionEnded(other);
            }
        }

        private static Material MaterialOf(Collidable collidable)
        {
            EntityCollidable entityCollidable = collidable as EntityCollidable;
            if (entityCollidable != null)
            {
                return entityCollidable.Entity.Material;
            }
            return ((Terrain)collidable).Material;
        }
    }
}
