// Stands in for Microsoft.Xna.Framework.GamerServices.GamerProfile of XNA 4.0 (Xbox 360 profiles).
// No gamer signs in here, so no profile is ever handed out.
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerProfile
    {
        GamerProfile()
        {
        }

        public Stream GetGamerPicture()
        {
            return null;
        }
    }
}
