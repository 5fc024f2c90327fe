// Stand-in for Syncfusion.Maui.Charts (SfCircularChart, PieSeries), which is not served here.
// The chart draws each PieSeries as a pie: one slice per item of ItemsSource, its size the item's
// YBindingPath value, its colour the next of PaletteBrushes. The series share the chart's
// BindingContext. Data labels and tooltips are not drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Syncfusion.Maui.Charts;

public class SfCircularChart : GraphicsView
{
    public ObservableCollection<PieSeries> Series { get; } = new();

    public SfCircularChart()
    {
        Drawable = new PieDrawable(this);
        Series.CollectionChanged += OnSeriesChanged;
    }

    private void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (PieSeries series in e.NewItems ?? Array.Empty<PieSeries>())
        {
            SetInheritedBindingContext(series, BindingContext);
            series.PropertyChanged += (_, _) => Invalidate();
        }

        Invalidate();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        foreach (var series in Series)
        {
            SetInheritedBindingContext(series, BindingContext);
        }
    }

    private sealed class PieDrawable : IDrawable
    {
        private readonly SfCircularChart _chart;

        public PieDrawable(SfCircularChart chart)
        {
            _chart = chart;
        }

        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            var size = Math.Min(dirtyRect.Width, dirtyRect.Height);
            var bounds = new RectF(dirtyRect.Center.X - size / 2, dirtyRect.Center.Y - size / 2, size, size);

            foreach (var series in _chart.Series)
            {
                var values = series.GetYValues();
                var total = values.Sum();
                if (total <= 0)
                {
                    continue;
                }

                var startAngle = 90f;
                for (var index = 0; index < values.Count; index++)
                {
                    var sweep = (float)(values[index] / total * 360);
                    // With no PaletteBrushes, or for a brush that is not a SolidColorBrush, this
                    // stub fills the slice gray, unlike Syncfusion, which colours the segments
                    // from its own default palette and also paints gradient brushes.
                    var brush = series.PaletteBrushes is { Count: > 0 } palette ? palette[index % palette.Count] : null;
                    canvas.FillColor = (brush as SolidColorBrush)?.Color ?? Colors.Gray;

                    var path = new PathF();
                    path.MoveTo(bounds.Center);
                    path.AddArc(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, startAngle, startAngle - sweep, true);
                    path.Close();
                    canvas.FillPath(path);

                    startAngle -= sweep;
                }
            }
        }
    }
}

public class PieSeries : Element
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(object), typeof(PieSeries));

    public static readonly BindableProperty PaletteBrushesProperty = BindableProperty.Create(
        nameof(PaletteBrushes), typeof(IList<Brush>), typeof(PieSeries));

    /// <summary>
    /// This stub never reads XBindingPath, unlike Syncfusion, which takes each segment's x value
    /// from the item by this path.
    /// </summary>
    public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(
        nameof(XBindingPath), typeof(string), typeof(PieSeries));

    public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(
        nameof(YBindingPath), typeof(string), typeof(PieSeries));

    public static readonly BindableProperty ShowDataLabelsProperty = BindableProperty.Create(
        nameof(ShowDataLabels), typeof(bool), typeof(PieSeries), false);

    public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(
        nameof(EnableTooltip), typeof(bool), typeof(PieSeries), false);

    public object ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public IList<Brush> PaletteBrushes
    {
        get => (IList<Brush>)GetValue(PaletteBrushesProperty);
        set => SetValue(PaletteBrushesProperty, value);
    }

    public string XBindingPath
    {
        get => (string)GetValue(XBindingPathProperty);
        set => SetValue(XBindingPathProperty, value);
    }

    public string YBindingPath
    {
        get => (string)GetValue(YBindingPathProperty);
        set => SetValue(YBindingPathProperty, value);
    }

    public bool ShowDataLabels
    {
        get => (bool)GetValue(ShowDataLabelsProperty);
        set => SetValue(ShowDataLabelsProperty, value);
    }

    public bool EnableTooltip
    {
        get => (bool)GetValue(EnableTooltipProperty);
        set => SetValue(EnableTooltipProperty, value);
    }

    /// <summary>The YBindingPath value of each item, in order.</summary>
    internal IReadOnlyList<double> GetYValues()
    {
        if (ItemsSource is not IEnumerable items || string.IsNullOrEmpty(YBindingPath))
        {
            return Array.Empty<double>();
        }

        return items.Cast<object>()
            .Select(item => Convert.ToDouble(item?.GetType().GetProperty(YBindingPath)?.GetValue(item) ?? 0d))
            .ToList();
    }
}
