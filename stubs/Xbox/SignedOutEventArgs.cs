// Stands in for Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs of XNA 4.0 (Xbox 360
// profiles). SignedOut never fires here, so none is ever made.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedOutEventArgs : EventArgs
    {
        SignedOutEventArgs()
        {
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
