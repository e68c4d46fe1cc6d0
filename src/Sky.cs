/*
 * Draws a textured sky model that stays centred on the camera and always lands at the far depth.
 * Afterwards it sets depth and sampler state back to common defaults for later drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
#region Sky Object
    public class Sky
    {
        public Model Model;
        public Texture2D Texture;

        /// <summary>
        /// The texture wraps horizontally around the sky but is clamped vertically, so the top and
        /// bottom edges don't repeat.
        /// </summary>
        private static readonly SamplerState WrapUClampV =
            new SamplerState { AddressU = TextureAddressMode.Wrap, AddressV = TextureAddressMode.Clamp };

        /// <summary>
        /// A fixed -45 degree turn about Y is used as the sky's world matrix.
        /// </summary>
        Matrix m45 = Matrix.CreateRotationY(MathHelper.ToRadians(-45));
        public void Draw(Matrix view, Matrix projection)
        {
            GraphicsDevice device = Texture.GraphicsDevice;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.SamplerStates[0] = WrapUClampV;
            device.BlendState = BlendState.Opaque;

            // sky must always stay still
            view.Translation = Vector3.Zero;
            // Copying the w column into the z column makes z/w equal 1 after the divide. Every sky
            // pixel then sits on the far plane and passes the read-only depth test only where
            // nothing nearer has been drawn.
            projection.M13 = projection.M14;
            projection.M23 = projection.M24;
            projection.M33 = projection.M34;
            projection.M43 = projection.M44;

            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = view;
                    effect.Projection = projection;
                    effect.World = m45;
                    effect.Texture = Texture;
                    effect.TextureEnabled = true;
                }
                mesh.Draw();
            }
            // These are set to fixed defaults rather than the earlier values, and BlendState stays
            // Opaque.
            device.DepthStencilState = DepthStencilState.Default;
            device.SamplerStates[0] = SamplerState.LinearWrap;
        }
	}
#endregion
}// namespace AvatarPoser
