// Stands in for BEPUphysics's CollisionRule, in its order: Defer < Normal < the rules that take
// away more of a pair's collision handling.
namespace BEPUphysics.CollisionRuleManagement
{
    public enum CollisionRule
    {
        Defer,
        Normal,
        NoSolver,
        NoNarrowPhaseUpdate,
        NoNarrowPhasePair,
        NoBroadPhase
    }
}
