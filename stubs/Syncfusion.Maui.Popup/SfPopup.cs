// Stand-in for Syncfusion.Maui.Popup (SfPopup, PopupStyle and the enums SfBottomSheet sets), which is
// not served here. The popup is a real element: while it is open its Content is the view it built
// from HeaderTemplate (when ShowHeader), ContentTemplate and FooterTemplate (when ShowFooter), it
// hangs under the app's window (as the real one sits in the window's overlay), and it is listed in
// OpenPopups, where the phone host finds what is shown on top of the page.
namespace Syncfusion.Maui.Popup;

public class SfPopup : ContentView
{
    private static readonly List<SfPopup> _openPopups = new();

    /// <summary>The popups open now, the last opened last.</summary>
    public static IReadOnlyList<SfPopup> OpenPopups => _openPopups;

    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
        nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay, propertyChanged: OnIsOpenChanged);

    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(
        nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfPopup));

    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(
        nameof(ContentTemplate), typeof(DataTemplate), typeof(SfPopup));

    public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(
        nameof(FooterTemplate), typeof(DataTemplate), typeof(SfPopup));

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public DataTemplate HeaderTemplate
    {
        get => (DataTemplate)GetValue(HeaderTemplateProperty);
        set => SetValue(HeaderTemplateProperty, value);
    }

    public DataTemplate ContentTemplate
    {
        get => (DataTemplate)GetValue(ContentTemplateProperty);
        set => SetValue(ContentTemplateProperty, value);
    }

    public DataTemplate FooterTemplate
    {
        get => (DataTemplate)GetValue(FooterTemplateProperty);
        set => SetValue(FooterTemplateProperty, value);
    }

    public bool ShowHeader { get; set; } = true;

    public bool ShowFooter { get; set; }

    public double HeaderHeight { get; set; } = 60;

    public double FooterHeight { get; set; } = 60;

    public PopupAutoSizeMode AutoSizeMode { get; set; }

    public PopupAnimationMode AnimationMode { get; set; }

    public PopupRelativePosition RelativePosition { get; set; }

    /// <summary>The view the popup is placed against.</summary>
    public View RelativeView { get; set; }

    public PopupStyle PopupStyle { get; } = new();

    /// <summary>Raised when the popup has closed, however it was closed.</summary>
    public event EventHandler Closed;

    /// <summary>Opens the popup; isFullScreen is taken as given, there being no screen to fill.</summary>
    public void Show(bool isFullScreen = false)
    {
        IsOpen = true;
    }

    public void Dismiss()
    {
        IsOpen = false;
    }

    /// <summary>Builds the shown view again from the templates.</summary>
    public void Refresh()
    {
        if (IsOpen)
        {
            Content = BuildView();
        }
    }

    private static void OnIsOpenChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var popup = (SfPopup)bindable;

        if ((bool)newValue)
        {
            popup.Parent ??= Application.Current?.Windows.FirstOrDefault();
            popup.Content = popup.BuildView();
            _openPopups.Add(popup);
        }
        else
        {
            _openPopups.Remove(popup);
            popup.ReleaseSections();
            popup.Content = null;
            popup.Closed?.Invoke(popup, EventArgs.Empty);
        }
    }

    private readonly List<ContentView> _sections = new();

    private View BuildView()
    {
        ReleaseSections();

        if (ShowHeader && HeaderTemplate is not null)
        {
            _sections.Add(Section(HeaderTemplate, HeaderHeight, PopupStyle.HeaderBackground));
        }

        if (ContentTemplate is not null)
        {
            _sections.Add(Section(ContentTemplate, -1, PopupStyle.MessageBackground));
        }

        if (ShowFooter && FooterTemplate is not null)
        {
            _sections.Add(Section(FooterTemplate, FooterHeight, PopupStyle.FooterBackground));
        }

        var view = new VerticalStackLayout();
        foreach (var section in _sections)
        {
            view.Add(section);
        }

        return view;
    }

    /// <summary>
    /// Lets go of the template views, which a template may hand out again on the next open.
    /// </summary>
    private void ReleaseSections()
    {
        foreach (var section in _sections)
        {
            section.Content = null;
        }

        _sections.Clear();
    }

    private static ContentView Section(DataTemplate template, double height, Color background)
    {
        var section = new ContentView { Content = (View)template.CreateContent(), BackgroundColor = background };
        if (height >= 0)
        {
            section.HeightRequest = height;
        }

        return section;
    }
}

public class PopupStyle
{
    public Color HeaderBackground { get; set; }

    public Color MessageBackground { get; set; }

    public Color FooterBackground { get; set; }
}

public enum PopupAutoSizeMode
{
    None,
    Height
}

public enum PopupAnimationMode
{
    Fade,
    SlideOnBottom
}

public enum PopupRelativePosition
{
    AlignTop,
    AlignBottom
}
