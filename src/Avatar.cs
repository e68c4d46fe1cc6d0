/*
 * Holds one avatar's description, renderer and animation, built either from the gamer signed in at
 * player slot one or at random. The random path fills everything in the constructor and sets
 * isLoaded at once. The gamer path only starts an asynchronous request with no animation, and
 * LoadGamerAvatar completes it later, so Renderer stays null until isLoaded turns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;

namespace AvatarPoser
{
    public class Avatar
    {
        private static readonly Random random = new Random();

        public AvatarAnimation Animation { get; private set; }
        public AvatarDescription Description { get; private set; }
        public AvatarRenderer Renderer { get; private set; }

        public bool isLoaded { get; private set; }

        public Matrix World { get; set; }

        public Avatar(bool isUser)
        {
            if (isUser)
            {
                Animation = null;
                AvatarDescription.BeginGetFromGamer(Gamer.SignedInGamers[PlayerIndex.One], LoadGamerAvatar, null);
            }
            else
            {
                // random.Next(30) yields 0 to 29, and that number is cast directly to a preset
                // value.
                Animation = new AvatarAnimation((AvatarAnimationPreset)random.Next(30));
                Description = AvatarDescription.CreateRandom();
                Renderer = new AvatarRenderer(Description, false);
                isLoaded = true;
            }
        }

        private void LoadGamerAvatar(IAsyncResult result)
        {
            Description = AvatarDescription.EndGetFromGamer(result);

            // An invalid description leaves Renderer null and isLoaded false.
            if (Description.IsValid)
            {
                Renderer = new AvatarRenderer(Description, false);
                isLoaded = true;
            }
        }

    }
}
