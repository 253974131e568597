/*
 * Runs an action later on the WPF application's dispatcher thread: a thread-pool work item posts
 * it through a DispatcherSynchronizationContext, so the caller never waits.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Library_For_All
{
    public static class Dispatcher_BeginInvoke
   {

        public static void Make_Action(Action ACT)
        {
            ThreadPool.QueueUserWorkItem(delegate
                {
                    // Invokes the route to UI thread
                    if (Application.Current != null)
                    {
                        // The pool thread's context is replaced so Post queues onto the
                        // dispatcher; with no Application.Current the action is dropped.
                        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                        SynchronizationContext.Current.Post(pl =>
                        {
                            if(ACT !=null)ACT();
                        }, null);
                    }
                });
        }

    }
}
