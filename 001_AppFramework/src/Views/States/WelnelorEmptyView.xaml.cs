namespace AppFramework.Views.States;

/// <summary>
/// Empty view component used to display a user-friendly state when there is no data available.
/// </summary>
public partial class WelnelorEmptyView : ContentView
{
    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="Title"/> property.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        propertyName: nameof(Title),
        returnType: typeof(string),
        declaringType: typeof(WelnelorEmptyView),
        propertyChanged: OnTitleChanged);

    /// <summary>
    /// Initializes a new instance of the <see cref="WelnelorEmptyView"/> class.
    /// </summary>
    public WelnelorEmptyView()
    {
        // Builds the XAML tree and assigns LabelTitle, which OnTitleChanged writes to. The inner
        // stack binds to this view through x:Reference, so a page's bindings on these properties
        // still resolve against the view's inherited context.
        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the primary text displayed in the empty view.
    /// </summary>
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set
        {
            // The ordinal match means a change in letter case alone is still stored. XAML and
            // bindings set the value through SetValue directly, so this guard and the notification
            // below only run for assignments made in code.
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(TitleProperty, value);
            OnPropertyChanged();
        }
    }

    private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorEmptyView welnelorEmptyView)
        {
            // Also writes the label directly; a null title shows as empty text.
            welnelorEmptyView.LabelTitle.Text = newValue as string ?? string.Empty;
        }
    }

    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="TitleColor"/> property.
    /// </summary>
    public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(
        propertyName: nameof(TitleColor),
        returnType: typeof(Color),
        declaringType: typeof(WelnelorEmptyView),
        defaultValue: Color.FromArgb("#475568"));

    /// <summary>
    /// Gets or sets the color used for the title text.
    /// </summary>
    public Color TitleColor
    {
        get => (Color)GetValue(TitleColorProperty);
        set
        {
            // Static Equals tolerates a null colour on either side.
            if (Equals(TitleColor, value))
            {
                return;
            }

            SetValue(TitleColorProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="Subtitle"/> property.
    /// </summary>
    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
        propertyName: nameof(Subtitle),
        returnType: typeof(string),
        declaringType: typeof(WelnelorEmptyView));

    /// <summary>
    /// Gets or sets the secondary text displayed below the title.
    /// </summary>
    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set
        {
            if (string.Equals(Subtitle, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(SubtitleProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="SubtitleColor"/> property.
    /// </summary>
    public static readonly BindableProperty SubtitleColorProperty = BindableProperty.Create(
        propertyName: nameof(SubtitleColor),
        returnType: typeof(Color),
        declaringType: typeof(WelnelorEmptyView),
        defaultValue: Color.FromArgb("#475569"));

    /// <summary>
    /// Gets or sets the color used for the subtitle text.
    /// </summary>
    public Color SubtitleColor
    {
        get => (Color)GetValue(SubtitleColorProperty);
        set
        {
            if (Equals(SubtitleColor, value))
            {
                return;
            }

            SetValue(SubtitleColorProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="StateImage"/> property.
    /// </summary>
    public static readonly BindableProperty StateImageProperty = BindableProperty.Create(
        propertyName: nameof(StateImage),
        returnType: typeof(ImageSource),
        declaringType: typeof(WelnelorEmptyView),
        defaultValue: new FontImageSource
        {
            Glyph = "⚠",
            FontFamily = "Regular",
            Color = Color.FromArgb("#2563EB"),
            Size = 32
        },
        propertyChanged: OnStateImageChanged);

    /// <summary>
    /// Gets or sets the image source displayed in the empty state.
    /// </summary>
    public ImageSource StateImage
    {
        // Unless a value is set, this returns the single default FontImageSource created along
        // with the property, shared by every instance.
        get => (ImageSource)GetValue(StateImageProperty);
        set
        {
            if (Equals(StateImage, value))
            {
                return;
            }

            SetValue(StateImageProperty, value);
            OnPropertyChanged();
        }
    }

    private static void OnStateImageChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    /// <summary>
    /// Backing <see cref="BindableProperty"/> for the <see cref="ImageBackgroundColor"/> property.
    /// </summary>
    public static readonly BindableProperty ImageBackgroundColorProperty = BindableProperty.Create(
        propertyName: nameof(ImageBackgroundColor),
        returnType: typeof(Color),
        declaringType: typeof(WelnelorEmptyView),
        defaultValue: Color.FromArgb("#DBEAFE"),
        propertyChanged: OnImageBackgroundColorChanged);

    /// <summary>
    /// Gets or sets the background color used behind the state image.
    /// </summary>
    public Color ImageBackgroundColor
    {
        get => (Color)GetValue(ImageBackgroundColorProperty);
        set
        {
            if (Equals(ImageBackgroundColor, value))
            {
                return;
            }

            SetValue(ImageBackgroundColorProperty, value);
            OnPropertyChanged();
        }
    }

    private static void OnImageBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }
}
