// Stand-in for Loom (the Unity threading helper): runs work on a new thread.
using System;
using System.Threading;

public static class Loom
{
    public static Thread StartSingleThread(Action work, ThreadPriority priority = ThreadPriority.Normal, bool runInBackground = false)
    {
        var thread = new Thread(() => work()) { Priority = priority, IsBackground = runInBackground };
        thread.Start();
        return thread;
    }
}
