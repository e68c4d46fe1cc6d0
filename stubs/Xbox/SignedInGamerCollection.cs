// Stands in for Microsoft.Xna.Framework.GamerServices.SignedInGamerCollection of XNA 4.0 (Xbox 360
// profiles). Nobody is ever signed in, so every pad answers null.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
