/*
 * Shows a chosen date as day/month/year text, with a transparent button over the label that opens
 * a popup holding a single SfDatePicker. Pressing OK resets State, copies the picker's date into
 * SelectedDate, runs SelectedDateChangedCommand with that value and closes the popup, while Cancel
 * only closes it. Each SelectedDate change goes through OnSelectedDateChanged, which rewrites the
 * label, keeps the picker in step and shows the right-hand slot while a real date is held. Null
 * and DateTime.MinValue both count as no selection. IsClearButtonEnabled puts a clear icon in that
 * slot, and tapping it sets SelectedDate back to null.
 */
using Syncfusion.Maui.Picker;
using Syncfusion.Maui.Popup;
using System.Windows.Input;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;

namespace AppFramework.Controls.WelnelorInput;

public class WelnelorDateInput : WelnelorInputBase
{
    #region [Properties]
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
        propertyName: nameof(SelectedDate),
        returnType: typeof(DateTime?),
        declaringType: typeof(WelnelorDateInput),
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnSelectedDateChanged);

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);

        set
        {
            if (Equals(SelectedDate, value))
            {
                return;
            }

            SetValue(SelectedDateProperty, value);
            OnPropertyChanged(nameof(SelectedDate));
        }
    }

    public static readonly BindableProperty SelectedDateChangedCommandProperty = BindableProperty.Create(
        propertyName: nameof(SelectedDateChangedCommand),
        returnType: typeof(ICommand),
        declaringType: typeof(WelnelorDateInput),
        defaultBindingMode: BindingMode.OneWay);

    public ICommand SelectedDateChangedCommand
    {
        get => (ICommand)GetValue(SelectedDateChangedCommandProperty);

        set
        {
            if (Equals(SelectedDateChangedCommand, value))
            {
                return;
            }

            SetValue(SelectedDateChangedCommandProperty, value);
            OnPropertyChanged(nameof(SelectedDateChangedCommand));
        }
    }

    public static readonly BindableProperty IsClearButtonEnabledProperty = BindableProperty.Create(
        propertyName: nameof(IsClearButtonEnabled),
        returnType: typeof(bool),
        declaringType: typeof(WelnelorDateInput),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay,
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
            OnPropertyChanged(nameof(IsClearButtonEnabled));
        }
    }
    #endregion

    #region [Fields]
    /// <summary>
    /// Placeholder texts used when no date is held: the first while the control is enabled, the
    /// second while it is disabled.
    /// </summary>
    private const string DateNotSelectedMessage = "Please Select";
    private const string DateNotSelectedMessageDisabled = "No Selection available";
    private readonly Label _placeholderLabel;
    private readonly Button _presentPickerButton;
    private readonly SfDatePicker _datePicker;
    #endregion

    #region [Event Handling] 
    /// <summary>
    /// Runs on each change of SelectedDate, whether it comes from a binding, the OK button or the
    /// clear icon. The enabled state is read at the moment of the change, so later enable toggles
    /// are left to HandlePropertyChanged.
    /// </summary>
    private static void OnSelectedDateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var datetimeInput = bindable as WelnelorDateInput;
        if (datetimeInput is not null)
        {
            // The picker keeps its last date here, so reopening the popup after a clear still
            // shows the previous choice.
            if (newValue is null)
            {
                datetimeInput._placeholderLabel.Text = datetimeInput.IsEnabled ? DateNotSelectedMessage : DateNotSelectedMessageDisabled;
                datetimeInput.IsRightThirdVisible = false;
                return;
            }

            var dateTime = (DateTime)newValue;
            // MinValue is the default of a non-nullable DateTime, so a model bound with an unset
            // date shows the placeholder instead of a year-one date.
            if (dateTime == DateTime.MinValue)
            {
                datetimeInput._placeholderLabel.Text = datetimeInput.IsEnabled ? DateNotSelectedMessage : DateNotSelectedMessageDisabled;
                datetimeInput.IsRightThirdVisible = false;
                return;
            }
            else
            {
                // Day and month are padded to two digits and the year to four, separated by
                // slashes. The picker is synced so the popup opens on the date being shown, and
                // the right slot becomes visible for the clear icon.
                datetimeInput._placeholderLabel.Text = dateTime.ToString("dd/MM/yyyy");
                datetimeInput._datePicker.SelectedDate = dateTime;
                datetimeInput.IsRightThirdVisible = true;
            }
        }
    }

    private static void OnIsClearButtonEnabledChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var dateInput = bindable as WelnelorDateInput;
        if (dateInput is not null)
        {
            dateInput.SetClearButton((bool)newValue);
        }
    }

    /// <summary>
    /// Enabling only sets the icon and hooks the tap handler. Whether the slot shows is left to
    /// OnSelectedDateChanged, which makes it visible once a date is held. Disabling hides the slot
    /// and unhooks the handler.
    /// </summary>
    private void SetClearButton(bool isVisible)
    {
        if (isVisible)
        {
            RightThirdImage = new FontImageSource
            {
                Glyph = "\uE59B",
                FontFamily = "Regular",
                Size = 12,
                Color = ResourceHelper.FindResource<Color>(WelnelorColor.BlueGray600)
            };

            RightThirdTapped += HandleClearButtonTapped;
        }
        else
        {
            IsRightThirdVisible = false;
            RightThirdTapped -= HandleClearButtonTapped;
        }
    }

    /// <summary>
    /// Setting null goes through OnSelectedDateChanged, which restores the placeholder and hides
    /// the slot. Unlike the OK path, SelectedDateChangedCommand is not run here.
    /// </summary>
    private void HandleClearButtonTapped(object sender, EventArgs args)
    {
        SelectedDate = null;
        State = InputState.Default;
    }
    #endregion

    public WelnelorDateInput()
    {
        _placeholderLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Text = DateNotSelectedMessage,
            TextColor = Color.FromHex("#475568"),
            FontFamily = "Inter-500",
            FontSize = 14
        };

        // Starts hidden because no date is held yet, and OnSelectedDateChanged shows it once a
        // real date arrives.
        IsRightThirdVisible = false;

        PropertyChanged += HandlePropertyChanged;

        // The footer's OK button raises OkButtonClicked below, which is the only path that copies
        // a picked date back into SelectedDate.
        _datePicker = new SfDatePicker
        {
            FooterView = new PickerFooterView()
            {
                ShowOkButton = true,
                Height = 40
            }
        };

        var popup = new SfPopup
        {
            AutoSizeMode = PopupAutoSizeMode.Height,
            ShowHeader = false,
        };

        _datePicker.OkButtonClicked += (s, e) =>
        {
            // To Trigger Validation Message
            State = InputState.Default;

            // The setter's change callback and any two-way binding see the new date before the
            // command below runs with it.
            SelectedDate = _datePicker.SelectedDate;

            if (SelectedDateChangedCommand is not null)
            {
                SelectedDateChangedCommand.Execute(SelectedDate);
            }

            popup.Dismiss();
        };

        _datePicker.CancelButtonClicked += (s, e) =>
        {
            popup.Dismiss();
        };

        // The template returns the same picker instance every time the popup opens, so its
        // selection and handlers persist between showings.
        popup.ContentTemplate = new DataTemplate(() => _datePicker);

        _presentPickerButton = new Button
        {
            BackgroundColor = Colors.Transparent
        };

        _presentPickerButton.Clicked += (sender, args) =>
        {
            popup.Show(false);
        };

        _inputContentView.Content = new Grid
        {
            Children =
            {
                _placeholderLabel,
                _presentPickerButton
            },
            HeightRequest = 20,
        };
    }

    /// <summary>
    /// Only acts when the control is disabled while holding MinValue, and then swaps in the
    /// disabled placeholder. A null date, or the control being enabled again, leaves the label
    /// unchanged.
    /// </summary>
    private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
        if (args.PropertyName is null)
        {
            return;
        }

        if (args.PropertyName.Equals(nameof(IsEnabled)) && !IsEnabled && SelectedDate.HasValue && SelectedDate.Value == DateTime.MinValue)
        {
            // Disabled State assuming the text has never been set previously.
            _placeholderLabel.Text = DateNotSelectedMessageDisabled;
        }
    }
}
