// Stand-in for Syncfusion.Maui.Core (SfAvatarView), which is not served here.
// A rounded border showing, by ContentType, the image (Custom, Image), the initials of AvatarName
// (Initials), or Text (Icon; its initials when SetImageFromName is set).
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Core;

public class SfAvatarView : ContentView
{
    public static readonly BindableProperty ContentTypeProperty = BindableProperty.Create(
        nameof(ContentType), typeof(ContentType), typeof(SfAvatarView), ContentType.Custom, propertyChanged: OnLookChanged);

    public static readonly BindableProperty InitialsTypeProperty = BindableProperty.Create(
        nameof(InitialsType), typeof(InitialsType), typeof(SfAvatarView), InitialsType.SingleCharacter, propertyChanged: OnLookChanged);

    public static readonly BindableProperty AvatarNameProperty = BindableProperty.Create(
        nameof(AvatarName), typeof(string), typeof(SfAvatarView), propertyChanged: OnLookChanged);

    public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
        nameof(ImageSource), typeof(ImageSource), typeof(SfAvatarView), propertyChanged: OnLookChanged);

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(SfAvatarView), propertyChanged: OnLookChanged);

    public static readonly BindableProperty SetImageFromNameProperty = BindableProperty.Create(
        nameof(SetImageFromName), typeof(bool), typeof(SfAvatarView), false, propertyChanged: OnLookChanged);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor), typeof(Color), typeof(SfAvatarView), propertyChanged: OnLookChanged);

    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
        nameof(BorderColor), typeof(Color), typeof(SfAvatarView), propertyChanged: OnLookChanged);

    public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(
        nameof(BorderThickness), typeof(double), typeof(SfAvatarView), 1d, propertyChanged: OnLookChanged);

    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
        nameof(CornerRadius), typeof(CornerRadius), typeof(SfAvatarView), new CornerRadius(0), propertyChanged: OnLookChanged);

    public ContentType ContentType
    {
        get => (ContentType)GetValue(ContentTypeProperty);
        set => SetValue(ContentTypeProperty, value);
    }

    public InitialsType InitialsType
    {
        get => (InitialsType)GetValue(InitialsTypeProperty);
        set => SetValue(InitialsTypeProperty, value);
    }

    public string AvatarName
    {
        get => (string)GetValue(AvatarNameProperty);
        set => SetValue(AvatarNameProperty, value);
    }

    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool SetImageFromName
    {
        get => (bool)GetValue(SetImageFromNameProperty);
        set => SetValue(SetImageFromNameProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public Color BorderColor
    {
        get => (Color)GetValue(BorderColorProperty);
        set => SetValue(BorderColorProperty, value);
    }

    public double BorderThickness
    {
        get => (double)GetValue(BorderThicknessProperty);
        set => SetValue(BorderThicknessProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    private readonly Border _border = new();
    private readonly Image _image = new() { Aspect = Aspect.AspectFill };
    private readonly Label _label = new() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

    public SfAvatarView()
    {
        Content = _border;
        UpdateLook();
    }

    private static void OnLookChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((SfAvatarView)bindable).UpdateLook();

    private void UpdateLook()
    {
        _border.StrokeShape = new RoundRectangle { CornerRadius = CornerRadius };
        _border.Stroke = BorderColor;
        _border.StrokeThickness = BorderThickness;
        _label.TextColor = TextColor;

        switch (ContentType)
        {
            case ContentType.Initials:
                _label.Text = GetInitials(AvatarName);
                _border.Content = _label;
                break;
            case ContentType.Icon:
                _label.Text = SetImageFromName ? GetInitials(Text) : Text;
                _border.Content = _label;
                break;
            default:
                _image.Source = ImageSource;
                _border.Content = _image;
                break;
        }
    }

    private string GetInitials(string name)
    {
        var words = (name ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }

        if (InitialsType == InitialsType.DoubleCharacter && words.Length > 1)
        {
            return string.Concat(char.ToUpper(words[0][0]), char.ToUpper(words[^1][0]));
        }

        return char.ToUpper(words[0][0]).ToString();
    }
}

public enum ContentType
{
    Custom,
    Image,
    Initials,
    Icon
}

public enum InitialsType
{
    SingleCharacter,
    DoubleCharacter
}
