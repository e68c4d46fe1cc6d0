// Stands in for Microsoft.Xna.Framework.GamerServices.SignedInEventArgs of XNA 4.0 (Xbox 360
// profiles). SignedIn never fires here, so none is ever made.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInEventArgs : EventArgs
    {
        SignedInEventArgs()
        {
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
