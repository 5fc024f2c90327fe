using System.Text;
using System.Text.RegularExpressions;
using AppFramework.Controls.WelnelorInput;

namespace PhoneHost;

/// <summary>
/// The screen and the finger: each command reads the screen as it is now and does what a person
/// would do on it, then returns the text it prints. It only shows and taps: what happens next is
/// the app's own doing. Safe to call from any thread (the work runs on the phone's main thread).
/// </summary>
public sealed class PhoneScreen
{
    public const string Commands = "commands: show | tap <text or AutomationId> [#<n>] | type [<field> [#<n>]] <text> | pick [<field> [#<n>]] <item> | back | tab <title> | open <url> | wait | quit";

    readonly PhoneDispatcher _dispatcher;
    readonly Window _window;
    readonly ScreenReader _reader;
    InputView? _focused;

    public PhoneScreen(PhoneDispatcher dispatcher, Window window, PhoneDialogs dialogs)
    {
        _dispatcher = dispatcher;
        _window = window;
        _reader = new ScreenReader(window, dialogs);
    }

    /// <summary>How long <see cref="Wait"/> waits for the app at most.</summary>
    public TimeSpan WaitTimeout { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>Runs one command line as typed (see <see cref="Commands"/>) and returns what it prints.</summary>
    public string Run(string line)
    {
        var match = Regex.Match(line.Trim(), @"^(\S*)\s*(.*)$");
        var command = match.Groups[1].Value.ToLowerInvariant();
        var rest = match.Groups[2].Value.Trim();
        try
        {
            return command switch
            {
                "" => string.Empty,
                "show" => Show(),
                "tap" => TapLine(rest),
                "type" => OnMain(() => TypeLine(rest)),
                "pick" => OnMain(() => PickLine(rest)),
                "back" => Back(),
                "tab" => Tab(Unquote(rest)),
                "open" => Open(Unquote(rest)),
                "wait" => Wait(),
                _ => $"unknown command {command}; {Commands}",
            };
        }
        catch (Exception exception)
        {
            return $"! the app threw {exception}";
        }
    }

    /// <summary>What the screen shows: the page, then any alert, popup or sheet open over it.</summary>
    public string Show() => OnMain(() =>
    {
        var text = new StringBuilder();
        _reader.Read().Render(text, 0);
        return text.ToString().TrimEnd();
    });

    /// <summary>Taps what shows <paramref name="target"/> (its text or AutomationId; the <paramref name="nth"/> one that does).</summary>
    public string Tap(string target, int? nth = null) => OnMain(() =>
    {
        var screen = _reader.Read();
        var node = Find(screen, target, nth);
        if (node is null)
        {
            return $"nothing {(screen.Children.Skip(1).Any(overlay => overlay.WaitsForUser) ? "in what is open over the page" : "on the screen")} shows {ScreenNode.Quote(target)}{(nth is null ? string.Empty : $" #{nth}")}";
        }
        // A switch input's title or text, or a label beside a switch in its row, toggles the switch as a finger on it does.
        var tappable = node.Tap is not null ? node : ToggleBeside(screen, node) ?? node.Ancestors().FirstOrDefault(ancestor => ancestor.Tap is not null);
        // A label that takes no taps names the switch, check box or radio button after it.
        tappable ??= Layers(screen).SelectMany(layer => layer.DescendantsAndSelf()).FirstOrDefault(toggle => toggle.IsToggle && Same(toggle.Label, target));
        if (tappable is null)
        {
            return $"nothing happens on a tap on {node.Line}";
        }
        var description = tappable.Describe();
        var result = tappable.Tap!();
        return result == "tapped" ? $"tapped {description}" : $"{description}: {result}";
    });

    /// <summary>
    /// Types <paramref name="text"/> into the entry or editor found by <paramref name="field"/>
    /// (its placeholder, the label before it, or its AutomationId); with no field, into the focused
    /// one or the only one on the screen. Replaces what it held, a character at a time, then
    /// presses the keyboard's return key.
    /// </summary>
    public string Type(string? field, string text, int nth = 1) => OnMain(() =>
    {
        var input = FindField(_reader.Read(), field, node => node.IsInput, nth);
        return input is null ? NoField(field, "entry or editor") : TypeInto((InputView)input.Element!, text);
    });

    /// <summary>Picks <paramref name="item"/> in the picker found by <paramref name="field"/> (as for <see cref="Type"/>).</summary>
    public string Pick(string? field, string item, int nth = 1) => OnMain(() =>
    {
        var picker = FindField(_reader.Read(), field, node => node.IsPicker, nth);
        return picker is null ? NoField(field, "picker") : PickIn(picker.Element!, item);
    });

    /// <summary>The phone's back button: it closes a sheet or popup open over the page first.</summary>
    public string Back() => OnMain(() =>
    {
        if (_reader.Read().Children.Skip(1).LastOrDefault(overlay => overlay.Element is View) is { } open)
        {
            SyncfusionViews.Close((View)open.Element!);
            return $"closed the {open.Line}";
        }
        return ((IWindow)_window).BackButtonClicked() ? "went back" : "nothing to go back to (the phone would leave the app)";
    });

    /// <summary>Taps the tab titled <paramref name="title"/> in the tab bar.</summary>
    public string Tab(string title) => OnMain(() =>
    {
        if (_window.Page is not Shell { CurrentItem: { } shellItem } || _window.Navigation.ModalStack.Count > 0
            || !Shell.GetTabBarIsVisible(_reader.CurrentPage))
        {
            return "no tab bar on the screen";
        }
        var tabs = shellItem.Items.Where(section => section.IsVisible && section.Items.Any(content => content.IsVisible)).ToList();
        var tab = tabs.FirstOrDefault(section => Same(section.Title, title));
        if (tabs.Count < 2 || tab is null)
        {
            return $"no tab {ScreenNode.Quote(title)}; tabs: {string.Join(" | ", tabs.Select(section => section.Title))}";
        }
        ((IShellItemController)shellItem).ProposeSection(tab, true);
        return $"tab {tab.Title}";
    });

    /// <summary>
    /// The page inside the web view on the screen goes to <paramref name="url"/> (a link on it
    /// followed, or its redirect): the web view tells the app first, as the platform's does, with
    /// the address written as a browser writes it, and goes there unless the app cancels.
    /// </summary>
    public string Open(string url) => OnMain(() =>
    {
        var webView = Layers(_reader.Read()).SelectMany(layer => layer.DescendantsAndSelf()).Select(node => node.Element).OfType<WebView>().FirstOrDefault();
        if (webView is null)
        {
            return "no web page on the screen";
        }
        var address = new Uri(url).AbsoluteUri;
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, address);
        ((IWebViewController)webView).SendNavigating(navigating);
        if (navigating.Cancel)
        {
            return $"the app kept the web page from going to {address}";
        }
        webView.Source = address;
        ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, address, WebNavigationResult.Success));
        return $"web page {address}";
    });

    /// <summary>Waits until the app has done what it had to do (or waits on the user).</summary>
    public string Wait() =>
        _dispatcher.WaitUntilIdle(WaitTimeout, () => _reader.Read().Children.Skip(1).Any(overlay => overlay.WaitsForUser))
            ? "ready"
            : $"still busy after {WaitTimeout.TotalSeconds:0} s";

    T OnMain<T>(Func<T> function) => _dispatcher.Invoke(function);

    string TapLine(string rest) => Regex.Match(rest, @"^(.*?)\s+#(\d+)$") is { Success: true } nth
        ? Tap(Unquote(nth.Groups[1].Value), int.Parse(nth.Groups[2].Value))
        : Tap(Unquote(rest));

    string TypeLine(string rest)
    {
        var (field, nth, text) = SplitField(rest, node => node.IsInput);
        var input = FindField(_reader.Read(), field, node => node.IsInput, nth);
        return input is null ? NoField(field, "entry or editor") : TypeInto((InputView)input.Element!, text);
    }

    string PickLine(string rest)
    {
        var (field, nth, item) = SplitField(rest, node => node.IsPicker);
        var picker = FindField(_reader.Read(), field, node => node.IsPicker, nth);
        return picker is null ? NoField(field, "picker") : PickIn(picker.Element!, item);
    }

    /// <summary>
    /// Splits "&lt;field&gt; [#&lt;n&gt;] &lt;text&gt;": a quoted field, else the longest leading words that name a
    /// field on the screen (the n-th field they name); with none, the whole line is the text (for the focused or only field).
    /// </summary>
    (string? Field, int Nth, string Text) SplitField(string rest, Func<ScreenNode, bool> kind)
    {
        (string?, int, string) Nth(string field, string text) =>
            Regex.Match(text, @"^#(\d+)(?:\s+|$)(.*)$") is { Success: true } nth ? (field, int.Parse(nth.Groups[1].Value), Unquote(nth.Groups[2].Value)) : (field, 1, Unquote(text));
        var quoted = Regex.Match(rest, "^\"([^\"]*)\"\\s*(.*)$");
        if (quoted.Success)
        {
            return Nth(quoted.Groups[1].Value, quoted.Groups[2].Value);
        }
        var screen = _reader.Read();
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (var count = words.Length; count >= 1; count--)
        {
            var field = string.Join(' ', words.Take(count));
            if (FieldsOn(screen, kind).Any(entry => entry.Names.Any(name => Same(name, field))))
            {
                return Nth(field, string.Join(' ', words.Skip(count)));
            }
        }
        return (null, 1, Unquote(rest));
    }

    /// <summary>The fields of a kind, each with the label shown before it and its x:Name added to its names.</summary>
    static List<(ScreenNode Node, List<string> Names)> FieldsOn(ScreenNode screen, Func<ScreenNode, bool> kind)
    {
        var fields = new List<(ScreenNode, List<string>)>();
        foreach (var node in Layers(screen).SelectMany(layer => layer.DescendantsAndSelf()).Where(kind))
        {
            var names = new List<string>(node.Names);
            if (node.Label is not null)
            {
                names.Add(node.Label);
            }
            if (node.Element?.StyleId is { Length: > 0 } styleId)
            {
                names.Add(styleId);
            }
            fields.Add((node, names));
        }
        return fields;
    }

    ScreenNode? FindField(ScreenNode screen, string? field, Func<ScreenNode, bool> kind, int nth = 1)
    {
        var fields = FieldsOn(screen, kind);
        if (field is null)
        {
            return fields.FirstOrDefault(entry => entry.Node.Element == _focused).Node
                ?? (fields.Count == 1 ? fields[0].Node : null);
        }
        var named = fields.Where(entry => entry.Names.Any(name => Same(name, field))).ToList();
        return (named.Count > 0 ? named : fields.Where(entry => entry.Names.Any(name => Contains(name, field)))).ElementAtOrDefault(nth - 1).Node;
    }

    static string NoField(string? field, string kind) => field is null
        ? $"say which {kind}: there is no focused one and not just one on the screen"
        : $"no {kind} on the screen for {ScreenNode.Quote(field)}";

    /// <summary>What a keyboard does: focus the field, replace its text a character at a time, press return.</summary>
    string TypeInto(InputView input, string text)
    {
        if (!input.IsEnabled || input.IsReadOnly)
        {
            return "the field does not take text (disabled or read only)";
        }
        if (_focused != input)
        {
            if (_focused is not null)
            {
                ((IView)_focused).IsFocused = false;
            }
            ((IView)input).IsFocused = true;
            _focused = input;
        }
        if (!string.IsNullOrEmpty(input.Text))
        {
            input.Text = string.Empty;
        }
        foreach (var character in text)
        {
            if ((input.Text?.Length ?? 0) >= input.MaxLength)
            {
                break;
            }
            input.Text += character;
        }
        switch (input)
        {
            case Entry entry:
                ((IEntry)entry).Completed();
                break;
            case Editor editor:
                ((IEditor)editor).Completed();
                break;
            case SearchBar searchBar:
                ((ISearchBar)searchBar).SearchButtonPressed();
                break;
        }
        return $"typed {ScreenNode.Quote(input is Entry { IsPassword: true } ? new string('•', text.Length) : text)}";
    }

    static string PickIn(Element element, string item)
    {
        switch (element)
        {
            case VisualElement { IsEnabled: false }:
                return "the picker is not enabled";
            case Picker picker:
                var index = picker.Items.ToList().FindIndex(shown => Same(shown, item));
                if (index < 0)
                {
                    index = picker.Items.ToList().FindIndex(shown => Contains(shown, item));
                }
                if (index < 0)
                {
                    return $"no item {ScreenNode.Quote(item)}; items: {string.Join(" | ", picker.Items)}";
                }
                picker.SelectedIndex = index;
                return $"picked {ScreenNode.Quote(picker.Items[index])}";
            case DatePicker datePicker when DateTime.TryParse(item, out var date):
                datePicker.Date = date;
                return $"picked {date:yyyy-MM-dd}";
            case TimePicker timePicker when TimeSpan.TryParse(item, out var time):
                timePicker.Time = time;
                return $"picked {time:hh\\:mm}";
        }
        return $"cannot pick {ScreenNode.Quote(item)} there";
    }

    /// <summary>
    /// The layers a finger meets, the last opened first: alerts, popups and sheets, then the page,
    /// which is out of reach while one of them waits on the user.
    /// </summary>
    static IEnumerable<ScreenNode> Layers(ScreenNode screen)
    {
        var overlays = screen.Children.Skip(1).Reverse().ToList();
        return overlays.Any(overlay => overlay.WaitsForUser) ? overlays : overlays.Append(screen.Children[0]);
    }

    /// <summary>
    /// What shows <paramref name="target"/>: its text or AutomationId the same (first with the same
    /// case), else its text containing it; one that takes taps before one that does not (or the
    /// <paramref name="nth"/> one as shown); the last opened layer first.
    /// </summary>
    static ScreenNode? Find(ScreenNode screen, string target, int? nth)
    {
        var matchers = new Func<string, bool>[]
        {
            name => Normal(name) == Normal(target),
            name => Same(name, target),
            name => Contains(name, target),
        };
        foreach (var matches in matchers)
        {
            var found = Layers(screen)
                .SelectMany(layer => layer.DescendantsAndSelf())
                .Where(node => node.Names.Any(matches))
                .ToList();
            if (found.Count > 0)
            {
                // Counted as shown: a match inside another (a text under a button drawn over it) is that one.
                return nth is not null
                    ? found.Where(node => !node.Ancestors().Any(found.Contains)).ElementAtOrDefault(nth.Value - 1)
                    : found.FirstOrDefault(node => node.Tap is not null || node.Ancestors().Any(ancestor => ancestor.Tap is not null)) ?? found[0];
            }
        }
        return null;
    }

    /// <summary>
    /// The switch a label of a switch input (its title or text) names, over the input's frame; else
    /// for a label with no tap of its own or around it, the one switch, check box or radio button in
    /// its row (the same layout and grid row, before or after it).
    /// </summary>
    static ScreenNode? ToggleBeside(ScreenNode screen, ScreenNode label)
    {
        if (label.Element is not Label shown)
        {
            return null;
        }
        var toggles = Layers(screen).SelectMany(layer => layer.DescendantsAndSelf()).Where(node => node.IsToggle).ToList();
        for (var parent = shown.Parent; parent is not null; parent = parent.Parent)
        {
            if (parent is WelnelorSwitchInput input)
            {
                return toggles.FirstOrDefault(toggle => input.GetVisualTreeDescendants().Contains(toggle.Element));
            }
        }
        var inRow = toggles.Where(toggle => toggle.Element!.Parent == shown.Parent && Grid.GetRow(toggle.Element) == Grid.GetRow(shown)).ToList();
        return inRow.Count == 1 && !label.Ancestors().Any(ancestor => ancestor.Tap is not null) ? inRow[0] : null;
    }

    static string Normal(string text) => Regex.Replace(text, @"\s+", " ").Trim();

    static bool Same(string? shown, string wanted) =>
        shown is not null && string.Equals(Normal(shown), Normal(wanted), StringComparison.OrdinalIgnoreCase);

    static bool Contains(string? shown, string wanted) =>
        shown is not null && Normal(wanted).Length > 0 && Normal(shown).Contains(Normal(wanted), StringComparison.OrdinalIgnoreCase);

    static string Unquote(string text) =>
        text.Length >= 2 && text[0] == '"' && text[^1] == '"' ? text[1..^1] : text;
}
