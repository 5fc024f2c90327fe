/*
 * A reusable settings row whose icon, title, command and command parameter are bindable properties
 * for the XAML layout. Each property setter does nothing when the value is unchanged; otherwise it
 * stores the value through SetValue and raises a change notification.
 */
using System.Windows.Input;

namespace ParentApp.Views.Settings;

public partial class SettingsItemView : ContentView
{
    /// <summary>
    /// Icon, Command and CommandParameter default to null and Title to an empty string; every
    /// binding flows one way, from the source into the control.
    /// </summary>
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(SettingsItemView), null, BindingMode.OneWay);
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SettingsItemView), string.Empty, BindingMode.OneWay);
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SettingsItemView), null, BindingMode.OneWay);
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SettingsItemView), null, BindingMode.OneWay);

    public ImageSource Icon
    {
        get => (ImageSource)GetValue(IconProperty);
        set
        {
            if (Equals(Icon, value))
            {
                return;
            }

            SetValue(IconProperty, value);
            // With no argument, the property's own name, here "Icon", is passed as the changed
            // property.
            OnPropertyChanged();
        }
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set
        {
            // String equality is ordinal, so changing "Wifi" to "wifi" still counts as a change
            // and notifies.
            if (Title == value)
            {
                return;
            }

            SetValue(TitleProperty, value);
            OnPropertyChanged();
        }
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set
        {
            if (Equals(Command, value))
            {
                return;
            }

            SetValue(CommandProperty, value);
            OnPropertyChanged();
        }
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set
        {
            if (Equals(CommandParameter, value))
            {
                return;
            }

            SetValue(CommandParameterProperty, value);
            OnPropertyChanged();
        }
    }
    
    public SettingsItemView()
    {
        // Builds the layout declared in the XAML.
        InitializeComponent();
    }
}
