// Part of the BEPUphysics stand-in: its IThreadManager. The stand-in steps on the calling thread,
// so workers are only counted; their start-up actions (pinning Xbox hardware threads) never run.
using System;

namespace BEPUphysics.Threading
{
    internal class SingleThreadManager : IThreadManager
    {
        private int threadCount;

        public void AddThread(Action<object> initialization, object initializationInformation)
        {
            threadCount++;
        }

        public void RemoveThread()
        {
            if (threadCount > 0)
            {
                threadCount--;
            }
        }
    }
}
