// Stands in for the Microsoft.Xna.Framework.Avatar namespace of XNA 4.0 (Xbox 360), which the game
// only names in a using directive; the avatar types themselves live in
// Microsoft.Xna.Framework.GamerServices, as in XNA.
namespace Microsoft.Xna.Framework.Avatar
{
}
