/*
 * Shows or hides the EllipsePin element from a two-way bindable boolean. Any change to the value,
 * by binding or the setter, runs a static callback that copies it to the element's visibility.
 */
namespace ParentApp.Views.Startup;

public partial class PinView : ContentView
{
	public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set
        {
            // Unchanged values return early, so no change notification fires.
            if (IsChecked == value)
            {
                return;
            }

            SetValue(IsCheckedProperty, value);
            OnPropertyChanged();
        }
    }

	public static readonly BindableProperty IsCheckedProperty =
		BindableProperty.Create(
			propertyName: nameof(IsChecked),
			returnType: typeof(bool),
			declaringType: typeof(PinView),
			defaultValue: false,
			defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, c) => OnIsWeeklyCalendarChanged(b, o, c)
        );

    public static void OnIsWeeklyCalendarChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is PinView view)
        {
            // The cast holds because the property's return type is bool.
            view.EllipsePin.IsVisible = (bool)newValue;
        }
    }

	public PinView()
	{
		InitializeComponent();
	}
}
