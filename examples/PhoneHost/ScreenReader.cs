using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace PhoneHost;

/// <summary>
/// Reads what the screen shows into <see cref="ScreenNode"/>s: the current page (title, toolbar,
/// content, tabs), then what is open over it. Lists show their items through their own item
/// templates and selectors, made and bound the way the platform's list does it. What a tap on a
/// node does is the element's own Command, Clicked, TapGestureRecognizer or list item tap.
/// Runs on the phone's main thread.
/// </summary>
public sealed class ScreenReader
{
    const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", Instance)!;

    readonly Window _window;
    readonly PhoneDialogs _dialogs;
    readonly ConditionalWeakTable<Element, Dictionary<object, View>> _itemViews = new();

    public ScreenReader(Window window, PhoneDialogs dialogs)
    {
        _window = window;
        _dialogs = dialogs;
    }

    /// <summary>The page the user sees: the top modal page, else the shell's or navigation's current page.</summary>
    public Page CurrentPage
    {
        get
        {
            var modals = _window.Navigation.ModalStack;
            var page = modals.Count > 0 ? modals[^1] : _window.Page!;
            while (true)
            {
                switch (page)
                {
                    case Shell shell when shell.CurrentPage is not null:
                        page = shell.CurrentPage;
                        continue;
                    case NavigationPage navigation when navigation.CurrentPage is not null:
                        page = navigation.CurrentPage;
                        continue;
                    case FlyoutPage flyout:
                        page = flyout.Detail;
                        continue;
                    case TabbedPage tabbed when tabbed.CurrentPage is not null:
                        page = tabbed.CurrentPage;
                        continue;
                }
                return page;
            }
        }
    }

    /// <summary>The screen: the page first, then each alert, popup or sheet open over it.</summary>
    public ScreenNode Read()
    {
        var screen = new ScreenNode(string.Empty);
        screen.Add(ReadPage(CurrentPage));
        foreach (var popup in SyncfusionViews.OpenPopups())
        {
            var kind = popup.GetType().Name.Contains("BottomSheet", StringComparison.Ordinal) ? "sheet" : "popup";
            var overlay = screen.Add(new ScreenNode(kind, popup));
            Walk(popup, overlay);
            // One with something to tap or fill in waits on the user (a progress HUD does not).
            overlay.WaitsForUser = overlay.DescendantsAndSelf().Any(node => node.Tap is not null || node.IsInput);
        }
        _dialogs.Read(screen, this);

        // The label shown before an input, picker or toggle names it too.
        foreach (var layer in screen.Children)
        {
            string? label = null;
            foreach (var node in layer.DescendantsAndSelf())
            {
                if (node.Line.StartsWith("label ", StringComparison.Ordinal))
                {
                    label = node.Names.FirstOrDefault();
                }
                else if (node.IsInput || node.IsPicker || node.IsToggle)
                {
                    node.Label = label;
                    label = null;
                }
            }
        }
        return screen;
    }

    ScreenNode ReadPage(Page page)
    {
        // The nav bar shows the title view when the page has one, else the title.
        var navBar = Shell.GetNavBarIsVisible(page);
        var titleView = navBar ? Shell.GetTitleView(page) ?? NavigationPage.GetTitleView(page) : null;
        var shows = navBar && titleView is null && !string.IsNullOrEmpty(page.Title);
        var node = new ScreenNode($"page {page.GetType().Name}" + (shows ? " " + ScreenNode.Quote(page.Title) : string.Empty), page);
        if (shows)
        {
            node.Names.Add(page.Title);
        }

        // The page's toolbar view (ContentPageBase.ToolbarView) prints once, in the title view
        // when that holds it.
        var toolbarView = page.GetType().GetProperty("ToolbarView", Instance)?.GetValue(page) as View;
        if (toolbarView is not null && titleView is not null && IsWithin(toolbarView, titleView))
        {
            toolbarView = null;
        }
        foreach (var view in new[] { titleView, toolbarView })
        {
            if (view is not null)
            {
                Walk(view, node.Add(new ScreenNode("toolbar", view)));
            }
        }
        foreach (var item in page.ToolbarItems)
        {
            var toolbarItem = node.Add(new ScreenNode($"toolbar item {ScreenNode.Quote(item.Text)}", item)
            {
                Tap = () => Activate(item),
            });
            toolbarItem.Names.Add(item.Text);
            AddAutomationId(toolbarItem, item);
        }

        // The title view is the nav bar's, not the content's, shown or not.
        var notContent = new object?[] { Shell.GetTitleView(page), NavigationPage.GetTitleView(page), toolbarView };
        foreach (var child in VisualChildren(page).Where(child => !notContent.Contains(child)))
        {
            Walk(child, node);
        }

        if (_window.Navigation.ModalStack.Count == 0 && _window.Page is Shell shell && Shell.GetTabBarIsVisible(page))
        {
            var sections = shell.CurrentItem?.Items.Where(section => section.IsVisible && section.Items.Any(content => content.IsVisible)).ToList();
            if (sections is { Count: > 1 })
            {
                node.Add(new ScreenNode("tabs: " + string.Join(" | ", sections.Select(section =>
                    section == shell.CurrentItem!.CurrentItem ? $"[{section.Title}]" : section.Title))));
            }
        }
        return node;
    }

    /// <summary>Adds what <paramref name="element"/> shows to <paramref name="parent"/>.</summary>
    public void Walk(Element element, ScreenNode parent)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }

        var leaf = Leaf(element);
        if (leaf is not null && leaf.Children.Count == 0 && element is not RadioButton)
        {
            AddAutomationId(leaf, element);
            var tappable = Tappable(element, parent);
            (tappable ?? parent).Add(leaf);
            if (tappable is not null)
            {
                Collapse(tappable);
            }
            return;
        }

        var node = Tappable(element, parent) ?? leaf?.Let(parent.Add) ?? parent;
        if (IsCustomCheck(element, out var isChecked))
        {
            node = node.Add(new ScreenNode($"[{(isChecked ? "x" : " ")}] {element.GetType().Name}", element));
        }
        if (node != parent)
        {
            AddAutomationId(node, element);
        }

        switch (element)
        {
            case ItemsView itemsView:
                ReadItems(itemsView, node);
                break;
            case ListView listView:
                ReadListView(listView, node);
                break;
            case Grid grid:
                ReadGrid(grid, node);
                break;
            default:
                if (!SyncfusionViews.ReadList(element, node, this))
                {
                    foreach (var child in VisualChildren(element))
                    {
                        Walk(child, node);
                    }
                }
                break;
        }

        if (node != parent)
        {
            Collapse(node);
            // A tap area with nothing to show (an icon font glyph, an empty box) cannot be named.
            if (node.Children.Count == 0 && node.Names.Count == 0 && node.Line.StartsWith("tappable", StringComparison.Ordinal))
            {
                parent.Children.Remove(node);
            }
        }
    }

    /// <summary>The node of an element that shows something itself (text, input, state), else null.</summary>
    ScreenNode? Leaf(Element element)
    {
        ScreenNode Named(string line, params string?[] names)
        {
            var node = new ScreenNode(line, element);
            node.Names.AddRange(names.Where(name => !string.IsNullOrWhiteSpace(name))!);
            return node;
        }

        string Disabled(VisualElement view) => view.IsEnabled ? string.Empty : " (disabled)";

        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (label.TextType == TextType.Html && text is not null)
                {
                    text = Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")), @"\s+", " ").Trim();
                }
                return string.IsNullOrWhiteSpace(text) ? null : Named($"label {ScreenNode.Quote(text)}", text);
            case Button button:
                // A button with no text (an icon button) goes by its image's name.
                var buttonText = string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text;
                var buttonNode = Named($"button {ScreenNode.Quote(buttonText)}{Disabled(button)}", buttonText);
                buttonNode.Tap = () => Click(button);
                return buttonNode;
            case ImageButton imageButton:
                var imageButtonNode = Named($"image button {ImageName(imageButton.Source)}{Disabled(imageButton)}", ImageName(imageButton.Source));
                imageButtonNode.Tap = () => Click(imageButton);
                return imageButtonNode;
            case Entry entry:
                var entryNode = Named($"entry{(entry.IsPassword ? " (password)" : string.Empty)} {ScreenNode.Quote(entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text)}"
                    + Placeholder(entry) + Disabled(entry) + (entry.IsReadOnly ? " (read only)" : string.Empty), entry.Placeholder);
                entryNode.IsInput = true;
                return entryNode;
            case Editor editor:
                var editorNode = Named($"editor {ScreenNode.Quote(editor.Text)}" + Placeholder(editor) + Disabled(editor), editor.Placeholder);
                editorNode.IsInput = true;
                return editorNode;
            case SearchBar searchBar:
                var searchNode = Named($"search {ScreenNode.Quote(searchBar.Text)}" + Placeholder(searchBar), searchBar.Placeholder);
                searchNode.IsInput = true;
                return searchNode;
            case Picker picker:
                var pickerNode = Named($"picker {ScreenNode.Quote(picker.Title)} = {ScreenNode.Quote(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : string.Empty)}{Disabled(picker)}", picker.Title);
                pickerNode.IsPicker = true;
                pickerNode.Tap = () => "items: " + string.Join(" | ", picker.Items);
                return pickerNode;
            case DatePicker datePicker:
                var dateNode = Named($"date picker {datePicker.Date:yyyy-MM-dd}{Disabled(datePicker)}");
                dateNode.IsPicker = true;
                return dateNode;
            case TimePicker timePicker:
                var timeNode = Named($"time picker {timePicker.Time:hh\\:mm}{Disabled(timePicker)}");
                timeNode.IsPicker = true;
                return timeNode;
            case Switch toggle:
                var switchNode = Named($"switch {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}");
                switchNode.Tap = () => Enabled(toggle, () => toggle.IsToggled = !toggle.IsToggled);
                switchNode.IsToggle = true;
                return switchNode;
            case CheckBox checkBox:
                var checkNode = Named($"checkbox [{(checkBox.IsChecked ? "x" : " ")}]{Disabled(checkBox)}");
                checkNode.Tap = () => Enabled(checkBox, () => checkBox.IsChecked = !checkBox.IsChecked);
                checkNode.IsToggle = true;
                return checkNode;
            case RadioButton radio:
                var content = radio.Content as string;
                var radioNode = Named($"radio ({(radio.IsChecked ? "x" : " ")}){(string.IsNullOrEmpty(content) ? string.Empty : " " + ScreenNode.Quote(content))}{Disabled(radio)}", content);
                radioNode.Tap = () => Enabled(radio, () => radio.IsChecked = true);
                radioNode.IsToggle = true;
                return radioNode;
            case ActivityIndicator { IsRunning: true }:
                return Named("busy");
            case ProgressBar progressBar:
                return Named($"progress {progressBar.Progress:P0}");
            case Slider slider:
                return Named($"slider {slider.Value}");
            case Stepper stepper:
                return Named($"stepper {stepper.Value}");
            case Image image when ImageName(image.Source) is { } name:
                return Named($"image {name}", name);
            case WebView webView:
                return Named(webView.Source switch
                {
                    UrlWebViewSource url => $"web page {url.Url}",
                    HtmlWebViewSource html => $"web page {ScreenNode.Quote(Regex.Replace(html.Html ?? string.Empty, "<[^>]*>", " ").Trim())}",
                    _ => "web page",
                });
        }
        return null;
    }

    static bool IsWithin(Element element, Element container)
    {
        for (var parent = element.Parent; parent is not null; parent = parent.Parent)
        {
            if (parent == container)
            {
                return true;
            }
        }
        return false;
    }

    static string Placeholder(InputView input) =>
        string.IsNullOrEmpty(input.Placeholder) ? string.Empty : $" placeholder {ScreenNode.Quote(input.Placeholder)}";

    // An icon font glyph in the private use area prints nothing; a plain character (say "‹") prints.
    static string? ImageName(ImageSource? source) => source switch
    {
        FileImageSource file when !string.IsNullOrEmpty(file.File) => file.File,
        UriImageSource uri when uri.Uri is not null => uri.Uri.ToString(),
        FontImageSource font when !string.IsNullOrWhiteSpace(font.Glyph) && !font.Glyph.Any(c => c is >= '\ue000' and <= '\uf8ff') => font.Glyph,
        _ => null,
    };

    /// <summary>A node for an element that takes taps through a TapGestureRecognizer, else null.</summary>
    ScreenNode? Tappable(Element element, ScreenNode parent)
    {
        if (element is not View view || !view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
        {
            return null;
        }
        var node = parent.Add(new ScreenNode("tappable" + (view.IsEnabled ? string.Empty : " (disabled)"), view));
        node.Tap = () => TapGesture(view);
        return node;
    }

    /// <summary>A container holding only one label prints as one line.</summary>
    static void Collapse(ScreenNode node)
    {
        if (node.HidesChildren || node.Children.Count != 1 || node.Children[0] is not { Children.Count: 0 } only
            || !only.Line.StartsWith("label ", StringComparison.Ordinal))
        {
            return;
        }
        node.Line += " " + only.Line["label ".Length..];
        node.Names.InsertRange(0, only.Names);
        node.Children.Clear();
    }

    static void AddAutomationId(ScreenNode node, Element element)
    {
        if (!string.IsNullOrEmpty(element.AutomationId))
        {
            node.Names.Add(element.AutomationId);
        }
    }

    static bool IsCustomCheck(Element element, out bool isChecked)
    {
        isChecked = false;
        if (element is CheckBox or RadioButton || element.GetType().Assembly == typeof(Element).Assembly)
        {
            return false;
        }
        if (element.GetType().GetProperty("IsChecked", typeof(bool)) is { } property)
        {
            isChecked = (bool)property.GetValue(element)!;
            return true;
        }
        return false;
    }

    public static IEnumerable<Element> VisualChildren(Element element) =>
        ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();

    /// <summary>
    /// Grid children drawn over others in the same cell by a later button with no text of its own
    /// (or a view with a tap gesture and nothing inside) take the finger for them: they print as
    /// one button with the texts beneath it.
    /// </summary>
    void ReadGrid(Grid grid, ScreenNode node)
    {
        var children = grid.Children.OfType<View>().Where(child => child.IsVisible).ToList();
        var coverOf = new Dictionary<View, View>();
        for (var i = 0; i < children.Count; i++)
        {
            for (var j = children.Count - 1; j > i; j--)
            {
                if (IsCover(children[j]) && Overlap(children[i], children[j]))
                {
                    coverOf[children[i]] = children[j];
                    break;
                }
            }
        }

        foreach (var child in children)
        {
            if (coverOf.ContainsKey(child))
            {
                continue;
            }
            var covered = children.Where(other => coverOf.TryGetValue(other, out var cover) && cover == child).ToList();
            if (covered.Count == 0)
            {
                Walk(child, node);
                continue;
            }

            var coverNode = new ScreenNode(child is Button ? "button" : "tappable", child)
            {
                Tap = child is Button button ? () => Click(button) : () => TapGesture(child),
            };
            foreach (var beneath in covered)
            {
                Walk(beneath, coverNode);
            }
            var text = string.Join(" ", coverNode.Texts());
            coverNode.HidesChildren = true;
            coverNode.Line += " " + ScreenNode.Quote(text) + (child.IsEnabled ? string.Empty : " (disabled)");
            coverNode.Names.Insert(0, text);
            AddAutomationId(coverNode, child);
            node.Add(coverNode);
        }
    }

    static bool IsCover(View view) =>
        !view.InputTransparent && view switch
        {
            Button button => string.IsNullOrEmpty(button.Text) && button.ImageSource is null,
            _ => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && !VisualChildren(view).Any(),
        };

    static bool Overlap(View a, View b) =>
        Grid.GetRow(a) < Grid.GetRow(b) + Grid.GetRowSpan(b) && Grid.GetRow(b) < Grid.GetRow(a) + Grid.GetRowSpan(a)
        && Grid.GetColumn(a) < Grid.GetColumn(b) + Grid.GetColumnSpan(b) && Grid.GetColumn(b) < Grid.GetColumn(a) + Grid.GetColumnSpan(a);

    /// <summary>CollectionView and CarouselView: header, items (or the empty view), footer.</summary>
    void ReadItems(ItemsView itemsView, ScreenNode node)
    {
        var list = node.Add(new ScreenNode("list", itemsView));
        var seen = new HashSet<object>(ItemComparer.Instance);
        if (itemsView is StructuredItemsView structured)
        {
            ReadTemplated(itemsView, structured.Header, structured.HeaderTemplate, list, seen);
        }

        var count = 0;
        var grouped = itemsView is GroupableItemsView { IsGrouped: true } groupable ? groupable : null;
        foreach (var entry in itemsView.ItemsSource ?? Array.Empty<object>())
        {
            if (grouped is not null)
            {
                ReadTemplated(itemsView, entry, grouped.GroupHeaderTemplate, list, seen);
                foreach (var item in entry as IEnumerable ?? Array.Empty<object>())
                {
                    count += ReadItem(itemsView, item, list, seen);
                }
            }
            else
            {
                count += ReadItem(itemsView, entry, list, seen);
            }
        }
        if (count == 0)
        {
            ReadTemplated(itemsView, itemsView.EmptyView, itemsView.EmptyViewTemplate, list, seen);
        }

        if (itemsView is StructuredItemsView withFooter)
        {
            ReadTemplated(itemsView, withFooter.Footer, withFooter.FooterTemplate, list, seen);
        }
        list.Line = $"list ({count} items)";
        Forget(itemsView, seen);
    }

    int ReadItem(ItemsView itemsView, object? item, ScreenNode list, HashSet<object> seen)
    {
        if (item is null)
        {
            return 0;
        }
        var view = ItemView(itemsView, item, itemsView.ItemTemplate, seen);
        var selectable = itemsView as SelectableItemsView;
        var selected = selectable is not null && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true);
        var current = itemsView is CarouselView carousel && Equals(carousel.CurrentItem, item);
        var node = list.Add(new ScreenNode("item" + (selected ? " (selected)" : string.Empty) + (current ? " (current)" : string.Empty), view));
        if (selectable is not null && selectable.SelectionMode != SelectionMode.None)
        {
            node.Tap = () => Select(selectable, item);
        }
        Walk(view, node);
        Collapse(node);
        return 1;
    }

    /// <summary>A header, footer, group header or empty view: a view, a text, or data for a template.</summary>
    void ReadTemplated(ItemsView itemsView, object? content, DataTemplate? template, ScreenNode list, HashSet<object> seen)
    {
        if (content is null && template is null)
        {
            return;
        }
        if (content is View view && template is null)
        {
            if (view.Parent is null)
            {
                itemsView.AddLogicalChild(view);
            }
            Walk(view, list);
        }
        else if (template is not null && content is not null)
        {
            Walk(ItemView(itemsView, content, template, seen), list);
        }
        else if (content is string text)
        {
            Walk(new Label { Text = text }, list);
        }
    }

    /// <summary>
    /// The view the list shows for an item, made as the platform's list makes it: the template
    /// (chosen by its selector for the item), bound to the item, a logical child of the list.
    /// Kept while the item stays in the list.
    /// </summary>
    View ItemView(ItemsView itemsView, object item, DataTemplate? template, HashSet<object> seen)
    {
        var views = ItemViews(itemsView);
        seen.Add(item);
        if (views.TryGetValue(item, out var view))
        {
            return view;
        }
        if (template is DataTemplateSelector selector)
        {
            template = selector.SelectTemplate(item, itemsView);
        }
        view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
        view.BindingContext = item;
        itemsView.AddLogicalChild(view);
        views.Add(item, view);
        return view;
    }

    Dictionary<object, View> ItemViews(ItemsView itemsView) =>
        _itemViews.GetValue(itemsView, _ => new Dictionary<object, View>(ItemComparer.Instance));

    void Forget(ItemsView itemsView, HashSet<object> seen)
    {
        var views = ItemViews(itemsView);
        foreach (var gone in views.Keys.Where(item => !seen.Contains(item)).ToList())
        {
            itemsView.RemoveLogicalChild(views[gone]);
            views.Remove(gone);
        }
    }

    /// <summary>ListView: its own templated cells; a tap on a row raises ItemTapped as the platform does.</summary>
    void ReadListView(ListView listView, ScreenNode node)
    {
        var list = node.Add(new ScreenNode("list", listView));
        if (listView.Header is View header)
        {
            Walk(header, list);
        }
        var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
        for (var index = 0; index < cells.Count; index++)
        {
            var cell = cells[index];
            var row = index;
            var selected = listView.SelectedItem is not null && Equals(listView.SelectedItem, cell.BindingContext);
            var item = list.Add(new ScreenNode("item" + (selected ? " (selected)" : string.Empty), cell)
            {
                Tap = () =>
                {
                    listView.NotifyRowTapped(row, cell);
                    return "tapped";
                },
            });
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View is not null:
                    Walk(viewCell.View, item);
                    break;
                case TextCell textCell:
                    Walk(new Label { Text = textCell.Text }, item);
                    Walk(new Label { Text = textCell.Detail }, item);
                    break;
                case SwitchCell switchCell:
                    Walk(new Label { Text = switchCell.Text }, item);
                    item.Line += switchCell.On ? " (on)" : " (off)";
                    break;
            }
            Collapse(item);
        }
        if (listView.Footer is View footer)
        {
            Walk(footer, list);
        }
        list.Line = $"list ({cells.Count} items)";
    }

    // The finger. Each runs the element's own handler, as the platform's view does on a touch.

    static string Enabled(VisualElement view, Action action)
    {
        if (!view.IsEnabled)
        {
            return "it is not enabled";
        }
        action();
        return "tapped";
    }

    static string Click(IButton button) => Enabled((VisualElement)button, () =>
    {
        button.Pressed();
        button.Released();
        button.Clicked();
    });

    static string TapGesture(View view) => Enabled(view, () =>
    {
        foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(gesture => gesture.NumberOfTapsRequired <= 1))
        {
            SendTapped.Invoke(gesture, new object?[] { view, null });
        }
    });

    static string Activate(ToolbarItem item)
    {
        if (!item.IsEnabled)
        {
            return "it is not enabled";
        }
        ((IMenuItemController)item).Activate();
        return "tapped";
    }

    static string Select(SelectableItemsView itemsView, object item)
    {
        if (!itemsView.IsEnabled)
        {
            return "it is not enabled";
        }
        if (itemsView.SelectionMode == SelectionMode.Multiple)
        {
            var selected = itemsView.SelectedItems.ToList();
            if (!selected.Remove(item))
            {
                selected.Add(item);
            }
            itemsView.UpdateSelectedItems(selected);
        }
        else
        {
            itemsView.SelectedItem = item;
        }
        return "tapped";
    }

    /// <summary>Items are the same item when they are the same object (or equal values).</summary>
    sealed class ItemComparer : IEqualityComparer<object>
    {
        public static readonly ItemComparer Instance = new();

        public new bool Equals(object? x, object? y) =>
            x is not null && x.GetType().IsValueType ? x.Equals(y) : ReferenceEquals(x, y);

        public int GetHashCode(object obj) =>
            obj.GetType().IsValueType ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
    }
}

static class ScreenExtensions
{
    public static TResult Let<T, TResult>(this T value, Func<T, TResult> function) => function(value);
}
