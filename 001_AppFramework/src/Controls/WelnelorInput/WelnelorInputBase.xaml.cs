/*
 * Provides a form-field shell whose bindable properties drive a title label, a caption, a left
 * image and three tappable right-side images around an inner content area. Each property setter
 * skips equal values before calling SetValue, and change callbacks push the new value into named
 * XAML elements: Title and IsRequired rebuild the label text, IsEditable switches FrameInput's
 * visual state, and State recolours the frame and caption through UpdateUI. UpdateUI also takes
 * over the right-secondary image slot to show a status icon for the Success, Warning and Error
 * states. The constructor must run InitializeComponent before the named elements exist, then hands
 * ContentViewInput to derived classes through _inputContentView.
 */
using System;
using System.ComponentModel;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;

namespace AppFramework.Controls.WelnelorInput;

public partial class WelnelorInputBase : ContentView
{
    #region BindableProperty Declarations

    /// <summary>
    /// Title is never shown raw: OnTitleChanged writes it into LabelTitle, adding the required
    /// marker when IsRequired is already true.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title), typeof(string), typeof(WelnelorInputBase), string.Empty,
        propertyChanged: OnTitleChanged);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set
        {
            // The comparison is ordinal, so "name" and "Name" count as different and the second
            // one is still stored.
            if (string.Equals(Title, value, StringComparison.Ordinal))
                return;

            SetValue(TitleProperty, value);
            OnPropertyChanged(nameof(Title));
        }
    }

    /// <summary>
    /// Builds the label text from the new title, so "Email" with IsRequired true becomes "Email *";
    /// a null title with IsRequired true gives just " *". Setting IsRequired before or after Title
    /// gives the same label, because OnIsRequiredChanged rebuilds the text from Title as well.
    /// </summary>
    private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorInputBase welnelorInputBase)
        {
            string title = (string)newValue;
            if (welnelorInputBase.IsRequired)
            {
                title += " *";
            }
            welnelorInputBase.LabelTitle.Text = title;
        }
    }


    /// <summary>
    /// Has no change callback in this class, so the value only reaches the UI through whatever the
    /// XAML binds to it.
    /// </summary>
    public static readonly BindableProperty TitleFontFamilyProperty = BindableProperty.Create(
        nameof(TitleFontFamily), typeof(string), typeof(WelnelorInputBase), "Inter-600");

    public string TitleFontFamily
    {
        get => (string)GetValue(TitleFontFamilyProperty);
        set
        {
            if (string.Equals(TitleFontFamily, value, StringComparison.Ordinal))
                return;

            SetValue(TitleFontFamilyProperty, value);
            OnPropertyChanged(nameof(TitleFontFamily));
        }
    }


    /// <summary>
    /// Stored as an int with a default of 10; like TitleFontFamily it has no callback here.
    /// </summary>
    public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(
        nameof(TitleFontSize), typeof(int), typeof(WelnelorInputBase), 10);

    public int TitleFontSize
    {
        get => (int)GetValue(TitleFontSizeProperty);
        set
        {
            if (TitleFontSize == value)
                return;

            SetValue(TitleFontSizeProperty, value);
            OnPropertyChanged(nameof(TitleFontSize));
        }
    }

    /// <summary>
    /// Drives only the " *" suffix on LabelTitle; nothing in this class blocks empty input when it
    /// is true.
    /// </summary>
    public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(
        nameof(IsRequired), typeof(bool), typeof(WelnelorInputBase), false,
        propertyChanged: OnIsRequiredChanged);

    public bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set
        {
            if (IsRequired == value)
                return;

            SetValue(IsRequiredProperty, value);
            OnPropertyChanged(nameof(IsRequired));
        }
    }

    /// <summary>
    /// The label text is rebuilt from Title on every change, with the marker added only when true.
    /// </summary>
    private static void OnIsRequiredChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorInputBase welnelorInputBase)
        {
            welnelorInputBase.LabelTitle.Text = welnelorInputBase.Title + ((bool)newValue ? " *" : string.Empty);
        }
    }

    /// <summary>
    /// Defaults to true, and a default value does not raise the change callback, so FrameInput
    /// keeps its XAML-defined state until IsEditable actually changes.
    /// </summary>
    public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(
        nameof(IsEditable), typeof(bool), typeof(WelnelorInputBase), true,
        propertyChanged: OnIsEditableChanged);

    public bool IsEditable
    {
        get => (bool)GetValue(IsEditableProperty);
        set
        {
            if (IsEditable == value)
                return;

            SetValue(IsEditableProperty, value);
            OnPropertyChanged(nameof(IsEditable));
        }
    }

    /// <summary>
    /// A change to false applies ReadOnly and a change to true returns to Normal. The ReadOnly visual state is applied to FrameInput alone,
    /// and only through InputFrameStyle's setters; LabelTitle and any inner Entry keep their own
    /// states.
    /// </summary>
    private static void OnIsEditableChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorInputBase welnelorInputBase)
        {
            VisualStateManager.GoToState(welnelorInputBase.FrameInput,
                (bool)newValue ? VisualStateManager.CommonStates.Normal : "ReadOnly");
        }
    }

    /// <summary>
    /// Binds two-way by default, so a value written on the control side flows back to the bound
    /// source.
    /// </summary>
    public static readonly BindableProperty CaptionProperty = BindableProperty.Create(
        nameof(Caption), typeof(string), typeof(WelnelorInputBase), string.Empty, BindingMode.TwoWay);

    public string Caption
    {
        get => (string)GetValue(CaptionProperty);
        set
        {
            if (string.Equals(Caption, value, StringComparison.Ordinal))
                return;

            SetValue(CaptionProperty, value);
            OnPropertyChanged(nameof(Caption));
        }
    }

    /// <summary>
    /// No callback here; any effect on LabelCaption comes from the XAML binding.
    /// </summary>
    public static readonly BindableProperty IsCaptionVisibleProperty = BindableProperty.Create(
        nameof(IsCaptionVisible), typeof(bool), typeof(WelnelorInputBase), false);

    public bool IsCaptionVisible
    {
        get => (bool)GetValue(IsCaptionVisibleProperty);
        set
        {
            if (IsCaptionVisible == value)
                return;

            SetValue(IsCaptionVisibleProperty, value);
            OnPropertyChanged(nameof(IsCaptionVisible));
        }
    }

    /// <summary>
    /// The guard uses object.Equals, so assigning an ImageSource that compares equal to the current
    /// one is skipped.
    /// </summary>
    public static readonly BindableProperty LeftImageProperty = BindableProperty.Create(
        nameof(LeftImage), typeof(ImageSource), typeof(WelnelorInputBase), null);

    public ImageSource LeftImage
    {
        get => (ImageSource)GetValue(LeftImageProperty);
        set
        {
            if (Equals(LeftImage, value))
                return;

            SetValue(LeftImageProperty, value);
            OnPropertyChanged(nameof(LeftImage));
        }
    }

    public static readonly BindableProperty IsLeftImageVisibleProperty = BindableProperty.Create(
        nameof(IsLeftImageVisible), typeof(bool), typeof(WelnelorInputBase), false);

    public bool IsLeftImageVisible
    {
        get => (bool)GetValue(IsLeftImageVisibleProperty);
        set
        {
            if (IsLeftImageVisible == value)
                return;

            SetValue(IsLeftImageVisibleProperty, value);
            OnPropertyChanged(nameof(IsLeftImageVisible));
        }
    }

    /// <summary>
    /// Visibility and image are separate properties, so a caller must set both for the primary
    /// right image to appear.
    /// </summary>
    public static readonly BindableProperty IsRightPrimaryVisibleProperty = BindableProperty.Create(
        nameof(IsRightPrimaryVisible), typeof(bool), typeof(WelnelorInputBase), false);

    public bool IsRightPrimaryVisible
    {
        get => (bool)GetValue(IsRightPrimaryVisibleProperty);
        set
        {
            if (IsRightPrimaryVisible == value)
                return;

            SetValue(IsRightPrimaryVisibleProperty, value);
            OnPropertyChanged(nameof(IsRightPrimaryVisible));
        }
    }

    public static readonly BindableProperty RightPrimaryImageProperty = BindableProperty.Create(
        nameof(RightPrimaryImage), typeof(ImageSource), typeof(WelnelorInputBase), null);

    public ImageSource RightPrimaryImage
    {
        get => (ImageSource)GetValue(RightPrimaryImageProperty);
        set
        {
            if (Equals(RightPrimaryImage, value))
                return;

            SetValue(RightPrimaryImageProperty, value);
            OnPropertyChanged(nameof(RightPrimaryImage));
        }
    }

    /// <summary>
    /// Raised from the primary image's tap gesture via OnRightPrimaryTapped, which derived classes
    /// can override.
    /// </summary>
    public event EventHandler RightPrimaryTapped;

    protected virtual void OnRightPrimaryTapped(EventArgs e)
    {
        RightPrimaryTapped?.Invoke(this, e);
    }

    /// <summary>
    /// Passes null instead of the gesture's arguments, so subscribers receive a null EventArgs.
    /// </summary>
    protected void TapGestureRecognizerRightPrimary_OnTapped(object sender, EventArgs e)
    {
        OnRightPrimaryTapped(null);
    }

    /// <summary>
    /// UpdateUI sets this to false on every state change and back to true for Success, Warning and
    /// Error, so a caller's own value only lasts until the next State change.
    /// </summary>
    public static readonly BindableProperty IsRightSecondaryVisibleProperty = BindableProperty.Create(
        nameof(IsRightSecondaryVisible), typeof(bool), typeof(WelnelorInputBase), false);

    public bool IsRightSecondaryVisible
    {
        get => (bool)GetValue(IsRightSecondaryVisibleProperty);
        set
        {
            if (IsRightSecondaryVisible == value)
                return;

            SetValue(IsRightSecondaryVisibleProperty, value);
            OnPropertyChanged(nameof(IsRightSecondaryVisible));
        }
    }

    /// <summary>
    /// In the Success, Warning and Error states UpdateUI replaces this with a new status icon,
    /// overwriting any image the caller set.
    /// </summary>
    public static readonly BindableProperty RightSecondaryImageProperty = BindableProperty.Create(
        nameof(RightSecondaryImage), typeof(ImageSource), typeof(WelnelorInputBase), null);

    public ImageSource RightSecondaryImage
    {
        get => (ImageSource)GetValue(RightSecondaryImageProperty);
        set
        {
            if (Equals(RightSecondaryImage, value))
                return;

            SetValue(RightSecondaryImageProperty, value);
            OnPropertyChanged(nameof(RightSecondaryImage));
        }
    }

    public event EventHandler RightSecondaryTapped;

    protected virtual void OnRightSecondaryTapped(EventArgs e)
    {
        RightSecondaryTapped?.Invoke(this, e);
    }

    protected void TapGestureRecognizerRightSecondary_OnTapped(object sender, EventArgs e)
    {
        OnRightSecondaryTapped(null);
    }

    /// <summary>
    /// The field name differs from the registered name; bindings and XAML must use
    /// IsRightThirdVisible.
    /// </summary>
    public static readonly BindableProperty RightThirdVisibleProperty = BindableProperty.Create(
        nameof(IsRightThirdVisible), typeof(bool), typeof(WelnelorInputBase), false);

    public bool IsRightThirdVisible
    {
        get => (bool)GetValue(RightThirdVisibleProperty);
        set
        {
            if (IsRightThirdVisible == value)
                return;

            SetValue(RightThirdVisibleProperty, value);
            OnPropertyChanged(nameof(IsRightThirdVisible));
        }
    }

    public static readonly BindableProperty RightThirdImageProperty = BindableProperty.Create(
        nameof(RightThirdImage), typeof(ImageSource), typeof(WelnelorInputBase), null);

    public ImageSource RightThirdImage
    {
        get => (ImageSource)GetValue(RightThirdImageProperty);
        set
        {
            if (Equals(RightThirdImage, value))
                return;

            SetValue(RightThirdImageProperty, value);
            OnPropertyChanged(nameof(RightThirdImage));
        }
    }

    /// <summary>
    /// Works like the primary and secondary tap events, and likewise receives null arguments from
    /// its gesture handler.
    /// </summary>
    public event EventHandler RightThirdTapped;

    protected virtual void OnRightThirdTapped(EventArgs e)
    {
        RightThirdTapped?.Invoke(this, e);
    }

    protected void TapGestureRecognizerRightThird_OnTapped(object sender, EventArgs e)
    {
        OnRightThirdTapped(null);
    }

    /// <summary>
    /// Two-way by default, and every change goes through OnEventNameChanged, so states set by a
    /// binding are also applied to the UI.
    /// </summary>
    public static readonly BindableProperty StateProperty = BindableProperty.Create(
        nameof(State), typeof(InputState), typeof(WelnelorInputBase), InputState.Default,
        BindingMode.TwoWay, propertyChanged: OnEventNameChanged);

    /// <summary>
    /// This is the path bindings take, because a binding calls SetValue directly and never runs the
    /// State setter.
    /// </summary>
    private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorInputBase welnelorInputBase)
        {
            welnelorInputBase.UpdateUI((InputState)newValue);
        }
    }

    public InputState State
    {
        get => (InputState)GetValue(StateProperty);
        set
        {
            // After SetValue the property-changed callback has already run UpdateUI, so a set
            // through this setter applies the styling twice with the same result.
            if (State == value)
                return;

            SetValue(StateProperty, value);
            UpdateUI(value);
            OnPropertyChanged(nameof(State));
        }
    }

    /// <summary>
    /// Styling is written straight onto FrameInput and LabelCaption rather than through visual
    /// states, so these colours replace whatever the XAML style set for them.
    /// </summary>
    private void UpdateUI(InputState entryState)
    {
        // Clearing first means Default and Focused always end with the status icon hidden, and a
        // value outside the switch does nothing except hide it.
        IsRightSecondaryVisible = false;

        switch (entryState)
        {
            case InputState.Default:
                FrameInput.BorderColor = DefaultBorderColor;
                FrameInput.BackgroundColor = DefaultBackgroundColor;
                LabelCaption.TextColor = DefaultTextColor;
                break;

            case InputState.Focused:
                FrameInput.BorderColor = FocusedBorderColor;
                FrameInput.BackgroundColor = FocusedBackgroundColor;
                LabelCaption.TextColor = FocusedTextColor;
                break;

            case InputState.Success:
                FrameInput.BorderColor = SuccessBorderColor;
                FrameInput.BackgroundColor = SuccessBackgroundColor;
                LabelCaption.TextColor = SuccessCaptionTextColor;

                // A fresh FontImageSource is built on every change, with its colour looked up from
                // application resources through ResourceHelper by a WelnelorColor key.
                RightSecondaryImage = new FontImageSource
                {
                    Glyph = "\uF058",
                    FontFamily = "Solid",
                    Size = 12,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.SecondaryEmerald500)
                };
                IsRightSecondaryVisible = true;
                break;

            case InputState.Warning:
                FrameInput.BorderColor = WarningBorderColor;
                FrameInput.BackgroundColor = WarningBackgroundColor;
                LabelCaption.TextColor = WarningCaptionTextColor;

                RightSecondaryImage = new FontImageSource
                {
                    Glyph = "\u26A0",
                    FontFamily = "Solid",
                    Size = 12,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.TertiaryAmber500)
                };
                IsRightSecondaryVisible = true;
                break;

            // Unlike Success and Warning, the Error caption shares the border colour, so the
            // caption text itself turns to the error colour.
            case InputState.Error:

                FrameInput.BorderColor = ErrorBorderColor;
                FrameInput.BackgroundColor = ErrorBackgroundColor;
                LabelCaption.TextColor = ErrorCaptionTextColor;

                RightSecondaryImage = new FontImageSource
                {
                    Glyph = "\uF057",
                    FontFamily = "Solid",
                    Size = 12,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.TertiaryRed500)
                };
                IsRightSecondaryVisible = true;
                break;
        }
    }

    #endregion 

    #region Events

    /// <summary>
    /// Uses CancelEventHandler so subscribers can set Cancel; this class does not read the flag
    /// after raising, but an override of OnTapped can check it after calling the base method.
    /// </summary>
    public event CancelEventHandler Tapped;

    protected virtual void OnTapped(CancelEventArgs e)
    {
        Tapped?.Invoke(this, e);
    }

    protected void TapGestureRecognizerFrame_OnTapped(object sender, EventArgs e)
    {
        // Each tap creates new arguments, so a Cancel set by one tap does not carry over to the
        // next.
        OnTapped(new CancelEventArgs());
    }

    #endregion

    #region Constant variables

    /// <summary>
    /// Fixed per-state colour triples (border, background, caption text) read by UpdateUI; unlike
    /// the status icons, they are not looked up from resources.
    /// </summary>
    private static readonly Color DefaultBorderColor = Color.FromHex("#CBD5E0");
    private static readonly Color DefaultBackgroundColor = Color.FromHex("#FFFFFF");
    private static readonly Color DefaultTextColor = Color.FromHex("#CBD5E0");

    private static readonly Color FocusedBorderColor = Color.FromHex("#3B82F6");
    private static readonly Color FocusedBackgroundColor = Color.FromHex("#FFFFFF");
    private static readonly Color FocusedTextColor = Color.FromHex("#94A3B7");

    private static readonly Color SuccessBorderColor = Color.FromHex("#10B981");
    private static readonly Color SuccessBackgroundColor = Color.FromHex("#ECFDF5");
    private static readonly Color SuccessCaptionTextColor = Color.FromHex("#94A3B7");

    private static readonly Color WarningBorderColor = Color.FromHex("#F59E0B");
    private static readonly Color WarningBackgroundColor = Color.FromHex("#FFFBEB");
    private static readonly Color WarningCaptionTextColor = Color.FromHex("#94A3B7");

    private static readonly Color ErrorBorderColor = Color.FromHex("#EF4444");
    private static readonly Color ErrorBackgroundColor = Color.FromHex("#FEF2F2");
    private static readonly Color ErrorCaptionTextColor = Color.FromHex("#EF4444");

    private static readonly Color ReadOnlyBackgroundColor = Color.FromHex("#CBD5E1");
    private static readonly Color ReadOnlyTitleTextColor = Color.FromHex("#CBD5E1");

    #endregion

    /// <summary>
    /// InitializeComponent has to run first, because it creates the named elements that the
    /// callbacks and UpdateUI write to.
    /// </summary>
    public WelnelorInputBase()
    {
        InitializeComponent();

        // Derived controls reach the inner content area through this protected field instead of
        // the generated ContentViewInput member.
        _inputContentView = ContentViewInput;
    }
    protected ContentView _inputContentView;
}
