using System.Diagnostics;

namespace PhoneHost;

/// <summary>
/// The phone's main (UI) thread: one loop that runs everything the app dispatches or posts back
/// after an await, one item at a time. MAUI gets it through <see cref="DispatcherProvider.SetCurrent"/>,
/// the app's awaits come back to it through its <see cref="SynchronizationContext"/>.
/// It also counts what is still pending (queued work, async void methods not yet finished, HTTP
/// requests in flight, timers due soon) so that <see cref="WaitUntilIdle"/> can tell when the app
/// has nothing left to do.
/// </summary>
public sealed class PhoneDispatcher : IDispatcher, IDispatcherProvider
{
    // Delayed work and one-shot timers count as pending only when due within this time.
    static readonly TimeSpan SoonDue = TimeSpan.FromSeconds(5);

    readonly object _gate = new();
    readonly Queue<(Action Action, bool Counts)> _queue = new();
    readonly List<Delayed> _delayed = new();
    readonly Thread _thread;
    readonly Stopwatch _clock = Stopwatch.StartNew();
    bool _running;
    bool _stopping;
    int _operations;
    TimeSpan _lastActivity;

    public PhoneDispatcher(Action<Exception> onError)
    {
        OnError = onError;
        HttpRequests.Start();
        _thread = new Thread(Loop) { Name = "phone main thread", IsBackground = true };
        _thread.Start();
    }

    /// <summary>What to do with an exception the app lets escape on the main thread.</summary>
    public Action<Exception> OnError { get; set; }

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action) => Dispatch(action, counts: true);

    bool Dispatch(Action action, bool counts)
    {
        lock (_gate)
        {
            _queue.Enqueue((action, counts));
            Monitor.PulseAll(_gate);
        }
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Schedule(new Delayed(_clock.Elapsed + delay, action, counts: true));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    IDispatcher IDispatcherProvider.GetForCurrentThread() => this;

    /// <summary>Runs <paramref name="function"/> on the main thread and returns its result.</summary>
    public T Invoke<T>(Func<T> function) => Invoke(function, counts: true);

    /// <param name="counts">False for a look that is not the app's work (it leaves the quiet time running).</param>
    T Invoke<T>(Func<T> function, bool counts)
    {
        if (!IsDispatchRequired)
        {
            return function();
        }

        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try
            {
                done.SetResult(function());
            }
            catch (Exception exception)
            {
                done.SetException(exception);
            }
        }, counts);
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() =>
    {
        action();
        return true;
    });

    /// <summary>
    /// Waits until nothing is queued, no HTTP request is in flight, no delayed work is due soon,
    /// and every async void method the app started on the main thread has finished. A method that
    /// stays unfinished because it awaits the user (an open alert, popup or sheet, as
    /// <paramref name="waitsForUser"/> tells) counts as done after a short quiet time; any other
    /// after a longer one. Returns false when <paramref name="timeout"/> passes first.
    /// </summary>
    public bool WaitUntilIdle(TimeSpan timeout, Func<bool> waitsForUser)
    {
        var end = _clock.Elapsed + timeout;
        while (_clock.Elapsed < end)
        {
            Thread.Sleep(20);
            TimeSpan quiet;
            int operations;
            lock (_gate)
            {
                if (_running || _queue.Count > 0 || HttpRequests.InFlight > 0
                    || _delayed.Any(d => d.Counts && d.Due - _clock.Elapsed < SoonDue))
                {
                    // Quiet time counts from the end of the app's work, web requests included.
                    _lastActivity = _clock.Elapsed;
                    continue;
                }
                quiet = _clock.Elapsed - _lastActivity;
                operations = _operations;
            }

            // The app's web calls go on off the main thread between requests (reading the answer,
            // the next call), so a short quiet time is not yet the end of its work.
            if (operations == 0 && quiet > TimeSpan.FromMilliseconds(500))
            {
                return true;
            }
            if (quiet > TimeSpan.FromMilliseconds(300) && Invoke(waitsForUser, counts: false))
            {
                return true;
            }
            if (quiet > TimeSpan.FromSeconds(3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Ends the loop after the item it is running.</summary>
    public void Stop()
    {
        lock (_gate)
        {
            _stopping = true;
            Monitor.PulseAll(_gate);
        }
    }

    void Schedule(Delayed delayed)
    {
        lock (_gate)
        {
            _delayed.Add(delayed);
            Monitor.PulseAll(_gate);
        }
    }

    void Unschedule(Delayed delayed)
    {
        lock (_gate)
        {
            _delayed.Remove(delayed);
        }
    }

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        while (true)
        {
            Action next;
            bool counts;
            lock (_gate)
            {
                while (true)
                {
                    if (_stopping)
                    {
                        return;
                    }
                    if (_queue.Count > 0)
                    {
                        (next, counts) = _queue.Dequeue();
                        break;
                    }
                    var now = _clock.Elapsed;
                    var due = _delayed.Where(d => d.Due <= now).OrderBy(d => d.Due).FirstOrDefault();
                    if (due is not null)
                    {
                        _delayed.Remove(due);
                        next = due.Action;
                        counts = true;
                        break;
                    }
                    var wait = _delayed.Count == 0 ? Timeout.InfiniteTimeSpan : _delayed.Min(d => d.Due) - now;
                    Monitor.Wait(_gate, wait);
                }
                _running = true;
            }

            try
            {
                next();
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
            finally
            {
                lock (_gate)
                {
                    _running = false;
                    if (counts)
                    {
                        _lastActivity = _clock.Elapsed;
                    }
                }
            }
        }
    }

    sealed class Delayed(TimeSpan due, Action action, bool counts)
    {
        public TimeSpan Due { get; } = due;

        public Action Action { get; } = action;

        public bool Counts { get; } = counts;
    }

    /// <summary>The main thread's synchronization context: awaits in the app come back to the loop.</summary>
    sealed class Context : SynchronizationContext
    {
        readonly PhoneDispatcher _dispatcher;

        public Context(PhoneDispatcher dispatcher) => _dispatcher = dispatcher;

        public override void Post(SendOrPostCallback callback, object? state) =>
            _dispatcher.Dispatch(() => callback(state));

        public override void Send(SendOrPostCallback callback, object? state) =>
            _dispatcher.Invoke(() => callback(state));

        public override void OperationStarted()
        {
            lock (_dispatcher._gate)
            {
                _dispatcher._operations++;
            }
        }

        public override void OperationCompleted()
        {
            lock (_dispatcher._gate)
            {
                _dispatcher._operations--;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>A dispatcher timer ticking on the loop.</summary>
    sealed class Timer : IDispatcherTimer
    {
        readonly PhoneDispatcher _dispatcher;
        Delayed? _next;

        public Timer(PhoneDispatcher dispatcher) => _dispatcher = dispatcher;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning { get; private set; }

        public event EventHandler? Tick;

        public void Start()
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            ScheduleTick();
        }

        public void Stop()
        {
            IsRunning = false;
            if (_next is not null)
            {
                _dispatcher.Unschedule(_next);
                _next = null;
            }
        }

        void ScheduleTick()
        {
            _next = new Delayed(_dispatcher._clock.Elapsed + Interval, OnTick, counts: !IsRepeating);
            _dispatcher.Schedule(_next);
        }

        void OnTick()
        {
            _next = null;
            if (!IsRunning)
            {
                return;
            }
            if (!IsRepeating)
            {
                IsRunning = false;
            }
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRunning && IsRepeating)
            {
                ScheduleTick();
            }
        }
    }

    /// <summary>Counts the HTTP requests in flight in this process, from HttpClient's own diagnostics.</summary>
    static class HttpRequests
    {
        static int s_inFlight;
        static int s_started;

        public static int InFlight => Volatile.Read(ref s_inFlight);

        public static void Start()
        {
            if (Interlocked.Exchange(ref s_started, 1) == 1)
            {
                return;
            }
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object?>>(OnEvent), IsEnabled);
                }
            }));
        }

        static bool IsEnabled(string name) => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal);

        static void OnEvent(KeyValuePair<string, object?> pair)
        {
            if (pair.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref s_inFlight);
            }
            else if (pair.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref s_inFlight);
            }
        }
    }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> _onNext;

        public Observer(Action<T> onNext) => _onNext = onNext;

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(T value) => _onNext(value);
    }
}
