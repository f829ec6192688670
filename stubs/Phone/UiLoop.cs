// Stand-in for the phone's main (UI) thread, Android's Looper/Handler of the main thread: one thread that runs the
// queued work in order. It is the SynchronizationContext of that thread, so an await in UI code comes back to it,
// as on the phone. Work that throws goes where Android sends an exception nobody caught (AndroidEnvironment, then
// the default handler); when nothing handles it the app has crashed (Crashed).
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Phone
{
    public sealed class UiLoop : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int running;

        public UiLoop()
        {
            thread = new Thread(Run) { Name = "main", IsBackground = true };
            thread.Start();
        }

        /// <summary>Raised (on the UI thread) with an exception that nothing handled: the app has crashed.</summary>
        public event Action<Exception> Crashed;

        public bool IsUiThread => Thread.CurrentThread == thread;

        /// <summary>Nothing queued and nothing running.</summary>
        public bool Idle => queue.Count == 0 && Volatile.Read(ref running) == 0;

        /// <summary>Queues work for the UI thread (dropped once the loop has ended).</summary>
        public void Post(Action action)
        {
            try { queue.Add(action); }
            catch (InvalidOperationException) { }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>How long the UI thread may stay busy before the app counts as not responding (Android's ANR).</summary>
        static readonly TimeSpan AnrLimit = TimeSpan.FromSeconds(20);

        /// <summary>Runs the work on the UI thread and waits for it; its exception comes back to the caller.</summary>
        public T Invoke<T>(Func<T> work)
        {
            if (IsUiThread) return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(AnrLimit))
                throw new TimeoutException($"the app is not responding (its main thread has been busy for {AnrLimit.TotalSeconds:0} s)");
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action work) => Invoke(() => { work(); return true; });

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable()) {
                Interlocked.Increment(ref running);
                try { action(); }
                catch (Exception e) { Uncaught(e); }
                finally { Interlocked.Decrement(ref running); }
            }
        }

        void Uncaught(Exception e)
        {
            if (Android.Runtime.AndroidEnvironment.RaiseUnhandled(e)) return;
            try { Java.Lang.Thread.DefaultUncaughtExceptionHandler?.UncaughtException(new Java.Lang.Thread(), Java.Lang.Throwable.FromException(e)); }
            catch (Exception) { }
            Crashed?.Invoke(e);
        }

        public void Dispose() => queue.CompleteAdding();
    }
}
