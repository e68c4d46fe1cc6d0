// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarDescription of XNA 4.0 (Xbox 360
// avatars). A description here is only a body type and a height; a gamer's own avatar cannot be
// had, so asking for one gives a random description.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        static readonly Random random = new Random();

        AvatarDescription()
        {
        }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Root-to-head height in avatar units, from 1.6 to 1.9.
        /// </summary>
        public float Height { get; private set; }

        public AvatarBodyType BodyType { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            AvatarDescription description = new AvatarDescription();
            description.IsValid = true;
            description.BodyType = random.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male;
            description.Height = 1.6f + (float)random.NextDouble() * 0.3f;
            return description;
        }

        /// <summary>
        /// Completes at once: the callback runs before this returns, on the caller's thread.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            TaskCompletionSource<AvatarDescription> source = new TaskCompletionSource<AvatarDescription>(state);
            source.SetResult(CreateRandom());
            if (callback != null)
                callback(source.Task);
            return source.Task;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }
    }
}
