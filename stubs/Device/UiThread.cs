// Stand-in for the phone's UI thread and its dispatcher (Android's main looper): one thread runs a
// work queue; it carries a SynchronizationContext so `await` continuations come back to it;
// Dispatcher.IsDispatchRequired is false only on it; timers and delayed work are posted to it.
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Selridex.Device;

public sealed class UiThread : IDispatcher, IDispatcherProvider
{
    readonly Queue<Action> queue = new();
    readonly object gate = new();
    readonly Thread thread;
    readonly Stopwatch clock = Stopwatch.StartNew();
    int running, pendingDelayed;
    long lastBusyMs;

    /// <summary>Exceptions that escaped work run on the UI thread (async void handlers, posted actions).</summary>
    public event Action<Exception> UnhandledException;

    public UiThread()
    {
        thread = new Thread(Loop) { Name = "UI thread", IsBackground = true };
        thread.Start();
    }

    public SynchronizationContext Context { get; private set; }
    public bool IsUiThread => Thread.CurrentThread == thread;

    // IDispatcherProvider: only the UI thread has a dispatcher, as on the phone.
    public IDispatcher GetForCurrentThread() => IsUiThread ? this : null;

    // IDispatcher
    public bool IsDispatchRequired => !IsUiThread;
    public bool Dispatch(Action action) { Post(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Interlocked.Increment(ref pendingDelayed);
        Timer t = null;
        t = new Timer(_ => { t.Dispose(); Post(action); Interlocked.Decrement(ref pendingDelayed); }, null, delay, Timeout.InfiniteTimeSpan);
        return true;
    }
    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    public void Post(Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        lock (gate) { queue.Enqueue(action); lastBusyMs = clock.ElapsedMilliseconds; Monitor.Pulse(gate); }
    }

    /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
    public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

    public T Invoke<T>(Func<T> func)
    {
        if (IsUiThread) return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
        return done.Task.GetAwaiter().GetResult();
    }

    /// <summary>True when nothing is queued, running or due shortly (delayed work, one-shot timers).</summary>
    public bool IsIdle { get { lock (gate) return queue.Count == 0 && running == 0 && Volatile.Read(ref pendingDelayed) == 0; } }

    /// <summary>Milliseconds since the queue last had or ran work.</summary>
    public long QuietMs { get { lock (gate) return queue.Count > 0 || running > 0 ? 0 : clock.ElapsedMilliseconds - lastBusyMs; } }

    void Loop()
    {
        Context = new UiSynchronizationContext(this);
        SynchronizationContext.SetSynchronizationContext(Context);
        while (true)
        {
            Action next;
            lock (gate)
            {
                while (queue.Count == 0) Monitor.Wait(gate);
                next = queue.Dequeue();
                running = 1;
            }
            try { next(); }
            catch (Exception e) { UnhandledException?.Invoke(e); }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(Context);
                lock (gate) { running = 0; lastBusyMs = clock.ElapsedMilliseconds; }
            }
        }
    }

    internal void AddPending(int delta) => Interlocked.Add(ref pendingDelayed, delta);

    sealed class UiSynchronizationContext(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => ui.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => ui.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        Timer timer;
        bool pending;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (IsRunning) return;
            IsRunning = true;
            if (!IsRepeating) { pending = true; ui.AddPending(1); }
            timer = new Timer(_ => ui.Post(Fire), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            if (!IsRunning) return;
            IsRunning = false;
            timer?.Dispose();
            timer = null;
            if (pending) { pending = false; ui.AddPending(-1); }
        }

        void Fire()
        {
            if (!IsRunning) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
