// Stand-in for Syncfusion.Maui.Core (SfChipGroup, SfChipsType), which is not served here.
// Shows one SfChip per item of ItemsSource (its text from DisplayMemberPath) in ChipLayout; a tap on
// a chip (its tap gesture) selects that item and raises SelectionChanged.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Core;

public class SfChipGroup : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IEnumerable), typeof(SfChipGroup), propertyChanged: OnItemsSourceChanged);

    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
        nameof(SelectedItem), typeof(object), typeof(SfChipGroup), defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(
        nameof(DisplayMemberPath), typeof(string), typeof(SfChipGroup), propertyChanged: OnChipsChanged);

    /// <summary>
    /// ChipType is never read in this stub, so a tap selects the tapped item the same way for every
    /// chip type and no chip changes its look when selected; in Syncfusion's SfChipGroup the chip
    /// type decides whether and how chips are selected.
    /// </summary>
    public static readonly BindableProperty ChipTypeProperty = BindableProperty.Create(
        nameof(ChipType), typeof(SfChipsType), typeof(SfChipGroup), SfChipsType.Input);

    public static readonly BindableProperty ChipLayoutProperty = BindableProperty.Create(
        nameof(ChipLayout), typeof(Layout), typeof(SfChipGroup), propertyChanged: OnChipLayoutChanged);

    public static readonly BindableProperty ChipBackgroundProperty = BindableProperty.Create(
        nameof(ChipBackground), typeof(Brush), typeof(SfChipGroup), propertyChanged: OnChipsChanged);

    public static readonly BindableProperty ChipTextColorProperty = BindableProperty.Create(
        nameof(ChipTextColor), typeof(Color), typeof(SfChipGroup), propertyChanged: OnChipsChanged);

    public static readonly BindableProperty ChipTextSizeProperty = BindableProperty.Create(
        nameof(ChipTextSize), typeof(double), typeof(SfChipGroup), 14d, propertyChanged: OnChipsChanged);

    public static readonly BindableProperty ChipCornerRadiusProperty = BindableProperty.Create(
        nameof(ChipCornerRadius), typeof(CornerRadius), typeof(SfChipGroup), new CornerRadius(8), propertyChanged: OnChipsChanged);

    public static readonly BindableProperty ChipPaddingProperty = BindableProperty.Create(
        nameof(ChipPadding), typeof(Thickness), typeof(SfChipGroup), propertyChanged: OnChipsChanged);

    public static readonly BindableProperty ChipStrokeThicknessProperty = BindableProperty.Create(
        nameof(ChipStrokeThickness), typeof(double), typeof(SfChipGroup), 1d, propertyChanged: OnChipsChanged);

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public string DisplayMemberPath
    {
        get => (string)GetValue(DisplayMemberPathProperty);
        set => SetValue(DisplayMemberPathProperty, value);
    }

    public SfChipsType ChipType
    {
        get => (SfChipsType)GetValue(ChipTypeProperty);
        set => SetValue(ChipTypeProperty, value);
    }

    public Layout ChipLayout
    {
        get => (Layout)GetValue(ChipLayoutProperty);
        set => SetValue(ChipLayoutProperty, value);
    }

    public Brush ChipBackground
    {
        get => (Brush)GetValue(ChipBackgroundProperty);
        set => SetValue(ChipBackgroundProperty, value);
    }

    public Color ChipTextColor
    {
        get => (Color)GetValue(ChipTextColorProperty);
        set => SetValue(ChipTextColorProperty, value);
    }

    public double ChipTextSize
    {
        get => (double)GetValue(ChipTextSizeProperty);
        set => SetValue(ChipTextSizeProperty, value);
    }

    public CornerRadius ChipCornerRadius
    {
        get => (CornerRadius)GetValue(ChipCornerRadiusProperty);
        set => SetValue(ChipCornerRadiusProperty, value);
    }

    public Thickness ChipPadding
    {
        get => (Thickness)GetValue(ChipPaddingProperty);
        set => SetValue(ChipPaddingProperty, value);
    }

    public double ChipStrokeThickness
    {
        get => (double)GetValue(ChipStrokeThicknessProperty);
        set => SetValue(ChipStrokeThicknessProperty, value);
    }

    public event EventHandler SelectionChanged;

    private INotifyCollectionChanged _observedSource;

    public SfChipGroup()
    {
        ChipLayout = new HorizontalStackLayout();
    }

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var chipGroup = (SfChipGroup)bindable;

        if (chipGroup._observedSource is not null)
        {
            chipGroup._observedSource.CollectionChanged -= chipGroup.OnSourceCollectionChanged;
        }

        chipGroup._observedSource = newValue as INotifyCollectionChanged;

        if (chipGroup._observedSource is not null)
        {
            chipGroup._observedSource.CollectionChanged += chipGroup.OnSourceCollectionChanged;
        }

        chipGroup.BuildChips();
    }

    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildChips();

    private static void OnChipLayoutChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var chipGroup = (SfChipGroup)bindable;
        (oldValue as Layout)?.Clear();
        chipGroup.Content = (Layout)newValue;
        chipGroup.BuildChips();
    }

    private static void OnChipsChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((SfChipGroup)bindable).BuildChips();

    private void BuildChips()
    {
        if (ChipLayout is null)
        {
            return;
        }

        ChipLayout.Clear();

        foreach (var item in ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
        {
            var chip = new SfChip
            {
                BindingContext = item,
                Background = ChipBackground,
                Padding = ChipPadding,
                StrokeThickness = ChipStrokeThickness,
                StrokeShape = new RoundRectangle { CornerRadius = ChipCornerRadius }
            };
            chip.TextLabel.TextColor = ChipTextColor;
            chip.TextLabel.FontSize = ChipTextSize;

            if (string.IsNullOrEmpty(DisplayMemberPath))
            {
                chip.Text = item?.ToString();
            }
            else
            {
                chip.SetBinding(SfChip.TextProperty, DisplayMemberPath);
            }

            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Select(item)) });
            ChipLayout.Add(chip);
        }
    }

    private void Select(object item)
    {
        if (Equals(SelectedItem, item))
        {
            return;
        }

        SelectedItem = item;
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}

public enum SfChipsType
{
    Input,
    Filter
}
