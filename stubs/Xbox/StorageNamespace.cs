// Stands in for the Microsoft.Xna.Framework.Storage namespace of XNA 4.0 (Xbox 360 storage), which
// the game only names in a using directive; it saves nothing.
namespace Microsoft.Xna.Framework.Storage
{
}
