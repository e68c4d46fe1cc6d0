// Stands in for Thread.SetProcessorAffinity of the Xbox 360's .NET Compact Framework, which pinned
// a thread to hardware threads. Here the operating system places threads, so it does nothing.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
