/*
 * Shows a chosen time of day in a label, with a transparent TimePicker laid over it in the same
 * grid cell so that taps open the picker while the label supplies the visible text. When the
 * picker loses focus, its Time is copied into SelectedTime. Each SelectedTime change then rewrites
 * the label, syncs the picker and decides whether the clear button shows. The clear button, when
 * enabled, sets SelectedTime back to null, which restores the prompt text and hides the button.
 */
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;

namespace AppFramework.Controls.WelnelorInput;

public class WelnelorTimeInput : WelnelorInputBase
{
    private const string DateNotSelectedMessage = "Please Select";
    /// <summary>
    /// Nullable, with null meaning that no time has been chosen and the prompt text is shown.
    /// </summary>
    public static readonly BindableProperty SelectedTimeProperty = BindableProperty.Create(nameof(SelectedTime),
        typeof(TimeSpan?), typeof(WelnelorTimeInput), default(TimeSpan?), BindingMode.TwoWay, propertyChanged: OnSelectedTimeChanged);
    public TimeSpan? SelectedTime
    {
        get => (TimeSpan?)GetValue(SelectedTimeProperty);
        set
        {
            if (Equals(SelectedTime, value))
            {
                return;
            }
            SetValue(SelectedTimeProperty, value);
            OnPropertyChanged();
        }
    }
    private static void OnSelectedTimeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorTimeInput welnelorInput)
        {
            // On null the label falls back to the prompt and the clear button hides; the picker
            // keeps its last Time, so reopening it starts from the previous choice.
            if (newValue is null)
            {
                welnelorInput._placeholderLabel.Text = DateNotSelectedMessage;
                welnelorInput.IsRightThirdVisible = false;
                return;
            }
            var date = (TimeSpan)newValue;
            // The label gets the time through a helper extension with the HH:mm pattern, and the
            // picker is kept on the same value.
            welnelorInput._placeholderLabel.Text = date.ToFormattedString("HH:mm");
            welnelorInput._timePicker.Time = date;
            // The clear button shows only while it is enabled, so a time set while it is disabled
            // leaves the button hidden.
            welnelorInput.IsRightThirdVisible = welnelorInput.IsClearButtonEnabled;
        }
    }

    public static readonly BindableProperty IsClearButtonEnabledProperty = BindableProperty.Create(
        nameof(IsClearButtonEnabled), typeof(bool), typeof(WelnelorTimeInput), default(bool), BindingMode.OneWay,
        propertyChanged: OnIsClearButtonEnabledChanged);

    public bool IsClearButtonEnabled
    {
        get => (bool)GetValue(IsClearButtonEnabledProperty);
        set
        {
            if (IsClearButtonEnabled == value)
            {
                return;
            }
            SetValue(IsClearButtonEnabledProperty, value);
            SetClearButton(value);
            OnPropertyChanged();
        }
    }

    private static void OnIsClearButtonEnabledChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorTimeInput welnelorInput)
        {
            welnelorInput.SetClearButton((bool)newValue);
        }
    }

    private void SetClearButton(bool isVisible)
    {
        if (isVisible)
        {
            RightThirdImage = new FontImageSource
            {
                Glyph = "\ue59b",
                FontFamily = "Regular",
                Size = 12,
                Color = ResourceHelper.FindResource<Color>(WelnelorColor.BlueGray600)
            };
            RightThirdTapped += HandleClearButtonTapped;
        }
        else
        {
            // Disabling only hides the button; OnSelectedTimeChanged shows it again when a
            // time is set only while the button is enabled.
            IsRightThirdVisible = false;
        }
    }

    private void HandleClearButtonTapped(object sender, EventArgs args)
    {
        // Nulling the time runs OnSelectedTimeChanged, which restores the prompt and hides this
        // button.
        SelectedTime = null;
        State = InputState.Unfocused;
    }

    private readonly Label _placeholderLabel;
    private readonly TimePicker _timePicker;

    public WelnelorTimeInput()
    {
        _placeholderLabel = new Label()
        {
            VerticalTextAlignment = TextAlignment.Center,
            Text = DateNotSelectedMessage,
            TextColor = Color.FromHex("#475568"),
            FontFamily = "Inter-500",
            FontSize = 14
        };
        // Starts hidden because no time is selected yet.
        IsRightThirdVisible = false;
        _timePicker = new TimePicker()
        {
            TextColor = Colors.Transparent,
        };

        // Every close of the picker, even one with no change, copies its Time into SelectedTime,
        // so opening and closing it once sets a time instead of leaving null.
        _timePicker.Unfocused += (sender, args) =>
        {
            State = InputState.Unfocused;
            SelectedTime = _timePicker.Time;
        };

        // Both children share the grid's single cell, and the picker, added last, sits on top of
        // the label and receives the taps.
        _inputContentView.Content = new Grid
        {
            Children =
                {
                    _placeholderLabel,
                    _timePicker
                },
            HeightRequest = 20,

        };
    }
}
