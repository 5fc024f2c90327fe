// Stand-in for CommunityToolkit.Maui.Views (Expander), which is not served here. Shows Header, and
// Content below it while IsExpanded; a tap on the header (its tap gesture) toggles IsExpanded.
namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Expander : ContentView
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(
        nameof(Header), typeof(View), typeof(Expander), propertyChanged: (bindable, _, newValue) => ((Expander)bindable)._header.Content = (View)newValue);

    public static new readonly BindableProperty ContentProperty = BindableProperty.Create(
        nameof(Content), typeof(View), typeof(Expander), propertyChanged: (bindable, _, newValue) => ((Expander)bindable)._content.Content = (View)newValue);

    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
        nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
        propertyChanged: (bindable, _, newValue) => ((Expander)bindable)._content.IsVisible = (bool)newValue);

    public View Header
    {
        get => (View)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public new View Content
    {
        get => (View)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    private readonly ContentView _header = new();
    private readonly ContentView _content = new() { IsVisible = false };

    public Expander()
    {
        // A tap here only flips IsExpanded; the toolkit's Expander also raises ExpandedChanged and
        // runs its Command, and its Direction can put the content above the header.
        _header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
        base.Content = new VerticalStackLayout { _header, _content };
    }
}
