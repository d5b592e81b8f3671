// The phone and no more: installs stubs/Device, opens the app's window on the UI thread, reads the
// screen (Screen.cs) and plays the finger (tap, type, pick, back, menu, refresh, nav). Program.cs
// reads these commands from standard input; tests call the same methods.
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;
using Selridex.Device;

namespace Selridex.MobileApp.Host;

/// <summary>A command could not be carried out on the screen (no such control, nothing to tap…).</summary>
public sealed class HostException(string message) : Exception(message);

public sealed partial class PhoneHost
{
    static readonly object sync = new();
    static bool hooked;

    readonly List<string> messages = new();   // errors ("! …") and notes ("~ …") not yet shown
    readonly List<string> errors = new();
    int openedShown;

    public Phone Phone { get; }
    public MauiApp App { get; private set; }
    /// <summary>How long the UI queue and the network must stay quiet to count as idle, and the longest wait.</summary>
    public TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(300);
    public TimeSpan Cap { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>The host started last (it receives the exceptions that escape the app).</summary>
    public static PhoneHost Current { get; private set; }

    PhoneHost(Phone phone) => Phone = phone;

    /// <summary>Installs the phone (storage in deviceDir, else $SELRIDEX_DEVICE_DIR, else ./phone), creates the app with createApp and opens its window.</summary>
    public static PhoneHost Start(string deviceDir, Func<MauiApp> createApp)
    {
        HttpActivity.Install();
        var host = Current = new PhoneHost(Phone.Install(deviceDir));
        lock (sync)
            if (!hooked)
            {
                hooked = true;
                host.Phone.Ui.UnhandledException += e => Current?.AddError(e);
                TaskScheduler.UnobservedTaskException += (_, e) => { Current?.AddError(e.Exception, "unobserved "); e.SetObserved(); };
            }
        host.OnUi(() =>
        {
            // A new start is a new process: popups left from an earlier one are gone, unclosed.
            foreach (var field in new[] { "popupStack", "closing" })
            {
                var list = typeof(MopupService).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MopupService.Instance);
                list.GetType().GetMethod("Clear").Invoke(list, null);
            }
            host.App = createApp();
            var application = host.App.Services.GetRequiredService<IApplication>();
            var window = application.CreateWindow(new ActivationState(new MauiContext(host.App.Services)));
            window.Created();
            window.Activated();
        });
        // A saved sign-in starts with the app; its first replies are parsed off the UI thread
        // (JIT included), so the first wait settles longer.
        var settle = host.Settle;
        host.Settle = TimeSpan.FromSeconds(1.5);
        host.WaitIdle();
        host.Settle = settle;
        return host;
    }

    // ---------------------------------------------------------------- what is shown

    public Application Application => Microsoft.Maui.Controls.Application.Current;
    public Window Window => Application?.Windows.FirstOrDefault();
    public Shell Shell => Window?.Page as Shell;
    /// <summary>The popup on top (Mopups), or null.</summary>
    public Page Popup => OnUi(() => MopupService.Instance.PopupStack.LastOrDefault());
    /// <summary>What the user looks at: the top popup, else the top pushed page, else the shell's current page.</summary>
    public Page CurrentPage => OnUi(() => (Page)MopupService.Instance.PopupStack.LastOrDefault() ?? Host.Screen.TopPage(Window));
    public IReadOnlyList<string> Errors { get { lock (messages) return errors.ToList(); } }

    /// <summary>Reads the screen now (no waiting).</summary>
    public Screen Screen() => OnUi(() => Host.Screen.Read(Window, MopupService.Instance.PopupStack.LastOrDefault()));

    /// <summary>The screen as text, followed by what the phone was asked to open and the errors and notes since the last call.</summary>
    public string Show()
    {
        var lines = new List<string> { Screen()?.Render() ?? "(no screen)" };
        var opened = Phone.Opened.Items;
        lines.AddRange(opened.Skip(openedShown).Select(o => "opened: " + o));
        openedShown = opened.Count;
        lock (messages) { lines.AddRange(messages); messages.Clear(); }
        return string.Join("\n", lines);
    }

    // ---------------------------------------------------------------- commands

    /// <summary>Runs one command line (tap, type, pick, back, menu, show, refresh, nav), waits until idle and returns the screen.</summary>
    public string Run(string line)
    {
        var parts = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string Arg(int i) => parts.Length > i ? parts[i] : throw new HostException($"'{parts[0]}' needs more words");
        try
        {
            switch (parts.FirstOrDefault()?.ToLowerInvariant())
            {
                case null: case "show": break;
                case "tap": Tap(Arg(1)); break;
                case "type": Type(Arg(1), parts.Length > 2 ? parts[2] : ""); break;
                case "pick": Pick(Arg(1), Arg(2)); break;
                case "back": Back(); break;
                case "menu": Menu(); break;
                case "refresh": Refresh(); break;
                case "nav": Nav(Arg(1), Arg(2)); break;
                default: throw new HostException("unknown command '" + parts[0] + "' (tap, type, pick, back, menu, show, refresh, nav, quit)");
            }
        }
        catch (HostException e) { Note("! " + e.Message); }
        WaitIdle();
        return Show();
    }

    public void Tap(string name) => Act(name, item =>
    {
        if (item.ListIndex >= 0) TapListItem(item);
        else TapElement(item.Element, name);
    });

    /// <summary>Types into an Entry/Editor (or the first one inside the named control): sets Text (TextChanged) and sends Completed.</summary>
    public void Type(string name, string text) => Act(name, item =>
    {
        var input = Find<InputView>(item.Element) ?? throw new HostException(name + " takes no text");
        if (!input.IsEnabled || input.IsReadOnly || input.InputTransparent) throw new HostException(name + " does not take input (disabled, read-only or input-transparent)");
        input.Text = text;
        switch (input)
        {
            case Entry entry: entry.SendCompleted(); break;
            case Editor editor: editor.SendCompleted(); break;
        }
    });

    /// <summary>Picker: selects the item whose display text is value; DatePicker: parses value.</summary>
    public void Pick(string name, string value) => Act(name, item =>
    {
        var e = Find<VisualElement>(item.Element, v => v is Picker or DatePicker) ?? throw new HostException(name + " is not a picker");
        if (!e.IsEnabled || e.InputTransparent) throw new HostException(name + " is disabled");
        switch (e)
        {
            case Picker p:
                int i = p.Items.IndexOf(value);
                if (i < 0) i = p.Items.ToList().FindIndex(s => string.Equals(s?.Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new HostException($"{name} has no item '{value}' (items: {string.Join(" | ", p.Items)})");
                p.SelectedIndex = i;
                break;
            case DatePicker d:
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)) throw new HostException("not a date: " + value);
                d.Date = date.Date;
                break;
        }
    });

    /// <summary>Android's back button: the top popup first, then an open flyout, then the window's page (OnBackButtonPressed, else pop).</summary>
    public void Back()
    {
        OnUi(() =>
        {
            if (MopupService.Instance.PopupStack.LastOrDefault() is { } popup)
            {
                if (!popup.SendBackButtonPressed()) MopupService.Instance.PopAsync();
            }
            else if (Shell is { FlyoutIsPresented: true } shell) shell.FlyoutIsPresented = false;
            else if (Window is IWindow window && !window.BackButtonClicked())
                Note("~ back: nothing to go back to (the phone would leave the app)");
        });
        WaitIdle();
    }

    /// <summary>Opens the side menu (flyout).</summary>
    public void Menu()
    {
        OnUi(() =>
        {
            if (MopupService.Instance.PopupStack.Count > 0) throw new HostException("a popup covers the screen; the side menu cannot be opened");
            if (Shell is { } shell) shell.FlyoutIsPresented = true;
            else throw new HostException("no side menu");
        });
        WaitIdle();
    }

    /// <summary>Pull to refresh on the first visible RefreshView of the screen.</summary>
    public void Refresh()
    {
        OnUi(() =>
        {
            var screen = Screen();
            var view = Descendants(screen.Root).OfType<RefreshView>().FirstOrDefault() ?? throw new HostException("nothing to pull to refresh on " + screen.Title);
            if (!view.IsEnabled || !view.IsRefreshEnabled) throw new HostException("pull to refresh is disabled");
            view.IsRefreshing = true;
        });
        WaitIdle();
    }

    /// <summary>The web view goes to url: Navigating (the app may cancel), then Source and Navigated.</summary>
    public void Nav(string name, string url) => Act(name, item =>
    {
        var web = Find<WebView>(item.Element) ?? throw new HostException(name + " is not a web view");
        var controller = (IWebViewController)web;
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
        controller.SendNavigating(navigating);
        if (navigating.Cancel) { Note("~ navigation to " + url + " cancelled by the app"); return; }
        web.Source = new UrlWebViewSource { Url = url };
        controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
    });

    // ---------------------------------------------------------------- finger

    static void TapElement(Element e, string name)
    {
        var target = Tappable(e) ? e : Descendants(e).FirstOrDefault(Tappable) ?? Ancestors(e).FirstOrDefault(a => HasTap(a));
        if (target == null) throw new HostException(name + " does not react to a tap");
        if (target is VisualElement { IsEnabled: false } || Ancestors(target).Any(a => a is VisualElement { IsEnabled: false }))
            throw new HostException(name + " is disabled");
        switch (target)
        {
            case IButtonController button when target is Button:
                button.SendPressed(); button.SendReleased(); button.SendClicked(); break;
            default:
                var sender = target as View ?? (target.Parent?.Parent as View);   // a Span's taps come from its Label
                foreach (var tap in ((IGestureRecognizers)target).GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    sendTapped.Invoke(tap, [sender, null]);
                break;
        }
    }

    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
        ?? throw new MissingMethodException("TapGestureRecognizer.SendTapped");

    internal static bool HasTap(Element e) => e is IGestureRecognizers g && g.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
    static bool Tappable(Element e) => e is Button || HasTap(e);

    static void TapListItem(ScreenItem item)
    {
        var lv = (ListView)item.List;
        if (!lv.IsEnabled) throw new HostException(item.Key + " is disabled");
        lv.NotifyRowTapped(item.ListIndex, ((ITemplatedItemsView<Cell>)lv).TemplatedItems[item.ListIndex]);
    }

    internal static IEnumerable<Element> Descendants(Element e)
    {
        if (e == null) yield break;
        foreach (var child in Host.Screen.Children(e))
        {
            if (child is VisualElement { IsVisible: false }) continue;
            yield return child;
            foreach (var d in Descendants(child)) yield return d;
        }
    }

    static IEnumerable<Element> Ancestors(Element e)
    {
        for (var p = e.Parent; p != null && p is not Page; p = p.Parent) yield return p;
    }

    static T Find<T>(Element e, Func<T, bool> match = null) where T : Element =>
        e is T t && (match == null || match(t)) ? t : Descendants(e).OfType<T>().FirstOrDefault(x => match == null || match(x));

    // ---------------------------------------------------------------- plumbing

    /// <summary>On the UI thread: finds NAME on the current screen and acts on it; then waits until idle.</summary>
    void Act(string name, Action<ScreenItem> action)
    {
        OnUi(() =>
        {
            var item = Screen().Find(name) ?? throw new HostException("no control '" + name + "' on the screen");
            action(item);
        });
        WaitIdle();
    }

    /// <summary>Runs on the UI thread; exceptions from the app are recorded (and shown), a HostException is rethrown.</summary>
    public void OnUi(Action action) => OnUi<object>(() => { action(); return null; });

    public T OnUi<T>(Func<T> func)
    {
        try { return Phone.Ui.Invoke(func); }
        catch (HostException) { throw; }
        catch (Exception e) when (Unwrap(e) is HostException h) { throw h; }
        catch (Exception e) { AddError(e); return default; }
    }

    /// <summary>
    /// Waits until the UI queue is empty, no HTTP request is in flight, and the process has not
    /// been busy on another thread (a reply being parsed), all for Settle (at most Cap).
    /// </summary>
    public bool WaitIdle()
    {
        var clock = Stopwatch.StartNew();
        long settle = (long)Settle.TotalMilliseconds;
        var cpu = new Queue<(long at, double used)>();
        while (clock.Elapsed < Cap)
        {
            long at = clock.ElapsedMilliseconds;
            double used = Environment.CpuUsage.TotalTime.TotalMilliseconds;
            cpu.Enqueue((at, used));
            while (cpu.Count > 1 && at - cpu.ElementAt(1).at >= settle) cpu.Dequeue();
            bool cpuQuiet = at - cpu.Peek().at >= settle && used - cpu.Peek().used < 0.25 * (at - cpu.Peek().at);
            // A reply is read and parsed off the UI thread after the request ends, so the network
            // settles longer.
            if (cpuQuiet && Phone.Ui.IsIdle && Phone.Ui.QuietMs >= settle && HttpActivity.InFlight == 0 && HttpActivity.QuietMs >= 3 * settle) return true;
            Thread.Sleep(10);
        }
        Note($"~ still busy after {Cap.TotalSeconds:0} s");
        return false;
    }

    static Exception Unwrap(Exception e)
    {
        while (e is TargetInvocationException { InnerException: { } } || e is AggregateException { InnerExceptions.Count: 1 })
            e = e.InnerException;
        return e;
    }

    void AddError(Exception e, string prefix = "")
    {
        e = Unwrap(e);
        string where = e.StackTrace?.Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.StartsWith("at Selridex.MobileApp.") && !s.StartsWith("at Selridex.MobileApp.Host.")) ?? "";
        string line = "! " + prefix + e.GetType().Name + ": " + e.Message + (where == "" ? "" : "  (" + where + ")");
        lock (messages) { errors.Add(line); messages.Add(line); }
    }

    void Note(string line) { lock (messages) messages.Add(line); }
}
