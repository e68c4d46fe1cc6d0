using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace AvatarPoser
{
    /// <summary>
    /// One corner of a particle quad. The field order and sizes must match the byte offsets in the
    /// declaration below, 0, 4, 16, 28 and 32, for 36 bytes in total.
    /// </summary>
    struct ParticleVertex
    {
        public Short2 Corner;  // Offset from the primitive position, in projected space.
        public Vector3 Position;  // World space center of the primitive.
        public Vector3 Velocity;  // World space velocity of the primitive.
        public Color Random;  // Per-primitive random values.
        public float Time;  // How long this primitive has been alive, in seconds.

        /// <summary>
        /// This adds up to 36 bytes: Short2 is 4, each Vector3 is 12, Color is 4 and float is 4.
        /// </summary>
        public const int SizeInBytes = 4 + 12 + 12 + 4 + 4;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Short2,
                                 VertexElementUsage.Position, 0),

            new VertexElement(4, VertexElementFormat.Vector3,
                                 VertexElementUsage.Position, 1),

            new VertexElement(16, VertexElementFormat.Vector3,
                                  VertexElementUsage.Normal, 0),

            new VertexElement(28, VertexElementFormat.Color,
                                  VertexElementUsage.Color, 0),

            new VertexElement(32, VertexElementFormat.Single,
                                  VertexElementUsage.TextureCoordinate, 0)
        );

        /// <summary>
        /// This is 4 even though the declaration has five elements, so code that uses it should be
        /// checked before relying on it.
        /// </summary>
        public const int NumElements = 4;
    }

    class CloudParticleSystem : ParticleSystem
    {

        public CloudParticleSystem(Game game, ContentManager content) : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {

            settings.TextureName = @"Textures\Effects\fire_white";

            // At most 250 particles live at once, and each lasts 1 second, so the system can take
            // about 250 new particles a second before it runs out of room.
            settings.MaxParticles = 250;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = -2;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 0;

            // Set gravity

            settings.Gravity = new Vector3(0, 0, 0);

            // Should the particle be additive or transparant?

            settings.MinColor = Color.White * 0.75f;
            // Min and max colour are the same, so there is no colour variation. With additive
            // blending, the 0.75 factor dims how bright each particle adds.
            settings.MaxColor = Color.White * 0.75f;

            settings.BlendState = BlendState.Additive;

            // With an end velocity of 0, particles slow to a stop by the end of their life.
            settings.EndVelocity = 0f;

            // Set rotate speed (counter clockwise)
            settings.MinRotateSpeed = -2f;
            settings.MaxRotateSpeed = 2f;

            // Random start size

            settings.MinStartSize = 7f;
            // Sizes are picked at random, 7 to 15 at the start and 6 to 12 at the end, so most
            // clouds shrink a little as they fade.
            settings.MaxStartSize = 15f;

            // random end size

            settings.MinEndSize = 6f;
            settings.MaxEndSize = 12f;

        }

    }

}
