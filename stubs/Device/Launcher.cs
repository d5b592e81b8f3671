// Stand-in for the phone's Launcher and Browser: nothing is really opened; each request is recorded
// (in order, in OpenedLog) so the host or a test can see what the app asked the phone to open.
using Microsoft.Maui.ApplicationModel;

namespace Selridex.Device;

/// <summary>The shared record of what was opened: "launcher: URI", "browser: URI" or "launcher file: PATH".</summary>
public sealed class OpenedLog
{
    readonly List<string> items = new();
    public IReadOnlyList<string> Items { get { lock (items) return items.ToList(); } }
    public void Add(string what) { lock (items) items.Add(what); }
}

public sealed class PhoneLauncher(OpenedLog log) : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { log.Add("launcher: " + uri.OriginalString); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { log.Add("launcher file: " + request?.File?.FullPath); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

public sealed class PhoneBrowser(OpenedLog log) : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        log.Add("browser: " + uri.OriginalString + (options?.LaunchMode == BrowserLaunchMode.External ? " (external)" : ""));
        return Task.FromResult(true);
    }
}
