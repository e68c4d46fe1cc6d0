// Stands in for BEPUphysics v1's Wheel: one ray-cast wheel of a Vehicle, with its suspension
// spring and damper and its sideways friction.
using System;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.CollisionRuleManagement;
using Jitter2.Dynamics;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Vehicle
{
    /// <summary>
    /// Each step the suspension ray runs from the world attachment point along the world
    /// suspension direction for the rest length, missing the vehicle's own body and anything whose
    /// collision rule against the wheel's rules is not Normal. On a hit the spring and damper push
    /// the body away from the ground, solved implicitly so that the stiff spring stays stable; then
    /// sideways friction, capped by the sliding coefficient times that push, stops the body from
    /// sliding across the wheel's rolling direction. Rolling is free: the game's wheels have no
    /// grip, brakes or rolling friction.
    /// </summary>
    public class Wheel
    {
        // The support's own friction, averaged with the wheel's coefficients, is the default
        // material's: 0.8 static and 0.6 kinetic. Below this sideways speed the static one holds.
        const float SupportStaticFriction = 0.8f;
        const float SupportKineticFriction = 0.6f;
        const float StaticSpeed = 0.5f;

        internal Vehicle vehicle;
        WheelShape shape;
        WheelSuspension suspension;
        WheelSlidingFriction slidingFriction;
        Func<BroadPhaseEntry, bool> filter;

        public Wheel(WheelShape shape, WheelSuspension suspension, WheelDrivingMotor drivingMotor, WheelBrake brake, WheelSlidingFriction slidingFriction)
        {
            this.shape = shape;
            this.suspension = suspension;
            this.slidingFriction = slidingFriction;
            shape.wheel = this;
            filter = Supports;
        }

        public WheelShape Shape
        {
            get { return shape; }
        }

        public WheelSlidingFriction SlidingFriction
        {
            get { return slidingFriction; }
        }

        /// <summary>
        /// Whether this step's suspension ray found ground.
        /// </summary>
        public bool HasSupport { get; private set; }

        internal WheelSuspension Suspension
        {
            get { return suspension; }
        }

        bool Supports(BroadPhaseEntry entry)
        {
            if (entry == vehicle.Body.CollisionInformation)
            {
                return false;
            }
            return CollisionRules.GetCollisionRule(shape.CollisionRules, entry.CollisionRules) == CollisionRule.Normal;
        }

        /// <summary>
        /// One step of the wheel; space is null while the body is not in the vehicle's space.
        /// </summary>
        internal void Update(float dt, Space space)
        {
            if (space == null)
            {
                Unsupported(dt);
                return;
            }
            RigidBody body = vehicle.Body.Body;
            Vector3 position = vehicle.Body.Position;
            Quaternion orientation = vehicle.Body.Orientation;
            Vector3 direction = Vector3.Transform(suspension.localDirection, orientation);
            Vector3 attachment = position + Vector3.Transform(suspension.localAttachmentPoint, orientation);

            RayCastResult result;
            // A ray that starts inside a body meets it at once with no normal: that is no ground to
            // roll on.
            if (!space.RayCast(new Ray(attachment, direction), suspension.restLength, filter, out result) ||
                result.HitData.Normal.LengthSquared() < 1e-12f)
            {
                Unsupported(dt);
                return;
            }
            HasSupport = true;
            suspension.currentLength = result.HitData.T;

            Vector3 normal = Vector3.Normalize(result.HitData.Normal);
            if (Vector3.Dot(normal, direction) > 0)
            {
                normal = -normal;
            }
            Vector3 offset = result.HitData.Location - position;

            // Spring and damper along the ground normal: the soft-constraint form of a spring of
            // stiffness k and damping c over a step dt, which only pushes.
            float k = suspension.stiffnessConstant;
            float c = suspension.dampingConstant;
            float compression = suspension.restLength - suspension.currentLength;
            float softness = 1 / (dt * (dt * k + c));
            float targetSpeed = k * compression / (dt * k + c);
            float normalSpeed = Vector3.Dot(VelocityAt(body, offset), normal);
            float push = (targetSpeed - normalSpeed) / (InverseMass(body, offset, normal) + softness);
            if (push < 0)
            {
                push = 0;
            }
            ApplyImpulse(body, offset, normal * push);

            // Sideways friction across the rolling direction, which the steering angle turns
            // about the suspension direction.
            Vector3 localForward = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromAxisAngle(suspension.localDirection, shape.SteeringAngle));
            Vector3 forward = Vector3.Transform(localForward, orientation);
            Vector3 side = Vector3.Cross(forward, normal);
            if (side.LengthSquared() < 1e-8f)
            {
                return;
            }
            side.Normalize();
            Vector3 rolling = Vector3.Cross(normal, side);
            Vector3 velocity = VelocityAt(body, offset);
            float sideSpeed = Vector3.Dot(velocity, side);
            float coefficient = Math.Abs(sideSpeed) < StaticSpeed
                ? (slidingFriction.staticCoefficient + SupportStaticFriction) / 2
                : (slidingFriction.DynamicCoefficient + SupportKineticFriction) / 2;
            float maximum = coefficient * push;
            float grip = MathHelper.Clamp(-sideSpeed / InverseMass(body, offset, side), -maximum, maximum);
            ApplyImpulse(body, offset, side * grip);

            shape.SpinVelocity = Vector3.Dot(VelocityAt(body, offset), rolling) / shape.radius;
            shape.spinAngle += shape.SpinVelocity * dt;
        }

        void Unsupported(float dt)
        {
            HasSupport = false;
            suspension.currentLength = suspension.restLength;
            // A wheel in the air keeps turning and slows down.
            shape.SpinVelocity *= Math.Max(0, 1 - dt);
            shape.spinAngle += shape.SpinVelocity * dt;
        }

        static Vector3 VelocityAt(RigidBody body, Vector3 offset)
        {
            return Conversions.ToXna(body.Velocity) + Vector3.Cross(Conversions.ToXna(body.AngularVelocity), offset);
        }

        /// <summary>
        /// Inverse of the body's effective mass for an impulse along the direction at the offset.
        /// </summary>
        static float InverseMass(RigidBody body, Vector3 offset, Vector3 direction)
        {
            ref RigidBodyData data = ref body.Data;
            Vector3 inverseMass = Conversions.ToXna(data.InverseMassVector);
            Vector3 arm = Vector3.Cross(offset, direction);
            Vector3 turn = Conversions.ToXna(Jitter2.LinearMath.JVector.Transform(Conversions.ToJ(arm), data.InverseInertiaWorld));
            return Vector3.Dot(direction * inverseMass, direction) + Vector3.Dot(turn, arm);
        }

        static void ApplyImpulse(RigidBody body, Vector3 offset, Vector3 impulse)
        {
            body.ApplyImpulse(Conversions.ToJ(impulse), body.Position + Conversions.ToJ(offset), true);
        }
    }
}
