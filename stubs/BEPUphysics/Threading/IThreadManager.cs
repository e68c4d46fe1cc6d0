// Stands in for BEPUphysics's IThreadManager: the Space's worker threads.
using System;

namespace BEPUphysics.Threading
{
    public interface IThreadManager
    {
        void AddThread(Action<object> initialization, object initializationInformation);
        void RemoveThread();
    }
}
