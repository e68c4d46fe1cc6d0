// Stands in for BEPUphysics's ReadOnlyList<T>: a read-only view of a list. Enumerating it walks the
// list itself, so the list may not change meanwhile.
using System.Collections;
using System.Collections.Generic;

namespace BEPUphysics.DataStructures
{
    public struct ReadOnlyList<T> : IEnumerable<T>
    {
        private readonly List<T> list;

        internal ReadOnlyList(List<T> list)
        {
            this.list = list;
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
