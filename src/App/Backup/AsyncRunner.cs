using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.Backup
{
    /// <summary>
    /// Runs work off the UI thread and hands results back to the thread that asked.
    /// </summary>
    internal static class AsyncRunner
    {
        /// <summary>
        /// The work runs on a worker thread; done runs on the caller's synchronisation context
        /// when there is one (the UI thread), else on the worker.
        /// </summary>
        public static void Run<TIn, TOut>(Func<TIn, TOut> work, Action<TOut> done, TIn input)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() => work(input)).ContinueWith(task =>
            {
                TOut result = task.Result;
                if (context != null)
                {
                    context.Post(state => done?.Invoke(result), null);
                }
                else
                {
                    done?.Invoke(result);
                }
            });
        }

        /// <summary>
        /// Runs the action on the UI thread once the delay in milliseconds has passed; must be
        /// called from the UI thread.
        /// </summary>
        public static void RunAfterDelay(Action action, int delay)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, delay) };
            timer.Tick += delegate
            {
                timer.Stop();
                timer.Dispose();
                action();
            };
            timer.Start();
        }
    }
}
