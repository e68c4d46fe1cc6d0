// Stands in for Microsoft.Xna.Framework.GamerServices.Gamer of XNA 4.0 (Xbox 360 profiles). No
// gamer ever signs in here, so SignedInGamers answers null for every pad.
namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; private set; }

        public GamerProfile GetProfile()
        {
            return null;
        }
    }
}
