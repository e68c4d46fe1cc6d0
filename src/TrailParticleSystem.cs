/*
 * Sets the particle settings for a trail effect on top of the shared ParticleSystem base. The
 * result is white, additively blended sprites that last half a second, spread sideways, ignore
 * gravity, spin randomly and shrink to nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    class TrailParticleSystem : ParticleSystem
    {
        public TrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Textures\Effects\fire_white";
            // Caps how many trail particles can exist at once.
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(0.5);

            settings.MinHorizontalVelocity = -2;
            settings.MaxHorizontalVelocity = +2;

            settings.MinVerticalVelocity = +1;
            settings.MaxVerticalVelocity = +0;

            settings.Gravity = new Vector3(0, 0, 0);
            settings.BlendState = BlendState.Additive;

            // Multiplying by 0.5 halves every channel, alpha included, so each additive sprite
            // adds only half-strength white.
            settings.MinColor = Color.White * 0.50f;
            settings.MaxColor = Color.White * 0.50f;

            settings.EndVelocity = 0.85f;

            settings.MinRotateSpeed = -5;
            settings.MaxRotateSpeed = +5;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 3;

            // An end size of 0 makes each particle shrink away completely by the end of its
            // 0.5-second life.
            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;
        }
    }
}
