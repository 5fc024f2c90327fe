/*
 * Chip view whose title, optional image and two colours are bindable properties. Each CLR wrapper
 * compares the new value with the current one and returns early when they are equal; otherwise it
 * stores the value and raises a change notification under its own name. Changing the image toggles
 * the image element's visibility. Choosing a palette looks up two colour resources and writes them
 * through the colour properties, so whichever of palette or explicit colour is set last wins.
 */
using AppFramework.Helpers;

namespace AppFramework.Controls.Chip;

public partial class WelnelorChip : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: nameof(Title),
            returnType: typeof(string),
            declaringType: typeof(WelnelorChip),
            defaultValue: string.Empty);
   
    /// <summary>
    /// The change callback runs only when the stored value actually changes, not for the unset
    /// default.
    /// </summary>
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(
            propertyName: nameof(Image),
            returnType: typeof(ImageSource),
            declaringType: typeof(WelnelorChip),
            propertyChanged: OnEventImageChanged);
    
    public static readonly BindableProperty ChipBackgroundColorProperty = BindableProperty.Create(
            propertyName: nameof(ChipBackgroundColor),
            returnType: typeof(Color),
            declaringType: typeof(WelnelorChip));
   
    public static readonly BindableProperty ChipTextColorProperty = BindableProperty.Create(
            propertyName: nameof(ChipTextColor),
            returnType: typeof(Color),
            declaringType: typeof(WelnelorChip));
   
    public string Title
    {
        get => (string)GetValue(TitleProperty);

        set
        {
            // The comparison is ordinal, so a title that differs only in case still counts as a
            // change and is stored.
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(TitleProperty, value);
            OnPropertyChanged();
        }
    }

    public ImageSource Image
    {
        get => (ImageSource)GetValue(ImageProperty);
        set
        {
            if (object.Equals(Image, value))
            {
                return;
            }

            SetValue(ImageProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Shows ImagePrimary only while an image source is set; setting Image back to null hides it
    /// again.
    /// </summary>
    static void OnEventImageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorChip chip)
        {
            chip.ImagePrimary.IsVisible = newValue != null;
        }
    }
    public Color ChipBackgroundColor
    {
        get => (Color)GetValue(ChipBackgroundColorProperty);
        set
        {
            if (object.Equals(ChipBackgroundColor, value))
            {
                return;
            }

            SetValue(ChipBackgroundColorProperty, value);
            OnPropertyChanged();
        }
    }

    public Color ChipTextColor
    {
        get => (Color)GetValue(ChipTextColorProperty);
        set
        {
            if (object.Equals(ChipTextColor, value))
            {
                return;
            }

            SetValue(ChipTextColorProperty, value);
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// Defaults to Inherit, which maps to no resource keys, so a chip without a palette keeps
    /// whatever colours it was given.
    /// </summary>
    public static readonly BindableProperty ColorPaletteProperty = BindableProperty.Create(
            propertyName: nameof(ColorPalette),
            returnType: typeof(ColorPalette),
            declaringType: typeof(WelnelorChip),
            defaultValue: ColorPalette.Inherit,
            propertyChanged: OnColorPaletteChanged);

    /// <summary>
    /// Sets both chip colours from the palette, with the same shades as the ChipStyle styles;
    /// Inherit, the default, leaves them as they are.
    /// </summary>
    public ColorPalette ColorPalette
    {
        get => (ColorPalette)GetValue(ColorPaletteProperty);
        set => SetValue(ColorPaletteProperty, value);
    }

    /// <summary>
    /// Because this is a change callback, setting the same palette twice does not reapply the
    /// colours, even if they were overwritten in between.
    /// </summary>
    static void OnColorPaletteChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Maps each palette to a pair of resource keys, with paired names sharing one pair; for
        // example, Danger and Red both give TertiaryRed100 for the background and TertiaryRed500
        // for the text.
        var (backgroundKey, textKey) = (ColorPalette)newValue switch
        {
            ColorPalette.Default => ("BlueGray200", "BlueGray500"),
            ColorPalette.Red or ColorPalette.Danger => ("TertiaryRed100", "TertiaryRed500"),
            ColorPalette.Emerald or ColorPalette.Success => ("SecondaryEmerald100", "SecondaryEmerald500"),
            ColorPalette.Blue => ("PrimaryBlue100", "PrimaryBlue500"),
            ColorPalette.Amber or ColorPalette.Warning => ("TertiaryAmber100", "TertiaryAmber500"),
            _ => (null, null)
        };

        // Inherit and any value not listed fall through to the null pair and leave both colours
        // untouched.
        if (backgroundKey == null)
        {
            return;
        }

        var chip = (WelnelorChip)bindable;
        // The writes go through the public setters, so an explicit colour set later replaces the
        // palette's shade, and a palette set later replaces an explicit colour.
        chip.ChipBackgroundColor = ResourceHelper.FindResource<Color>(backgroundKey);
        chip.ChipTextColor = ResourceHelper.FindResource<Color>(textKey);
    }

    /// <summary>
    /// InitializeComponent builds the XAML tree, including ImagePrimary, which the image callback
    /// relies on.
    /// </summary>
    public WelnelorChip() => InitializeComponent();
}
