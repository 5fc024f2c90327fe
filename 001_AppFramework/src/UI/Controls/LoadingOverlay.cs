/*
 * Builds a centred activity indicator that starts running at once, with a label under it that
 * shows Message.
 */
namespace AppFramework.UI.Controls;

/// <summary>
/// A running activity indicator with an optional message under it: the progress HUD's content.
/// </summary>
public class LoadingOverlay : ContentView
{
    public static readonly BindableProperty MessageProperty = BindableProperty.Create(
        nameof(Message), typeof(string), typeof(LoadingOverlay));

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public LoadingOverlay()
    {
        var messageLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        // The binding's source is the control itself, not its BindingContext, so Message still
        // shows when the overlay inherits a page model as its context.
        messageLabel.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));

        Content = new VerticalStackLayout
        {
            Padding = 24,
            Spacing = 16,
            Children =
            {
                new ActivityIndicator { IsRunning = true },
                messageLabel
            }
        };
    }
}
