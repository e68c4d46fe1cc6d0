// Stands in for BEPUphysics's BroadPhaseEntry: the base of everything a ray or a body can meet.
using System.Threading;
using BEPUphysics.CollisionRuleManagement;

namespace BEPUphysics.BroadPhaseSystems
{
    public abstract class BroadPhaseEntry
    {
        private static int nextId;

        // Orders the two sides of a touching pair.
        internal readonly int Id = Interlocked.Increment(ref nextId);

        protected BroadPhaseEntry()
        {
            CollisionRules = new CollisionRules();
        }

        public CollisionRules CollisionRules { get; private set; }

        public object Tag { get; set; }
    }
}
