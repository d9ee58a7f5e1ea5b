// Stand-in for the phone: its one UI thread. Posted work (awaits, BeginInvokeOnMainThread, timers) runs
// here in order. An exception that escapes a piece of the app's work ends the app (Crash).
using System.Collections.Concurrent;
using System.Diagnostics;

namespace PhoneHost
{
    internal sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(Action Work, bool Own)> queue = new BlockingCollection<(Action, bool)>();
        private readonly Thread thread;
        private readonly Stopwatch sinceLastWork = Stopwatch.StartNew();
        private int running;
        private int asyncVoids;
        private volatile bool stopped;

        public UiThread(Action afterEach)
        {
            AfterEach = afterEach;
            thread = new Thread(Loop) { IsBackground = true, Name = "Phone UI" };
            thread.Start();
        }

        public Action AfterEach { get; }

        // The first exception that escaped the app; nothing runs after it.
        public Exception Crash { get; private set; }

        public bool IsCurrent => Thread.CurrentThread == thread;

        // Async void methods started on this thread that have not finished.
        public int PendingAsyncVoids => Volatile.Read(ref asyncVoids);

        // Nothing queued, nothing running, and nothing ran for this long.
        public bool IdleFor(TimeSpan span)
        {
            lock (sinceLastWork)
            {
                return queue.Count == 0 && running == 0 && sinceLastWork.Elapsed >= span;
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public void Post(Action action, bool own = false)
        {
            if (!queue.IsAddingCompleted)
            {
                try
                {
                    queue.Add((action, own));
                }
                catch (InvalidOperationException)
                {
                    // The phone was switched off meanwhile.
                }
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
            }
            else
            {
                Invoke(() => d(state));
            }
        }

        // Runs the phone's own work on the UI thread and waits for it; its exception goes to the caller.
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }

            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }, own: true);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        public override void OperationStarted() => Interlocked.Increment(ref asyncVoids);

        public override void OperationCompleted() => Interlocked.Decrement(ref asyncVoids);

        public override SynchronizationContext CreateCopy() => this;

        // The phone is switched off: what is queued never runs.
        public void Stop()
        {
            stopped = true;
            queue.CompleteAdding();
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (action, own) in queue.GetConsumingEnumerable())
            {
                if (stopped)
                {
                    break;
                }

                if (Crash != null && !own)
                {
                    continue;
                }

                lock (sinceLastWork)
                {
                    running = 1;
                }

                try
                {
                    action();
                    if (Crash == null)
                    {
                        AfterEach();
                    }
                }
                catch (Exception ex)
                {
                    Crash = ex;
                }
                finally
                {
                    lock (sinceLastWork)
                    {
                        running = 0;
                        sinceLastWork.Restart();
                    }
                }
            }
        }
    }
}
