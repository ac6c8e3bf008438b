// Stand-in for Android's main (UI) thread, its Looper, and the dispatcher that MAUI's Android
// layer puts on it: one thread runs everything the app does on the UI, one item at a time.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Android.StandIn
{
    /// <summary>
    /// The phone's UI thread: a queue of work run in order on one thread, which is also the
    /// SynchronizationContext there, so <c>await</c> in app code comes back to it. It counts the
    /// app's running <c>async void</c> methods (event handlers, commands), which tells when the
    /// app has settled.
    /// </summary>
    public sealed class MainLooper : SynchronizationContext
    {
        static readonly Lazy<MainLooper> main = new(() => new MainLooper());
        public static MainLooper Main => main.Value;

        readonly BlockingCollection<(SendOrPostCallback Work, object State)> queue = new();
        readonly ConcurrentQueue<Exception> errors = new();
        int running;          // 1 while an item runs
        int operations;       // async void methods started and not yet finished
        long lastBusy = Environment.TickCount64;

        public Thread Thread { get; }
        public IDispatcher Dispatcher { get; }

        MainLooper()
        {
            Dispatcher = new LooperDispatcher(this);
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, state) in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref running, 1);
                try { work(state); }
                catch (Exception e) { errors.Enqueue(e); }   // on a real phone: the app crashes
                finally { lastBusy = Environment.TickCount64; Interlocked.Exchange(ref running, 0); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lastBusy = Environment.TickCount64;
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            lastBusy = Environment.TickCount64;
        }

        /// <summary>
        /// A new start of the app: the methods of the last one that wait on a dismissed alert never
        /// finish, so they no longer count.
        /// </summary>
        public void Restart() => Interlocked.Exchange(ref operations, 0);

        public bool IsOnThread => Thread.CurrentThread == Thread;

        /// <summary>Runs <paramref name="func"/> on the UI thread and returns its result; its exception is rethrown here.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsOnThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Exceptions that escaped app code on the UI thread since the last call (a real phone would crash).</summary>
        public List<Exception> TakeErrors()
        {
            var list = new List<Exception>();
            while (errors.TryDequeue(out var e))
                list.Add(e);
            return list;
        }

        /// <summary>
        /// Waits until the queue is empty and no <c>async void</c> method of the app is running
        /// (or <paramref name="waitingForUser"/> says the app waits on the user, e.g. an alert), and
        /// nothing happened for a short quiet time. Returns false when <paramref name="timeout"/> ran out first.
        /// </summary>
        public bool WaitIdle(TimeSpan timeout, Func<bool> waitingForUser = null)
        {
            if (IsOnThread)
                throw new InvalidOperationException("WaitIdle would block the UI thread it waits for.");
            var deadline = Environment.TickCount64 + (long)timeout.TotalMilliseconds;
            while (Environment.TickCount64 < deadline)
            {
                var quiet = queue.Count == 0 && Volatile.Read(ref running) == 0;
                if (quiet && (Volatile.Read(ref operations) <= 0 || (waitingForUser?.Invoke() ?? false))
                    && Environment.TickCount64 - Volatile.Read(ref lastBusy) >= 50)
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }
    }

    /// <summary>MAUI's dispatcher on the stand-in's UI thread.</summary>
    sealed class LooperDispatcher : IDispatcher
    {
        readonly MainLooper looper;

        public LooperDispatcher(MainLooper looper) => this.looper = looper;

        public bool IsDispatchRequired => !looper.IsOnThread;

        public bool Dispatch(Action action)
        {
            looper.Post(_ => action(), null);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); Dispatch(action); }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(delay, Timeout.InfiniteTimeSpan);
            return true;
        }

        public IDispatcherTimer CreateTimer() => new LooperTimer(this);
    }

    sealed class LooperTimer : IDispatcherTimer
    {
        readonly LooperDispatcher dispatcher;
        Timer timer;

        public LooperTimer(LooperDispatcher dispatcher) => this.dispatcher = dispatcher;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        void OnTick()
        {
            if (timer == null)
                return;
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>Every thread gets the UI thread's dispatcher (bindings then hop to the UI thread).</summary>
    sealed class LooperDispatcherProvider : IDispatcherProvider
    {
        public IDispatcher GetForCurrentThread() => MainLooper.Main.Dispatcher;
    }
}
