// Reads the screen as a user sees it: the visible named controls of what is on top (popup, flyout,
// pushed page or the shell's current page), in visual-tree order, each with its text.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Controls.Internals;

namespace Selridex.MobileApp.Host;

/// <summary>One line of the screen: a named control, or an item of a list (Key "lstName#N").</summary>
public sealed class ScreenItem
{
    public string Key { get; internal set; }
    public string Name { get; internal set; }
    public Element Element { get; internal set; }
    public string Kind { get; internal set; }
    public string Text { get; internal set; }
    public int Depth { get; internal set; }
    /// <summary>For list items: the list, the item's index and its data item.</summary>
    public Element List { get; internal set; }
    /// <summary>
    /// -1 marks a named control; list items carry their 0-based row index, which Number turns into
    /// a 1-based key.
    /// </summary>
    public int ListIndex { get; internal set; } = -1;
    public object ListItem { get; internal set; }

    /// <summary>
    /// Two spaces per depth, then key and kind, with ": text" only when there is text, e.g. depth 1
    /// gives "  btnSave (Button): Save [tap]".
    /// </summary>
    public override string ToString() =>
        new string(' ', 2 * Depth) + Key + " (" + Kind + ")" + (string.IsNullOrEmpty(Text) ? "" : ": " + Text);
}

public sealed class Screen
{
    /// <summary>Class name of the page or popup shown.</summary>
    public string Title { get; internal set; }
    /// <summary>"popup over X", "flyout over X", or null.</summary>
    public string Note { get; internal set; }
    /// <summary>The page or popup shown (for the flyout: the shell).</summary>
    public Element Root { get; internal set; }
    public List<ScreenItem> Items { get; } = new();

    public ScreenItem Find(string key)
    {
        var item = Items.FirstOrDefault(i => i.Key == key);
        // An exact key wins; otherwise "LIST#N" resolves against the first list on the screen, so
        // with that list named lstOrders, "LIST#2" keeps "#2" and becomes "lstOrders#2", looked up
        // only among that list's rows.
        if (item == null && key.StartsWith("LIST#") && Items.FirstOrDefault(i => i.ListIndex >= 0) is { } first)
            item = Items.FirstOrDefault(i => i.List == first.List && i.Key == first.Name + key[4..]);
        return item;
    }

    /// <summary>
    /// The title line, then the note in parentheses when present, then one line per item.
    /// </summary>
    public string Render() =>
        string.Join("\n", new[] { Title }.Concat(Note == null ? [] : ["(" + Note + ")"]).Concat(Items.Select(i => i.ToString())));

    public override string ToString() => Render();

    // ---------------------------------------------------------------- reading

    /// <summary>The children a user sees inside an element (a label's spans included; lists are read item by item).</summary>
    internal static IEnumerable<Element> Children(Element e)
    {
        // Case order matters: a Shell yields only its flyout parts, a formatted Label yields its
        // spans, and a ListView yields nothing because WalkList reads it cell by cell; the
        // IVisualTreeElement fallback covers the rest.
        IEnumerable<Element> children = e switch
        {
            Shell shell => new[] { shell.FlyoutHeader, shell.FlyoutContent, shell.FlyoutFooter }.OfType<Element>(),
            Label { FormattedText: { } ft } => ft.Spans,
            ContentPage p => [p.Content],
            ScrollView s => [s.Content],
            Border b => [b.Content],
            ContentView c => [c.Content],
            Layout l => l.Children.OfType<Element>(),
            ListView => [],
            IVisualTreeElement v => v.GetVisualChildren().OfType<Element>(),
            _ => [],
        };
        // Empty slots, such as a page without Content or a missing flyout footer, are dropped.
        return children.Where(c => c != null);
    }

    /// <summary>
    /// The top popup wins over an open flyout, which wins over the top page; Number runs once at
    /// the end so keys are counted over the whole screen.
    /// </summary>
    internal static Screen Read(Window window, Page popup)
    {
        var screen = new Screen();
        var reader = new Reader(screen);
        Page page = TopPage(window);
        Shell shell = window?.Page as Shell;
        if (popup != null)
        {
            screen.Title = popup.GetType().Name;
            screen.Note = "popup over " + (shell?.FlyoutIsPresented == true ? "flyout" : page?.GetType().Name);
            screen.Root = popup;
            reader.Walk(popup, 0);
        }
        else if (shell != null && shell.FlyoutIsPresented)
        {
            screen.Title = shell.GetType().Name;
            screen.Note = "flyout over " + page?.GetType().Name;
            screen.Root = shell;
            // The flyout parts may be framework views that own no names, so the shell's own fields
            // and name scope are registered before walking them.
            reader.Names(shell);
            foreach (var part in new[] { shell.FlyoutHeader, shell.FlyoutContent, shell.FlyoutFooter })
                if (part is Element e) reader.Walk(e, 0);
        }
        else if (page != null)
        {
            screen.Title = page.GetType().Name;
            screen.Root = page;
            reader.Walk(page, 0);
        }
        else screen.Title = "(no page)";
        reader.Number();
        return screen;
    }

    /// <summary>Top pushed page, else the shell's (or window's) current page.</summary>
    internal static Page TopPage(Window window)
    {
        Page root = window?.Page;
        if (root == null) return null;
        if (root is Shell shell)
        {
            var section = shell.CurrentItem?.CurrentItem;
            var stack = section?.Navigation.NavigationStack;
            // The section's stack holds its root page first, so more than one entry means a page
            // was pushed and the last one is on top.
            if (stack != null && stack.Count > 1 && stack[^1] != null) return stack[^1];
            return shell.CurrentPage ?? (section?.CurrentItem as IShellContentController)?.Page;
        }
        return root;
    }

    sealed class Reader(Screen screen)
    {
        /// <summary>
        /// Keyed by reference, so distinct elements never merge; TryAdd keeps the first name an
        /// element gets.
        /// </summary>
        readonly Dictionary<Element, string> names = new(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Each owner is scanned once, however often the walk reaches it.
        /// </summary>
        readonly HashSet<object> owners = new(ReferenceEqualityComparer.Instance);

        /// <summary>Registers the names an element owns: its fields (page or partial built from XAML or code) and its name scope.</summary>
        public void Names(Element owner)
        {
            if (!owners.Add(owner)) return;
            // Only fields declared by app types are read, climbing base types until the first
            // framework type; names containing '<' and the owner itself are skipped.
            for (var t = owner.GetType(); t != null && !IsMaui(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.Contains('<') && f.GetValue(owner) is Element e && e != owner)
                        names.TryAdd(e, f.Name);
            // The scope's names come from a private field read by reflection; if that field is
            // absent or of another type, the scope is skipped.
            if (NameScope.GetNameScope(owner) is NameScope scope
                && typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is Dictionary<string, object> scoped)
                foreach (var kv in scoped)
                    if (kv.Value is Element e && e != owner) names.TryAdd(e, kv.Key);
        }

        /// <summary>
        /// Framework means the Controls assembly or a Microsoft.Maui or Mopups namespace; every
        /// other type counts as the app's own.
        /// </summary>
        static bool IsMaui(Type t) => t.Assembly == typeof(Element).Assembly || t.Namespace?.StartsWith("Microsoft.Maui") == true || t.Namespace?.StartsWith("Mopups") == true;

        public void Walk(Element e, int depth)
        {
            // A hidden element hides its whole subtree.
            if (e is VisualElement ve && !ve.IsVisible) return;
            // Names are registered before the lookup below, so a page's named children are known
            // by the time the walk reaches them.
            if (!IsMaui(e.GetType()) || NameScope.GetNameScope(e) != null) Names(e);
            if (names.TryGetValue(e, out var name))
            {
                string text = TextOf(e);
                // A named Grid holding labels "Total" and "12.50" shows "Total | 12.50"; anything
                // longer than 60 characters is dropped to empty.
                if (text == "")   // a named part without text of its own (an app partial, a panel): its short texts
                {
                    var texts = new List<string>();
                    CollectTexts(e, texts);
                    text = string.Join(" | ", texts);
                    if (text.Length > 60) text = "";
                }
                // Named framework containers (panels, frames, scroll views) without text or tap are left out.
                if (text != "" || !IsMaui(e.GetType()) || e is not (Layout or ScrollView or ContentView or Border or RefreshView))
                    screen.Items.Add(new ScreenItem { Name = name, Element = e, Kind = e.GetType().Name, Text = text, Depth = depth });
                // Only app types indent their contents; named framework controls do not.
                if (!IsMaui(e.GetType())) depth++;   // the app's own partials indent what they hold
            }
            // A list is read by WalkList, and its rows are not walked again as children.
            if (e is ListView lv) { WalkList(lv, depth); return; }
            foreach (var child in Children(e)) Walk(child, depth);
        }

        void WalkList(ListView list, int depth)
        {
            // An unnamed list is called "LIST", so its rows read "LIST#1", "LIST#2".
            names.TryGetValue(list, out var listName);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                Element view = cells[i];
                // A ViewCell is read through its View; other cells stand for themselves, and a
                // ViewCell without a View gives a row with no text.
                var root = view is ViewCell vc ? vc.View : view;
                var entry = new ScreenItem { Name = listName ?? "LIST", Element = root, Kind = "item", Depth = depth, List = list, ListIndex = i, ListItem = view.BindingContext };
                screen.Items.Add(entry);
                if (root == null) continue;
                // A cell built from a template class may hold named fields, so it is registered as
                // an owner.
                if (view != root) Names(view);
                var texts = new List<string>();
                CollectTexts(root, texts);
                entry.Text = string.Join(" | ", texts);
                // The row's controls also appear as their own items one level deeper, so their
                // texts show twice: in the row summary and on their own lines.
                Walk(root, depth + 1);
            }
        }

        static void CollectTexts(Element e, List<string> texts)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            // Text comes only from labels, buttons, inputs and pickers, with the tap marker
            // removed; a "(disabled)" suffix stays.
            if (e is Label or Button or InputView or Picker or DatePicker && TextOf(e) is { Length: > 0 } t) texts.Add(StripTap(t));
            if (e is not ListView)
                foreach (var c in Children(e)) CollectTexts(c, texts);
        }

        /// <summary>
        /// Removes the six characters of " [tap]" added by TextOf.
        /// </summary>
        static string StripTap(string t) => t.EndsWith(" [tap]") ? t[..^6] : t;

        /// <summary>Numbers repeated names in screen order (name#1, name#2…); list items are always numbered.</summary>
        public void Number()
        {
            // Only named controls are counted: two btnSave become btnSave#1 and btnSave#2, a
            // single one stays btnSave, and list rows always take their index.
            var counts = screen.Items.Where(i => i.ListIndex < 0).GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.Count());
            var seen = new Dictionary<string, int>();
            foreach (var i in screen.Items)
            {
                if (i.ListIndex >= 0) { i.Key = i.Name + "#" + (i.ListIndex + 1); continue; }
                seen[i.Name] = seen.GetValueOrDefault(i.Name) + 1;
                i.Key = counts[i.Name] > 1 ? i.Name + "#" + seen[i.Name] : i.Name;
            }
        }
    }

    // ---------------------------------------------------------------- texts

    internal static string TextOf(Element e)
    {
        // Spans come before Labels. An input shows its quoted text, plus its placeholder only when
        // empty, e.g. "" placeholder "Email". A stopped indicator or an idle refresh view gives
        // null. A map is matched by type name and a Pins property.
        string text = e switch
        {
            Span s => s.Text,
            Label l => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text,
            Button b => b.Text,
            InputView i => Quote(i.Text) + (string.IsNullOrEmpty(i.Text) ? Placeholder(i) : "") + (i is Entry { IsPassword: true } ? " (password)" : ""),
            Picker p => PickerText(p),
            DatePicker d => d.Date?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "(no date)",
            ActivityIndicator a => a.IsRunning ? "running" : null,
            RefreshView r => r.IsRefreshing ? "refreshing" : null,
            WebView w => w.Source switch
            {
                UrlWebViewSource u => u.Url,
                HtmlWebViewSource h => "html: " + Shorten(h.Html, 160),
                null => "(no source)",
                var s => s.ToString(),
            },
            ListView lv => ((ITemplatedItemsView<Cell>)lv).TemplatedItems.Count + " items",
            _ when e.GetType().Name == "Map" && e.GetType().GetProperty("Pins") != null => MapText(e),
            _ => null,
        };
        // A disabled control with no text reads just "(disabled)".
        if (e is VisualElement { IsEnabled: false }) text = (text == null ? "" : text + " ") + "(disabled)";
        // TrimStart drops the leading space when the only text is the tap marker.
        return ((text ?? "") + (PhoneHost.HasTap(e) ? " [tap]" : "")).TrimStart();
    }

    static string Quote(string s) => "\"" + s + "\"";
    static string Placeholder(InputView i) => string.IsNullOrEmpty(i.Placeholder) ? "" : " placeholder \"" + i.Placeholder + "\"";
    static string Shorten(string s, int max)
    {
        // Whitespace runs collapse to single spaces and null becomes empty; beyond max the text is
        // cut and "…" is appended.
        s = string.Join(" ", (s ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        return s.Length <= max ? s : s[..max] + "…";
    }

    static string PickerText(Picker p)
    {
        // The selected item is bracketed. With 45 items the first 40 show, then "… (+5)", and a
        // selection at index 40 or later is added on its own.
        var items = p.Items.Select((s, i) => i == p.SelectedIndex ? "[" + s + "]" : s).ToList();
        string shown = string.Join(" | ", items.Take(40)) + (items.Count > 40 ? $" | … (+{items.Count - 40})" : "");
        if (p.SelectedIndex >= 40) shown += " | selected [" + p.Items[p.SelectedIndex] + "]";
        // With no selection the text starts "(none" plus the title when set, e.g. (none, title
        // "Country").
        return (p.SelectedIndex < 0 ? "(none" + (string.IsNullOrEmpty(p.Title) ? "" : ", title \"" + p.Title + "\"") + ") " : "") + shown;
    }

    /// <summary>
    /// Reflection keeps the map support free of a compile-time reference; a null object or a
    /// missing property gives null.
    /// </summary>
    static object Prop(object o, string name) => o?.GetType().GetProperty(name)?.GetValue(o);

    static string MapText(Element map)
    {
        // Coordinates use five decimals in the invariant culture, and a missing location prints
        // "?".
        static string Loc(object l) => l == null ? "?" : string.Format(CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", Prop(l, "Latitude"), Prop(l, "Longitude"));
        // The visible region is preferred, and the last requested region is the fallback.
        var region = Prop(map, "VisibleRegion") ?? Prop(map, "LastMoveToRegion");
        string text = region == null ? "no region" : "region " + Loc(Prop(region, "Center")) + " radius " + string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Prop(Prop(region, "Radius"), "Kilometers")) + " km";
        var pins = (Prop(map, "Pins") as IEnumerable)?.Cast<object>().Select(p => $"{Prop(p, "Label")} {Prop(p, "Address")} ({Loc(Prop(p, "Location"))})".Trim()).ToList() ?? [];
        text += "; pins: " + (pins.Count == 0 ? "none" : string.Join(" | ", pins));
        // Map elements are reported only as a count, and only when there are any.
        if (Prop(map, "MapElements") is ICollection elements && elements.Count > 0) text += "; " + elements.Count + " map elements";
        return text;
    }
}
