// Stands in for Microsoft.Xna.Framework.GamerServices.SignedInGamer of XNA 4.0 (Xbox 360 profiles).
// No gamer ever signs in or out here, so SignedIn and SignedOut never fire.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer : Gamer
    {
        SignedInGamer()
        {
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        // Handlers are not kept: the events never fire.
        public static event EventHandler<SignedInEventArgs> SignedIn
        {
            add { }
            remove { }
        }

        public static event EventHandler<SignedOutEventArgs> SignedOut
        {
            add { }
            remove { }
        }
    }
}
