// Stands in for BEPUphysics's ReadOnlyList<T>: a read-only view of a list. Enumerating it walks a
// copy, so items may be removed from the list meanwhile.
using System.Collections.Generic;

namespace BEPUphysics.DataStructures
{
    public struct ReadOnlyList<T>
    {
        private readonly List<T> list;

        internal ReadOnlyList(List<T> list)
        {
            this.list = list;
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return new List<T>(list).GetEnumerator();
        }
    }
}
