// Stand-in for Syncfusion.Maui.ListView (ItemsLayout, GridLayout), which is not served here.
namespace Syncfusion.Maui.ListView;

/// <summary>How SfListView lays its items out.</summary>
public abstract class ItemsLayout : BindableObject
{
}

/// <summary>Items side by side, SpanCount to a row.</summary>
public class GridLayout : ItemsLayout
{
    public static readonly BindableProperty SpanCountProperty = BindableProperty.Create(
        nameof(SpanCount), typeof(int), typeof(GridLayout), 2);

    public int SpanCount
    {
        get => (int)GetValue(SpanCountProperty);
        set => SetValue(SpanCountProperty, value);
    }
}
