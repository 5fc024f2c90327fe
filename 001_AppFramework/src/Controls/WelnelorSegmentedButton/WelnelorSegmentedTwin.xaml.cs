/*
 * A two-button segmented control: each side exposes a bindable title, marked flag and badge text,
 * and a bindable SelectedIndex decides which button gets the primary style and which gets the
 * secondary one. A click sets SelectedIndex to 0 or 1, which restyles both buttons through
 * SetSelectedIndex. It then raises SelectedIndexChanged and executes IndexChangedCommand with the
 * index. Changing SelectedIndex from code or a binding restyles through the property-changed
 * callback, but fires neither the event nor the command.
 */
using System.Windows.Input;
using AppFramework.Helpers;

namespace AppFramework.Controls.WelnelorSegmentedButton;

public partial class WelnelorSegmentedTwin
{
    public static readonly BindableProperty LeftButtonTitleProperty = BindableProperty.Create(
        nameof(LeftButtonTitle), typeof(string),
        typeof(WelnelorSegmentedTwin), string.Empty, BindingMode.OneWay);

    public static readonly BindableProperty IsLeftButtonMarkedProperty = BindableProperty.Create(
        nameof(IsLeftButtonMarked), typeof(bool),
        typeof(WelnelorSegmentedTwin), false, BindingMode.OneWay);

    public static readonly BindableProperty LeftButtonBadgeProperty = BindableProperty.Create(
        nameof(LeftButtonBadge), typeof(string),
        typeof(WelnelorSegmentedTwin), string.Empty, BindingMode.OneWay);

    /// <summary>
    /// Like every wrapper here, the setter returns early on an equal value, so a no-op assignment
    /// raises no PropertyChanged; bindings write through SetValue and bypass this setter entirely.
    /// </summary>
    public string LeftButtonTitle
    {
        get => (string)GetValue(LeftButtonTitleProperty);
        set
        {
            if (LeftButtonTitle == value)
                return;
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
                return;
            SetValue(IsLeftButtonMarkedProperty, value);
            OnPropertyChanged();
        }
    }

    public string LeftButtonBadge
    {
        get => (string)GetValue(LeftButtonBadgeProperty);
        set
        {
            if (LeftButtonBadge == value)
                return;
            SetValue(LeftButtonBadgeProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty RightButtonTitleProperty = BindableProperty.Create(
        nameof(RightButtonTitle), typeof(string),
        typeof(WelnelorSegmentedTwin), string.Empty, BindingMode.OneWay);

    public static readonly BindableProperty IsRightButtonMarkedProperty = BindableProperty.Create(
        nameof(IsRightButtonMarked), typeof(bool),
        typeof(WelnelorSegmentedTwin), false, BindingMode.OneWay);

    public static readonly BindableProperty RightButtonBadgeProperty = BindableProperty.Create(
        "RightButtonBadge", typeof(string),
        typeof(WelnelorSegmentedTwin), string.Empty, BindingMode.OneWay);

    public string RightButtonTitle
    {
        get => (string)GetValue(RightButtonTitleProperty);
        set
        {
            if (RightButtonTitle == value)
                return;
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
                return;
            SetValue(IsRightButtonMarkedProperty, value);
            OnPropertyChanged();
        }
    }

    public string RightButtonBadge
    {
        get => (string)GetValue(RightButtonBadgeProperty);
        set
        {
            if (RightButtonBadge == value)
                return;
            SetValue(RightButtonBadgeProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// TwoWay by default, so the index a click sets flows back to a bound source. The callback only
    /// runs when the value actually changes, so the default 0 alone does not restyle the buttons.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
        nameof(SelectedIndex), typeof(int),
        typeof(WelnelorSegmentedTwin), 0,
        BindingMode.TwoWay,
        propertyChanged: OnEventSelectedIndexChanged);
    private static void OnEventSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorSegmentedTwin control)
        {
            var index = (int)newValue;
            control.SetSelectedIndex(index);
        }
    }
    /// <summary>
    /// Styles are looked up on every call. Only 0 and 1 give a button the primary style, so an
    /// index such as 2 or -1 leaves both buttons secondary.
    /// </summary>
    private void SetSelectedIndex(int index)
    {
        var stylePrimary = ResourceHelper.FindResource<Style>("WelnelorPrimaryButton-Medium");
        var styleSecondary = ResourceHelper.FindResource<Style>("WelnelorSecondaryButton-Medium");
        ButtonLeft.Style = index == 0 ? stylePrimary : styleSecondary;
        ButtonRight.Style = index == 1 ? stylePrimary : styleSecondary; 
    }
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set
        {
            if (SelectedIndex == value)
                return;
            SetValue(SelectedIndexProperty, value);
            // When the value changed, SetValue has already run the callback, which restyled the
            // buttons; this call repeats the same two assignments.
            SetSelectedIndex(value);
            OnPropertyChanged();
        }
    }
    public event EventHandler? SelectedIndexChanged;

    /// <summary>
    /// The click handlers pass null, so subscribers receive null EventArgs. The command receives
    /// the index that was current after the click, boxed as an int.
    /// </summary>
    protected virtual void OnSelectedIndexChanged(EventArgs e)
    {
        SelectedIndexChanged?.Invoke(this, e);
        if (IndexChangedCommand != null) IndexChangedCommand.Execute(SelectedIndex);
    }

    /// <summary>
    /// Defaults to null, which OnSelectedIndexChanged checks before executing.
    /// </summary>
    public static readonly BindableProperty IndexChangedCommandProperty =
        BindableProperty.Create(nameof(IndexChangedCommand), typeof(ICommand), typeof(WelnelorSegmentedTwin), null, BindingMode.TwoWay);
    
    public ICommand IndexChangedCommand
    {
        get => (ICommand)GetValue(IndexChangedCommandProperty);
        set
        {
            if (Equals(IndexChangedCommand, value))
                return;
            SetValue(IndexChangedCommandProperty, value);
            OnPropertyChanged();
        }
    }
    
    public WelnelorSegmentedTwin()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Because only the setter short-circuits, clicking the left button while it is already
    /// selected still raises the event and executes the command with index 0.
    /// </summary>
    private void ButtonLeft_OnClicked(object? sender, EventArgs e)
    {
        SelectedIndex = 0;
        OnSelectedIndexChanged(null);
    }

    /// <summary>
    /// Mirrors the left handler with index 1; a repeated click on the right button likewise
    /// notifies again.
    /// </summary>
    private void ButtonRight_OnClicked(object? sender, EventArgs e) 
    {
        SelectedIndex = 1;
        OnSelectedIndexChanged(null);
    }
}
