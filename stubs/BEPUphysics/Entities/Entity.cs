// Stands in for BEPUphysics's Entity: a rigid body. Outside a Space it keeps its state itself;
// while in a Space a Jitter2 RigidBody carries it.
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities
{
    public class Entity : ISpaceObject
    {
        private Vector3 position;
        private Quaternion orientation = Quaternion.Identity;
        private Vector3 linearVelocity;
        private Vector3 angularVelocity;
        private Matrix3X3 localInertiaTensorInverse;
        private readonly float mass;

        internal Entity(Vector3 position, float mass, bool isDynamic, Matrix3X3 localInertiaTensorInverse)
        {
            this.position = position;
            this.mass = mass;
            this.localInertiaTensorInverse = localInertiaTensorInverse;
            IsDynamic = isDynamic;
            Material = new Material();
            CollisionInformation = new EntityCollidable(this);
            CollisionInformation.CollisionRules.Group = isDynamic ? CollisionGroup.DefaultDynamicCollisionGroup : CollisionGroup.DefaultKinematicCollisionGroup;
            BufferedStates = new EntityBufferedStates(this);
        }

        // The Jitter body while the entity is in a space, else null.
        internal RigidBody Body { get; private set; }

        internal Space Space { get; private set; }

        internal bool IsDynamic { get; private set; }

        public Material Material { get; private set; }

        public EntityCollidable CollisionInformation { get; private set; }

        public EntityBufferedStates BufferedStates { get; private set; }

        public Vector3 Position
        {
            get { return Body != null ? Conversions.ToXna(Body.Position) : position; }
            set
            {
                position = value;
                if (Body != null)
                {
                    Body.Position = Conversions.ToJ(value);
                }
            }
        }

        public Quaternion Orientation
        {
            get { return Body != null ? Conversions.ToXna(Body.Orientation) : orientation; }
            set
            {
                orientation = Quaternion.Normalize(value);
                if (Body != null)
                {
                    Body.Orientation = Conversions.ToJ(orientation);
                }
            }
        }

        public Matrix3X3 OrientationMatrix
        {
            get { return Matrix3X3.FromQuaternion(Orientation); }
        }

        public Matrix WorldTransform
        {
            get
            {
                Matrix world = Matrix.CreateFromQuaternion(Orientation);
                world.Translation = Position;
                return world;
            }
        }

        public Vector3 LinearVelocity
        {
            get { return Body != null ? Conversions.ToXna(Body.Velocity) : linearVelocity; }
            set
            {
                linearVelocity = value;
                if (Body != null)
                {
                    Body.Velocity = Conversions.ToJ(value);
                }
            }
        }

        public Vector3 AngularVelocity
        {
            get { return Body != null ? Conversions.ToXna(Body.AngularVelocity) : angularVelocity; }
            set
            {
                angularVelocity = value;
                if (Body != null)
                {
                    Body.AngularVelocity = Conversions.ToJ(value);
                }
            }
        }

        public Vector3 LinearMomentum
        {
            get { return IsDynamic ? LinearVelocity * mass : Vector3.Zero; }
            set
            {
                if (IsDynamic)
                {
                    LinearVelocity = value / mass;
                }
            }
        }

        public Vector3 AngularMomentum
        {
            get
            {
                if (!IsDynamic)
                {
                    return Vector3.Zero;
                }
                // L = R * I * R^T * w, with I the inverse of the local inverse inertia.
                Matrix inverse = ToMatrix(localInertiaTensorInverse);
                Matrix inertia = Matrix.Invert(inverse);
                Quaternion q = Orientation;
                Vector3 local = Vector3.Transform(AngularVelocity, Quaternion.Conjugate(q));
                return Vector3.Transform(Vector3.Transform(local, inertia), q);
            }
            set
            {
                if (IsDynamic)
                {
                    Quaternion q = Orientation;
                    Vector3 local = Vector3.Transform(value, Quaternion.Conjugate(q));
                    AngularVelocity = Vector3.Transform(localInertiaTensorInverse.Transform(local), q);
                }
            }
        }

        public Matrix3X3 LocalInertiaTensorInverse
        {
            get { return localInertiaTensorInverse; }
            set
            {
                localInertiaTensorInverse = value;
                if (Body != null && IsDynamic)
                {
                    ApplyMassInertia(Body);
                }
            }
        }

        public void ApplyImpulse(Vector3 location, Vector3 impulse)
        {
            if (!IsDynamic)
            {
                return;
            }
            if (Body != null)
            {
                JVector j = Conversions.ToJ(impulse);
                JVector p = Conversions.ToJ(location);
                Body.ApplyImpulse(j, p, true);
            }
            else
            {
                LinearMomentum = LinearMomentum + impulse;
                AngularMomentum = AngularMomentum + Vector3.Cross(location - position, impulse);
            }
        }

        // The collision shape of the entity's body; a Box gives a box.
        internal virtual RigidBodyShape CreateShape()
        {
            return null;
        }

        // Called by Space.Add: makes the Jitter body from the kept state.
        internal void OnAdded(Space space)
        {
            Space = space;
            RigidBody body = space.World.CreateRigidBody();
            body.AddShape(CreateShape(), MassInertiaUpdateMode.Preserve);
            body.Tag = CollisionInformation;
            body.AffectedByGravity = false;
            body.Position = Conversions.ToJ(position);
            body.Orientation = Conversions.ToJ(orientation);
            // Static and kinetic friction are averaged into Jitter's single friction value here,
            // unlike BEPUphysics, which uses static friction while a contact barely slides and
            // kinetic friction otherwise.
            body.Friction = (Material.StaticFriction + Material.KineticFriction) / 2;
            body.Restitution = Material.Bounciness;
            if (IsDynamic)
            {
                ApplyMassInertia(body);
            }
            else
            {
                body.MotionType = MotionType.Kinematic;
            }
            body.Velocity = Conversions.ToJ(linearVelocity);
            body.AngularVelocity = Conversions.ToJ(angularVelocity);
            Body = body;
        }

        // Called by Space.Remove: keeps the body's state and lets the body go.
        internal void OnRemoved(Space space)
        {
            if (Body != null)
            {
                position = Conversions.ToXna(Body.Position);
                orientation = Conversions.ToXna(Body.Orientation);
                linearVelocity = Conversions.ToXna(Body.Velocity);
                angularVelocity = Conversions.ToXna(Body.AngularVelocity);
                space.World.Remove(Body);
                Body = null;
            }
            Space = null;
        }

        private void ApplyMassInertia(RigidBody body)
        {
            Matrix3X3 m = localInertiaTensorInverse;
            JSymmetricMatrix inverse = new JSymmetricMatrix(m.M11, (m.M12 + m.M21) / 2, (m.M13 + m.M31) / 2, m.M22, (m.M23 + m.M32) / 2, m.M33);
            body.SetMassInertia(inverse, 1 / mass, true);
        }

        private static Matrix ToMatrix(Matrix3X3 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, 0, m.M21, m.M22, m.M23, 0, m.M31, m.M32, m.M33, 0, 0, 0, 0, 1);
        }
    }
}
