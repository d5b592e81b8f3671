// Counts the HTTP requests the app has in flight (through HttpClient's own diagnostics), so the
// host can tell "waiting for the network" from "idle".
using System.Diagnostics;

namespace Selridex.MobileApp.Host;

/// <summary>
/// inFlight is the number of outgoing requests whose Start event has been seen minus those whose
/// Stop event has been seen, installed is a 0/1 flag, and lastChangeMs is the stopwatch reading at
/// the last Start or Stop.
/// </summary>
public static class HttpActivity
{
    static int inFlight, installed;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static long lastChangeMs;

    public static int InFlight => Volatile.Read(ref inFlight);
    /// <summary>
    /// QuietMs is zero while any request is open, otherwise the milliseconds since the last Start
    /// or Stop; before any event it is the stopwatch's whole age.
    /// </summary>
    public static long QuietMs => InFlight > 0 ? 0 : clock.ElapsedMilliseconds - Interlocked.Read(ref lastChangeMs);

    public static void Install()
    {
        // Exchange returns the previous value, so only the first call subscribes; later calls do
        // nothing.
        if (Interlocked.Exchange(ref installed, 1) == 0)
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }));
    }

    static void OnEvent(KeyValuePair<string, object> e)
    {
        // Keys that end in neither suffix return before the timestamp, so they do not reset the
        // quiet time.
        if (e.Key.EndsWith(".Start")) Interlocked.Increment(ref inFlight);
        else if (e.Key.EndsWith(".Stop")) Interlocked.Decrement(ref inFlight);
        else return;
        Interlocked.Exchange(ref lastChangeMs, clock.ElapsedMilliseconds);
    }

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
