// Stands in for BEPUphysics v1's SolverUpdateable, the base of every constraint the game uses:
// IsActive, and the Jitter2 constraints ("pieces") that do the constraint's work.
using BEPUphysics.Entities;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;

namespace BEPUphysics.Constraints
{
    /// <summary>
    /// A constraint between entity A and entity B, or between A and the world when B is null.
    /// Jitter2 constraints need both bodies in the world, while the game makes constraints before
    /// their entities are added and leaves some in the space after their entities are gone. So
    /// the pieces are made at the start of the first step in which both bodies are in the space,
    /// made again when a body has been replaced, and only switched on and off by IsActive. An
    /// inactive constraint, or one whose bodies are gone, does nothing.
    /// </summary>
    public abstract class SolverUpdateable : ISpaceAttachable
    {
        internal Entity entityA;
        internal Entity entityB;

        Space space;
        RigidBody bodyA;
        RigidBody bodyB;
        Constraint[] pieces;

        protected SolverUpdateable()
        {
            IsActive = true;
        }

        /// <summary>
        /// Whether the constraint acts; may be changed at any time, in or out of the space.
        /// </summary>
        public bool IsActive { get; set; }

        void ISpaceAttachable.OnAdded(Space space)
        {
            this.space = space;
            space.DuringForces += Update;
        }

        void ISpaceAttachable.OnRemoved(Space space)
        {
            space.DuringForces -= Update;
            DropPieces();
            this.space = null;
        }

        /// <summary>
        /// Whether the pieces are solved this step; a motor also needs to be a servo.
        /// </summary>
        internal virtual bool IsSolved
        {
            get { return IsActive; }
        }

        /// <summary>
        /// Makes the Jitter2 constraints for the two bodies; body B is the world's null body when
        /// the constraint has only one entity.
        /// </summary>
        internal abstract Constraint[] CreatePieces(World world, RigidBody a, RigidBody b);

        /// <summary>
        /// Hands this step's goals and softness to the pieces; called only while active.
        /// </summary>
        internal abstract void UpdatePieces(Constraint[] pieces, float dt);

        void Update(float dt)
        {
            RigidBody a = BodyOf(entityA);
            RigidBody b = entityB == null ? space.World.NullBody : BodyOf(entityB);
            if (a == null || b == null)
            {
                // A body that left the world took its Jitter2 constraints with it.
                return;
            }
            if (pieces == null || a != bodyA || b != bodyB)
            {
                DropPieces();
                bodyA = a;
                bodyB = b;
                pieces = CreatePieces(space.World, a, b);
            }
            bool solved = IsSolved;
            for (int i = 0; i < pieces.Length; i++)
            {
                if (pieces[i].IsEnabled != solved)
                {
                    pieces[i].IsEnabled = solved;
                }
            }
            if (solved)
            {
                UpdatePieces(pieces, dt);
            }
        }

        RigidBody BodyOf(Entity entity)
        {
            if (entity.Space != space)
            {
                return null;
            }
            return entity.Body;
        }

        void DropPieces()
        {
            if (pieces != null)
            {
                for (int i = 0; i < pieces.Length; i++)
                {
                    if (pieces[i].IsValid)
                    {
                        space.World.Remove(pieces[i]);
                    }
                }
            }
            pieces = null;
            bodyA = null;
            bodyB = null;
        }
    }
}
