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
        /// Runs the queued work, and the work it queues, until the queue is empty.
        /// </summary>
        public void Pump()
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
                next();
            }
        }
    }
}
