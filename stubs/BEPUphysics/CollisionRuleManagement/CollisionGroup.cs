// Stands in for BEPUphysics's CollisionGroup: an identity that collision rules are defined
// between. The rules between groups are kept process-wide and looked up at every test.
using System.Collections.Generic;

namespace BEPUphysics.CollisionRuleManagement
{
    public class CollisionGroup
    {
        // Groups every new entity starts in, so that only objects given no group (the terrain)
        // have a null group.
        internal static readonly CollisionGroup DefaultDynamicCollisionGroup = new CollisionGroup();
        internal static readonly CollisionGroup DefaultKinematicCollisionGroup = new CollisionGroup();

        private static readonly Dictionary<(CollisionGroup, CollisionGroup), CollisionRule> groupRules =
            new Dictionary<(CollisionGroup, CollisionGroup), CollisionRule>();

        public static void DefineCollisionRulesInSet(List<CollisionGroup> groups, CollisionRule self, CollisionRule other)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                DefineRule(groups[i], groups[i], self);
                for (int j = i + 1; j < groups.Count; j++)
                {
                    DefineRule(groups[i], groups[j], other);
                }
            }
        }

        public static void DefineCollisionRulesBetweenSets(List<CollisionGroup> a, List<CollisionGroup> b, CollisionRule rule)
        {
            foreach (CollisionGroup ga in a)
            {
                foreach (CollisionGroup gb in b)
                {
                    DefineRule(ga, gb, rule);
                }
            }
        }

        private static void DefineRule(CollisionGroup a, CollisionGroup b, CollisionRule rule)
        {
            lock (groupRules)
            {
                groupRules[(a, b)] = rule;
                groupRules[(b, a)] = rule;
            }
        }

        internal static CollisionRule GetRule(CollisionGroup a, CollisionGroup b)
        {
            CollisionRule rule;
            lock (groupRules)
            {
                if (groupRules.TryGetValue((a, b), out rule))
                {
                    return rule;
                }
            }
            return CollisionRule.Defer;
        }
    }
}
