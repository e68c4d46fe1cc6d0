// Stands in for Microsoft.Xna.Framework.GamerServices.GamerPrivileges of XNA 4.0 (Xbox LIVE
// privileges). No gamer signs in here, so none are ever handed out.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivileges
    {
        GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent { get; private set; }
    }
}
