// Stand-in for Syncfusion.Maui.Picker (SfDatePicker, PickerFooterView), which is not served here.
// A MAUI DatePicker that edits SelectedDate, and, when FooterView has a height, a footer with a
// Cancel button and (when ShowOkButton) an OK button raising CancelButtonClicked and OkButtonClicked.
namespace Syncfusion.Maui.Picker;

public class SfDatePicker : ContentView
{
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
        nameof(SelectedDate), typeof(DateTime?), typeof(SfDatePicker), DateTime.Today, BindingMode.TwoWay);

    public static readonly BindableProperty FooterViewProperty = BindableProperty.Create(
        nameof(FooterView), typeof(PickerFooterView), typeof(SfDatePicker), propertyChanged: (bindable, _, _) => ((SfDatePicker)bindable).BuildView());

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public PickerFooterView FooterView
    {
        get => (PickerFooterView)GetValue(FooterViewProperty);
        set => SetValue(FooterViewProperty, value);
    }

    public event EventHandler OkButtonClicked;

    public event EventHandler CancelButtonClicked;

    /// <summary>
    /// The stub edits the date through MAUI's own DatePicker bound two-way to SelectedDate, where
    /// Syncfusion's SfDatePicker draws its own scrolling day, month and year columns.
    /// </summary>
    private readonly DatePicker _datePicker = new();

    public SfDatePicker()
    {
        _datePicker.SetBinding(DatePicker.DateProperty, new Binding(nameof(SelectedDate), BindingMode.TwoWay, source: this));
        BuildView();
    }

    private void BuildView()
    {
        var view = new VerticalStackLayout { _datePicker };

        if (FooterView is { Height: > 0 } footerView)
        {
            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.Clicked += (sender, args) => CancelButtonClicked?.Invoke(this, EventArgs.Empty);
            var footer = new HorizontalStackLayout { cancelButton };
            footer.HeightRequest = footerView.Height;

            if (footerView.ShowOkButton)
            {
                var okButton = new Button { Text = "OK" };
                okButton.Clicked += (sender, args) => OkButtonClicked?.Invoke(this, EventArgs.Empty);
                footer.Add(okButton);
            }

            view.Add(footer);
        }

        (Content as Layout)?.Clear();
        Content = view;
    }
}

public class PickerFooterView
{
    public double Height { get; set; }

    public bool ShowOkButton { get; set; } = true;
}
