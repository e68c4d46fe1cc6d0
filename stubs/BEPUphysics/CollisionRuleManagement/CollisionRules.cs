// Stands in for BEPUphysics's CollisionRules: the group and personal rule of a collidable, and how
// two of them decide a pair's rule (personal, then group pair, then Normal).
namespace BEPUphysics.CollisionRuleManagement
{
    public class CollisionRules
    {
        public CollisionGroup Group { get; set; }

        public CollisionRule Personal { get; internal set; }

        internal static CollisionRule GetCollisionRule(CollisionRules a, CollisionRules b)
        {
            CollisionRule rule = a.Personal > b.Personal ? a.Personal : b.Personal;
            if (rule != CollisionRule.Defer)
            {
                return rule;
            }
            // A null group on either side has no group rule.
            if (a.Group != null && b.Group != null)
            {
                rule = CollisionGroup.GetRule(a.Group, b.Group);
                if (rule != CollisionRule.Defer)
                {
                    return rule;
                }
            }
            return CollisionRule.Normal;
        }
    }
}
