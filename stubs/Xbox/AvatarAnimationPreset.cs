// Stands in for Microsoft.Xna.Framework.GamerServices.AvatarAnimationPreset of XNA 4.0 (Xbox 360
// avatar animations). The game only picks one of the first 30 by number, for a class it never
// makes.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Celebrate,
        Clap,
        Wave,
        FemaleAngry,
        FemaleConfused,
        FemaleCry,
        FemaleIdleCheckNails,
        FemaleIdleFixShoe,
        FemaleIdleGlance,
        FemaleIdleLookAround,
        FemaleLaugh,
        FemaleShocked,
        FemaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleIdleStretch,
        MaleLaugh,
        MaleSurprised,
        MaleYawn,
    }
}
