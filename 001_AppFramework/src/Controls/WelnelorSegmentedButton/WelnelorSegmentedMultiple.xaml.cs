/*
 * A three-segment selector. The left, middle and right buttons each expose a bindable title,
 * marked flag and badge, and a shared SelectedIndex decides which button gets the primary style. A
 * click writes SelectedIndex, which restyles the buttons, then raises SelectedIndexChanged and
 * runs IndexChangedCommand with the index. Changing SelectedIndex from a binding restyles the
 * buttons but raises neither the event nor the command. Only the three click handlers do that.
 */
using AppFramework.Helpers;
using System.Windows.Input;

namespace AppFramework.Controls.WelnelorSegmentedButton;

public partial class WelnelorSegmentedMultiple: ContentView
{
    /// <summary>
    /// Titles, marked flags and badges default to an empty string or false, and they bind two-way
    /// by default.
    /// </summary>
    public static readonly BindableProperty LeftButtonTitleProperty =
        BindableProperty.Create(propertyName: nameof(LeftButtonTitle), returnType: typeof(string), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: String.Empty, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty IsLeftButtonMarkedProperty =
        BindableProperty.Create(propertyName: nameof(IsLeftButtonMarked), returnType: typeof(bool), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// The badge properties are registered with literal names instead of nameof, so these strings
    /// must stay equal to the CLR property names below.
    /// </summary>
    public static readonly BindableProperty LeftButtonBadgeProperty =
        BindableProperty.Create("LeftButtonBadge", typeof(string), typeof(WelnelorSegmentedMultiple), String.Empty, BindingMode.TwoWay);


    public static readonly BindableProperty MiddleButtonTitleProperty =
        BindableProperty.Create(propertyName: nameof(MiddleButtonTitle), returnType: typeof(string), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: String.Empty, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty IsMiddleButtonMarkedProperty =
        BindableProperty.Create(propertyName: nameof(IsMiddleButtonMarked), returnType: typeof(bool), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty MiddleButtonBadgeProperty =
        BindableProperty.Create("MiddleButtonBadge", typeof(string), typeof(WelnelorSegmentedMultiple), String.Empty, BindingMode.TwoWay);


    public static readonly BindableProperty RightButtonTitleProperty =
        BindableProperty.Create(propertyName: nameof(RightButtonTitle), returnType: typeof(string), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: String.Empty, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty IsRightButtonMarkedProperty =
        BindableProperty.Create(propertyName: nameof(IsRightButtonMarked), returnType: typeof(bool), declaringType: typeof(WelnelorSegmentedMultiple), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty RightButtonBadgeProperty =
        BindableProperty.Create("RightButtonBadge", typeof(string), typeof(WelnelorSegmentedMultiple), String.Empty, BindingMode.TwoWay);

    public string LeftButtonTitle
    {
        get => (string)GetValue(LeftButtonTitleProperty);
        set
        {
            // Setters in this class return early on an equal value, so neither SetValue nor the
            // extra PropertyChanged notification runs when nothing changed. string.Equals treats
            // two nulls as equal.
            if (string.Equals(LeftButtonTitle, value))
            {
                return;
            }
            SetValue(LeftButtonTitleProperty, value);
            OnPropertyChanged();
        }
    }
    public bool IsLeftButtonMarked
    {
        get => (bool)GetValue(IsLeftButtonMarkedProperty);
        set
        {
            if (IsLeftButtonMarked == value)
            {
                return;
            }
            SetValue(IsLeftButtonMarkedProperty, value);
            OnPropertyChanged();
        }
    }
    public string LeftButtonBadge
    {
        get => (string)GetValue(LeftButtonBadgeProperty);
        set
        {
            if (string.Equals(LeftButtonBadge, value))
            {
                return;
            }
            SetValue(LeftButtonBadgeProperty, value);
            OnPropertyChanged();
        }
    }

    public string MiddleButtonTitle
    {
        get => (string)GetValue(MiddleButtonTitleProperty);
        set
        {
            if (string.Equals(MiddleButtonTitle, value))
            {
                return;
            }
            SetValue(MiddleButtonTitleProperty, value);
            OnPropertyChanged();
        }
    }
    public bool IsMiddleButtonMarked
    {
        get => (bool)GetValue(IsMiddleButtonMarkedProperty);
        set
        {
            if (IsMiddleButtonMarked == value)
            {
                return;
            }
            SetValue(IsMiddleButtonMarkedProperty, value);
            OnPropertyChanged();
        }
    }
    public string MiddleButtonBadge
    {
        get => (string)GetValue(MiddleButtonBadgeProperty);
        set
        {
            if (string.Equals(MiddleButtonBadge, value))
            {
                return;
            }
            SetValue(MiddleButtonBadgeProperty, value);
            OnPropertyChanged();
        }
    }


    public string RightButtonTitle
    {
        get => (string)GetValue(RightButtonTitleProperty);
        set
        {
            if (string.Equals(RightButtonTitle, value))
            {
                return;
            }
            SetValue(RightButtonTitleProperty, value);
            OnPropertyChanged();
        }
    }
    public bool IsRightButtonMarked
    {
        get => (bool)GetValue(IsRightButtonMarkedProperty);
        set
        {
            if (IsRightButtonMarked == value)
            {
                return;
            }
            SetValue(IsRightButtonMarkedProperty, value);
            OnPropertyChanged();
        }
    }
    public string RightButtonBadge
    {
        get => (string)GetValue(RightButtonBadgeProperty);
        set
        {
            if (string.Equals(RightButtonBadge, value))
            {
                return;
            }
            SetValue(RightButtonBadgeProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Defaults to 0 and runs OnEventSelectedIndexChanged whenever the stored value changes,
    /// whether through the CLR setter or a binding. The callback does not run for the default, so
    /// until the index first changes, the buttons keep the styles they were created with.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(
            propertyName: nameof(SelectedIndex), 
            returnType: typeof(int), 
            declaringType: typeof(WelnelorSegmentedMultiple), 
            defaultValue: 0, 
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnEventSelectedIndexChanged);

    public event EventHandler SelectedIndexChanged;
    /// <summary>
    /// Raises the event with whatever EventArgs it receives (the click handlers pass null). It then
    /// executes the command with the current SelectedIndex as its parameter, without consulting
    /// CanExecute.
    /// </summary>
    protected virtual void OnSelectedIndexChanged(EventArgs e)
    {
        SelectedIndexChanged?.Invoke(this, e);
        if (IndexChangedCommand is not null)
        {
            IndexChangedCommand.Execute(SelectedIndex);
        }
    }


    /// <summary>
    /// Entry point for bindings and SetValue calls that skip the CLR setter. Casting newValue to
    /// int holds because the property is registered as int.
    /// </summary>
    private static void OnEventSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorSegmentedMultiple buttons)
        {
            var index = (int)newValue;
            buttons.SetSelectedIndex(index);
        }
    }

    /// <summary>
    /// For indexes 0 to 2, exactly one button gets the primary style. Index 0 makes ButtonLeft
    /// primary and shows BoxViewRight. Index 1 makes ButtonMiddle primary and hides both box views.
    /// Index 2 makes ButtonRight primary and shows BoxViewLeft. Any other index, such as -1 or 3,
    /// leaves all three buttons secondary and both box views hidden.
    /// </summary>
    private void SetSelectedIndex(int index)
    {
        var primaryStyle = ResourceHelper.FindResource<Style>("WelnelorPrimaryButton-Medium");
        var secondaryStyle = ResourceHelper.FindResource<Style>("WelnelorSecondaryButton-Medium");

        ButtonLeft.Style = index == 0 ? primaryStyle : secondaryStyle;
        ButtonMiddle.Style = index == 1 ? primaryStyle : secondaryStyle;
        ButtonRight.Style = index == 2 ? primaryStyle : secondaryStyle;
        BoxViewLeft.IsVisible = index == 2;
        BoxViewRight.IsVisible = index == 0;
    }

    /// <summary>
    /// Optional. While it is null, clicks only raise SelectedIndexChanged.
    /// </summary>
    public static readonly BindableProperty IndexChangedCommandProperty =
        BindableProperty.Create(nameof(IndexChangedCommand), typeof(ICommand), typeof(WelnelorSegmentedMultiple));

    public ICommand IndexChangedCommand
    {
        get
        {
            return (ICommand)GetValue(IndexChangedCommandProperty);
        }
        set
        {
            if (object.Equals(IndexChangedCommand, value))
            {
                return;
            }
            SetValue(IndexChangedCommandProperty, value);
            OnPropertyChanged();
        }
    }

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set
        {
            if (SelectedIndex == value)
            {
                return;
            }
            // SetValue already fires the property-changed callback, so on this path
            // SetSelectedIndex runs twice with the same index. The styles end up the same either
            // way.
            SetValue(SelectedIndexProperty, value);

            SetSelectedIndex(value);
            OnPropertyChanged();
        }
    }

    public WelnelorSegmentedMultiple()
    {
        InitializeComponent();
    }

    /// <summary>
    /// If this button is already selected, the setter returns early, but OnSelectedIndexChanged
    /// still runs. So the event and command fire on every click, even a repeated one, as in the
    /// other two handlers.
    /// </summary>
    private void ButtonLeft_OnClicked(object sender, EventArgs e)
    {
        SelectedIndex = 0;
        OnSelectedIndexChanged(null);
    }

    private void ButtonMiddle_OnClicked(object sender, EventArgs e)
    {
        SelectedIndex = 1;
        OnSelectedIndexChanged(null);
    }

    private void ButtonRight_OnClicked(object sender, EventArgs e)
    {
        SelectedIndex = 2;
        OnSelectedIndexChanged(null);
    }
}
