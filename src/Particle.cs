/*
 * Holds one particle's motion, size, alpha and life, each reduced every second by its own decay
 * rate, and rebuilds its World matrix from the results on every Update.
 */
using Microsoft.Xna.Framework;

namespace AvatarPoser
{
    public class Particle
    {
        public Vector3 Position, StartVelocity, Velocity;
        public float StartSize, Size, MinSize;
        public float StartAlpha, Alpha;
        public float Lifetime, Life;
        public float VelocityDecay, SizeDecay, AlphaDecay, LifeDecay;
        public Matrix World;

        public Particle(Vector3 position, Vector3 velocity, float startsize, float minsize, float alpha, float life, float velocitydecay, float sizedecay, float alphadecay, float lifedecay)
        {
            Position = position;
            StartVelocity = velocity;
            Velocity = velocity;
            StartSize = startsize;
            Size = startsize;
            MinSize = minsize;
            StartAlpha = alpha;
            Alpha = alpha;
            Lifetime = life;
            Life = life;
            VelocityDecay = velocitydecay;
            SizeDecay = sizedecay;
            AlphaDecay = alphadecay;
            LifeDecay = lifedecay;
            World = Matrix.Identity;
        }

        public void Update(float dt)
        {
            // Velocity loses VelocityDecay of itself per second, then moves the particle by
            // velocity * dt.
            Velocity -= Velocity * (VelocityDecay * dt);
            Position += Velocity * dt;
            // Size, alpha and life are clamped between their floor and start values; e.g. Size 2,
            // SizeDecay 1 and dt 0.5 give 1.5, and Size never falls below MinSize.
            Size = MathHelper.Clamp(Size - (SizeDecay * dt), MinSize, StartSize);
            Alpha = MathHelper.Clamp(Alpha - (AlphaDecay * dt), 0.0f, StartAlpha);
            Life = MathHelper.Clamp(Life - (LifeDecay * dt), 0.0f, Lifetime);
            // Scale comes before translation, so the particle scales about its own centre before
            // it moves to Position.
            World = Matrix.CreateScale(Size) * Matrix.CreateTranslation(Position);
        }

        public void Dispose()
        {
        }
    }
}
