// UprightSpring was a sample class of the physics library's demos, not part of the library. The
// game keeps only two fields of this type (Actor.usBoard and Actor.su) and only ever sets them to
// null, so an empty class is all it needs.
namespace AvatarPoser
{
    public class UprightSpring
    {
    }
}
