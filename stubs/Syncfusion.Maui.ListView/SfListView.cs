// Stand-in for Syncfusion.Maui.ListView (SfListView), which is not served here.
// The simplest list that really shows its items: a ContentView holding a VerticalStackLayout that
// it rebuilds from ItemsSource (and again when the source raises CollectionChanged). Each item view
// is made from ItemTemplate (or a DataTemplateSelector, or SelectedItemTemplate while the item is
// selected) with the item as its BindingContext. A tap on an item (its tap gesture, or a host
// calling RaiseItemTapped as a finger would) raises ItemTapped and then selects as SelectionMode
// says, raising SelectionChanging first, which may cancel it.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.ListView")]

namespace Syncfusion.Maui.ListView;

public class SfListView : ContentView
{
    #region Bindable properties

    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), propertyChanged: OnItemsSourceChanged);

    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
        nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty SelectedItemTemplateProperty = BindableProperty.Create(
        nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(
        nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(
        nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(
        nameof(FooterTemplate), typeof(DataTemplate), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(
        nameof(EmptyView), typeof(object), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(
        nameof(ItemsLayout), typeof(ItemsLayout), typeof(SfListView), propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(
        nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None, propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(
        nameof(ItemSize), typeof(double), typeof(SfListView), 40d, propertyChanged: OnLayoutPropertyChanged);

    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(
        nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);

    public static readonly BindableProperty SelectionBackgroundProperty = BindableProperty.Create(
        nameof(SelectionBackground), typeof(Brush), typeof(SfListView), propertyChanged: OnSelectionLookChanged);

    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
        nameof(SelectedItem), typeof(object), typeof(SfListView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

    public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(
        nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(SfListView),
        defaultValueCreator: _ => new ObservableCollection<object>(), propertyChanged: OnSelectedItemsChanged);

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public DataTemplate SelectedItemTemplate
    {
        get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
        set => SetValue(SelectedItemTemplateProperty, value);
    }

    public DataTemplate GroupHeaderTemplate
    {
        get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
        set => SetValue(GroupHeaderTemplateProperty, value);
    }

    /// <summary>Shown above the items.</summary>
    public DataTemplate HeaderTemplate
    {
        get => (DataTemplate)GetValue(HeaderTemplateProperty);
        set => SetValue(HeaderTemplateProperty, value);
    }

    public DataTemplate FooterTemplate
    {
        get => (DataTemplate)GetValue(FooterTemplateProperty);
        set => SetValue(FooterTemplateProperty, value);
    }

    /// <summary>Shown instead of the items while ItemsSource is null or empty.</summary>
    public object EmptyView
    {
        get => GetValue(EmptyViewProperty);
        set => SetValue(EmptyViewProperty, value);
    }

    public ItemsLayout ItemsLayout
    {
        get => (ItemsLayout)GetValue(ItemsLayoutProperty);
        set => SetValue(ItemsLayoutProperty, value);
    }

    public AutoFitMode AutoFitMode
    {
        get => (AutoFitMode)GetValue(AutoFitModeProperty);
        set => SetValue(AutoFitModeProperty, value);
    }

    /// <summary>The height of each item while AutoFitMode is None.</summary>
    public double ItemSize
    {
        get => (double)GetValue(ItemSizeProperty);
        set => SetValue(ItemSizeProperty, value);
    }

    public SelectionMode SelectionMode
    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public Brush SelectionBackground
    {
        get => (Brush)GetValue(SelectionBackgroundProperty);
        set => SetValue(SelectionBackgroundProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public ObservableCollection<object> SelectedItems
    {
        get => (ObservableCollection<object>)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    #endregion

    #region Fields, events and constructor

    /// <summary>
    /// Every item view goes into this one VerticalStackLayout, with no ScrollView and no reuse of
    /// views, so a long list makes a view for each item and does not scroll by itself; Syncfusion's
    /// SfListView scrolls and reuses item views.
    /// </summary>
    private readonly VerticalStackLayout _panel = new();
    private readonly List<ListViewItem> _itemViews = new();
    private INotifyCollectionChanged _observedSource;
    private INotifyCollectionChanged _observedSelection;
    private bool _isSelecting;

    public event EventHandler<ItemTappedEventArgs> ItemTapped;

    /// <summary>
    /// This stub raises only SelectionChanging around a tap and has no SelectionChanged event,
    /// which Syncfusion's SfListView raises after the selection has changed.
    /// </summary>
    public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;

    public DataSource.DataSource DataSource { get; } = new();

    public SfListView()
    {
        Content = _panel;
        DataSource.GroupDescriptors.CollectionChanged += (_, _) => Rebuild();
        ObserveSelection(SelectedItems);
    }

    #endregion

    #region Tap and selection

    /// <summary>
    /// What a finger's tap on the item does: raises ItemTapped with the item, then selects or
    /// deselects it as SelectionMode says, unless a SelectionChanging handler cancels.
    /// </summary>
    public void RaiseItemTapped(object item)
    {
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));

        if (SelectionMode == SelectionMode.None)
        {
            return;
        }

        var isSelected = SelectedItems.Contains(item);
        if (SelectionMode == SelectionMode.Single && isSelected)
        {
            return;
        }

        var changing = new ItemSelectionChangingEventArgs();
        SelectionChanging?.Invoke(this, changing);
        if (changing.Cancel)
        {
            return;
        }

        _isSelecting = true;
        try
        {
            if (SelectionMode == SelectionMode.Multiple)
            {
                if (isSelected)
                {
                    SelectedItems.Remove(item);
                    SelectedItem = SelectedItems.LastOrDefault();
                }
                else
                {
                    SelectedItems.Add(item);
                    SelectedItem = item;
                }
            }
            else
            {
                SelectedItems.Clear();
                SelectedItems.Add(item);
                SelectedItem = item;
            }
        }
        finally
        {
            _isSelecting = false;
        }

        UpdateSelectionLook();
    }

    private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var listView = (SfListView)bindable;
        if (listView._isSelecting)
        {
            return;
        }

        // Set from outside (a binding or code): the selection follows it.
        listView._isSelecting = true;
        try
        {
            if (newValue is null)
            {
                listView.SelectedItems.Clear();
            }
            else if (listView.SelectionMode != SelectionMode.Multiple)
            {
                listView.SelectedItems.Clear();
                listView.SelectedItems.Add(newValue);
            }
            else if (!listView.SelectedItems.Contains(newValue))
            {
                listView.SelectedItems.Add(newValue);
            }
        }
        finally
        {
            listView._isSelecting = false;
        }

        listView.UpdateSelectionLook();
    }

    private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var listView = (SfListView)bindable;
        listView.ObserveSelection(newValue as ObservableCollection<object>);
        listView.UpdateSelectionLook();
    }

    private void ObserveSelection(ObservableCollection<object> selectedItems)
    {
        if (_observedSelection is not null)
        {
            _observedSelection.CollectionChanged -= OnSelectionCollectionChanged;
        }

        _observedSelection = selectedItems;

        if (_observedSelection is not null)
        {
            _observedSelection.CollectionChanged += OnSelectionCollectionChanged;
        }
    }

    private void OnSelectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (!_isSelecting)
        {
            UpdateSelectionLook();
        }
    }

    private static void OnSelectionLookChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((SfListView)bindable).UpdateSelectionLook();

    private bool IsSelected(object item) => SelectedItems?.Contains(item) == true;

    private void UpdateSelectionLook()
    {
        foreach (var itemView in _itemViews)
        {
            ApplyItemLook(itemView);
        }
    }

    #endregion

    #region Building the views

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var listView = (SfListView)bindable;

        if (listView._observedSource is not null)
        {
            listView._observedSource.CollectionChanged -= listView.OnSourceCollectionChanged;
        }

        listView._observedSource = newValue as INotifyCollectionChanged;

        if (listView._observedSource is not null)
        {
            listView._observedSource.CollectionChanged += listView.OnSourceCollectionChanged;
        }

        listView.Rebuild();
    }

    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((SfListView)bindable).Rebuild();

    private void Rebuild()
    {
        _panel.Children.Clear();
        _itemViews.Clear();

        if (HeaderTemplate is not null)
        {
            _panel.Children.Add(CreateView(HeaderTemplate, BindingContext));
        }

        var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        if (items.Count == 0 && EmptyView is not null)
        {
            _panel.Children.Add(EmptyView as View ?? new Label { Text = EmptyView.ToString() });
            return;
        }

        // Only the first group descriptor is used (DataSource.GroupItems takes
        // GroupDescriptors.First()), so extra descriptors add no nested groups, unlike
        // Syncfusion's list, which groups by several levels.
        if (DataSource.GroupDescriptors.Count > 0)
        {
            foreach (var group in DataSource.GroupItems(items))
            {
                if (GroupHeaderTemplate is not null)
                {
                    var header = CreateView(GroupHeaderTemplate, group);
                    header.BindingContext = group;
                    _panel.Children.Add(header);
                }

                AddItems(group.Items);
            }
        }
        else
        {
            AddItems(items);
        }

        if (FooterTemplate is not null)
        {
            _panel.Children.Add(CreateView(FooterTemplate, BindingContext));
        }
    }

    private void AddItems(IReadOnlyList<object> items)
    {
        var spanCount = ItemsLayout is GridLayout gridLayout ? gridLayout.SpanCount : 1;
        Grid grid = null;

        if (spanCount > 1)
        {
            grid = new Grid();
            for (var column = 0; column < spanCount; column++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            }

            _panel.Children.Add(grid);
        }

        for (var index = 0; index < items.Count; index++)
        {
            var itemView = new ListViewItem(items[index]);
            itemView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => RaiseItemTapped(itemView.Item))
            });

            if (AutoFitMode == AutoFitMode.None)
            {
                itemView.HeightRequest = ItemSize;
            }

            ApplyItemLook(itemView);
            _itemViews.Add(itemView);

            if (grid is null)
            {
                _panel.Children.Add(itemView);
            }
            else
            {
                if (index % spanCount == 0)
                {
                    grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                }

                grid.Add(itemView, index % spanCount, index / spanCount);
            }
        }
    }

    /// <summary>
    /// Gives the item the view of the template it needs now (SelectedItemTemplate while it is
    /// selected, when there is one) and the selection background while it is selected.
    /// </summary>
    private void ApplyItemLook(ListViewItem itemView)
    {
        var isSelected = IsSelected(itemView.Item);
        var template = isSelected && SelectedItemTemplate is not null ? SelectedItemTemplate : ItemTemplate;

        if (itemView.Content is null || !ReferenceEquals(itemView.Template, template))
        {
            itemView.Template = template;
            itemView.Content = template is null
                ? new Label { Text = itemView.Item?.ToString() }
                : CreateView(template, itemView.Item);
        }

        itemView.Background = isSelected ? SelectionBackground : null;
    }

    private View CreateView(DataTemplate template, object item)
    {
        if (template is DataTemplateSelector selector)
        {
            template = selector.SelectTemplate(item, this);
        }

        var content = template.CreateContent();
        return content is ViewCell cell ? cell.View : (View)content;
    }

    /// <summary>The view of one item; its BindingContext is the item.</summary>
    private sealed class ListViewItem : ContentView
    {
        public ListViewItem(object item)
        {
            Item = item;
            BindingContext = item;
        }

        public object Item { get; }

        public DataTemplate Template { get; set; }
    }

    #endregion
}

public class ItemTappedEventArgs : EventArgs
{
    public ItemTappedEventArgs(object dataItem)
    {
        DataItem = dataItem;
    }

    public object DataItem { get; }
}

public class ItemSelectionChangingEventArgs : CancelEventArgs
{
}

public enum AutoFitMode
{
    None,
    Height,
    DynamicHeight
}

public enum SelectionMode
{
    None,
    Single,
    Multiple
}
