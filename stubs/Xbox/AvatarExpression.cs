// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarExpression of XNA 4.0 (Xbox 360
// avatars). The default value is the neutral face; the renderer stand-in draws no face.
namespace Microsoft.Xna.Framework.GamerServices
{
    public struct AvatarExpression
    {
        public AvatarMouth Mouth { get; set; }

        public AvatarEye LeftEye { get; set; }

        public AvatarEye RightEye { get; set; }

        public AvatarEyebrow LeftEyebrow { get; set; }

        public AvatarEyebrow RightEyebrow { get; set; }
    }
}
