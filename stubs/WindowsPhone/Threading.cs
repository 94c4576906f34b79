// Stands in for the phone's System.Windows.Threading: one thread-safe queue of work for the UI
// thread, run when the host pumps it.
using System;
using System.Collections.Generic;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> FQueue = new Queue<Action>();

        public void BeginInvoke(Action a)
        {
            lock (FQueue)
                FQueue.Enqueue(a);
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            BeginInvoke(() => d.DynamicInvoke(args));
        }

        /// <summary>
        /// Runs the queued work, and the work it queues, until the queue is empty. An exception
        /// goes to the application's handler, as on the phone, and ends the app when unhandled.
        /// </summary>
        internal void Pump()
        {
            while (true)
            {
                Action next;
                lock (FQueue)
                {
                    if (FQueue.Count == 0)
                        return;
                    next = FQueue.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    Exception inner = e is System.Reflection.TargetInvocationException ? e.InnerException : e;
                    if (Application.Current == null || !Application.Current.RaiseUnhandledException(inner))
                        throw;
                }
            }
        }
    }
}
