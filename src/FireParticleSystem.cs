using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    /// <summary>
    /// The booster flame: the board emits four of these a frame while boosting, and the menu
    /// rider emits them at random.
    /// </summary>
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Textures\Effects\fire_white";

            // Four particles a frame at 60 frames a second, each living up to 0.5 s, keep about
            // 120 alive; 400 slots leave room for the retired ones still in flight.
            settings.MaxParticles = 400;

            settings.Duration = TimeSpan.FromSeconds(0.5);

            // Some flames die sooner than others, so the exhaust has a ragged end.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 3;

            settings.MinVerticalVelocity = -3;
            settings.MaxVerticalVelocity = 3;

            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 15, 0);

            // The white texture is tinted from orange to yellow; additive blending at low alpha
            // makes dense overlaps glow.
            settings.MinColor = new Color(255, 96, 16, 96);
            settings.MaxColor = new Color(255, 200, 64, 160);

            settings.BlendState = BlendState.Additive;

            // The flames slow down as they burn out, so they bunch up behind the board.
            settings.EndVelocity = 0.25f;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 6;
        }
    }
}
