// Stand-in for Syncfusion.Maui.Core (SfChip), which is not served here: a rounded border showing
// its Text.
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Core;

public class SfChip : Border
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(SfChip), propertyChanged: (bindable, _, newValue) => ((SfChip)bindable).TextLabel.Text = (string)newValue);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    internal Label TextLabel { get; } = new() { VerticalOptions = LayoutOptions.Center };

    public SfChip()
    {
        Content = TextLabel;
        StrokeShape = new RoundRectangle { CornerRadius = 8 };
    }
}
