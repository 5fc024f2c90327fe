/*
 * Builds a modal alert from a title, message, button texts, an alert type and an optional icon,
 * and reports the user's choice through the IsAccepted event. The constructor fills the labels. It
 * picks a two-button or single-button layout depending on whether accept text was given. The alert
 * type then chooses the icon and the accept button's style. Clicking any button records whether it
 * was "OK" and raises IsAccepted through a weak event manager, so callers learn the outcome only
 * by subscribing before the user clicks.
 */
using System.Runtime.CompilerServices;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;
using AsyncAwaitBestPractices;

namespace AppFramework.Controls.Alert;

/// <summary>
/// An alert control that displays a modal alert to the user.
/// </summary>
public partial class WelnelorAlertView
{
    /// <summary>
    /// Holds IsAccepted subscribers in a weak event manager, so subscribing alone does not keep the
    /// subscriber alive; the event's add and remove accessors forward here.
    /// </summary>
    private readonly WeakEventManager<AlertEventArgs> _isAcceptedEventManager = new();
    /// <summary>
    /// False until a button is clicked; overwritten on each click just before the event is raised.
    /// </summary>
    private bool _isAccepted;

    /// <summary>
    /// The IsAccepted event of WelnelorAlertView.
    /// </summary>
    public event EventHandler<AlertEventArgs> IsAccepted
    {
        add => _isAcceptedEventManager.AddEventHandler(value);
        remove => _isAcceptedEventManager.RemoveEventHandler(value);
    }

    /// <summary>
    /// Raises the <see cref="IsAccepted"/> event.
    /// </summary>
    private void OnIsAccepted(AlertEventArgs args)
    {
        // The event name is passed so the manager raises the handlers registered under IsAccepted.
        _isAcceptedEventManager.RaiseEvent(this, args, nameof(IsAccepted));
    }
    
    /// <summary>
    /// Creates an instance of this control.
    /// </summary>
    public WelnelorAlertView(string title, string message, string cancel, string accept = "", AlertType alertType = AlertType.None, string iconImage = "")
    {
        InitializeComponent();
        
        LabelTitle.Text = title;
        LabelMessage.Text = message;
        ButtonCancel.Text = cancel;
        ButtonSingleCancel.Text = cancel;
        ButtonAccept.Text = accept;

        // Exactly one grid is visible: null or empty accept text shows the single-cancel layout,
        // any other text shows cancel plus accept. For example, accept "" shows
        // GridSingleSelection only.
        GridMultiSelection.IsVisible = !string.IsNullOrEmpty(accept);
        GridSingleSelection.IsVisible = string.IsNullOrEmpty(accept);
        // An empty title or message hides its label instead of leaving a blank row.
        LabelTitle.IsVisible = !string.IsNullOrEmpty(title);
        LabelMessage.IsVisible = !string.IsNullOrEmpty(message);
        
        switch (alertType)
        {
            // An unhandled enum value returns early, leaving the image source and accept button
            // style as declared in XAML.
            default:
                return;
            case AlertType.None:
                // None sets an icon in the primary blue colour but, unlike the other cases, keeps
                // the default accept button style.
                FontImageSource fontFAProRegular= new()
                {
                    Glyph = "\uf05A",
                    FontFamily = "Regular",
                    Size = 40,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.PrimaryBlue500),
                };

                // In every handled case, a non-empty iconImage replaces the built-in glyph; the
                // string is converted implicitly to an image source.
                if (!string.IsNullOrEmpty(iconImage))
                {
                    ImageAlertType.Source = iconImage;
                    return;
                }
                ImageAlertType.Source = fontFAProRegular;
                return;
            case AlertType.Success:
                FontImageSource fontImageSuccess = new()
                {
                    Glyph = "\uf058",
                    FontFamily = "Regular",
                    Size = 40,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.SecondaryEmerald500),
                };
                if (!string.IsNullOrEmpty(iconImage))
                {
                    ImageAlertType.Source = iconImage;
                }
                else
                {
                    ImageAlertType.Source = fontImageSuccess;
                }
                // The style is looked up by resource key; in a single-button alert the accept
                // button sits in the hidden grid, so it is not seen.
                ButtonAccept.Style = ResourceHelper.FindResource<Style>("WelnelorPrimaryButton-Large-Alert-Success");
                return;
            
            case AlertType.Warning:
                FontImageSource fontImageWarning = new()
                {
                    Glyph = "⚠",
                    FontFamily = "Regular",
                    Size = 40,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.TertiaryAmber500),
                };
                if (!string.IsNullOrEmpty(iconImage))
                {
                    ImageAlertType.Source = iconImage;
                }
                else
                {
                    ImageAlertType.Source = fontImageWarning;
                }
                ButtonAccept.Style = ResourceHelper.FindResource<Style>("WelnelorPrimaryButton-Large-Alert-Warning");
                return;
            case AlertType.Error:
                FontImageSource fontImageError = new()
                {
                    Glyph = "\uf057",
                    FontFamily = "Regular",
                    Size = 40,
                    Color = ResourceHelper.FindResource<Color>(WelnelorColor.TertiaryRed500),
                };
                if (!string.IsNullOrEmpty(iconImage))
                {
                    ImageAlertType.Source = iconImage;
                }
                else
                {
                    ImageAlertType.Source = fontImageError;
                }
                ButtonAccept.Style = ResourceHelper.FindResource<Style>("WelnelorPrimaryButton-Large-Alert-Error");
                return;
        }
    }
    
    /// <summary>
    /// Raises <see cref="IsAccepted"/> with true if the user selects OK, otherwise with false.
    /// </summary>
    private async void Button_OnClicked(object sender, EventArgs e)
    {
        // The sender must be a WelnelorButton whose CommandParameter is a string; all three buttons
        // in the XAML set it to "OK" or "Cancel".
        string button = (string)((WelnelorButton)sender).CommandParameter;
        // The comparison is exact and case-sensitive, so only "OK" gives true; "Cancel" or
        // anything else gives false.
        _isAccepted = button.Equals("OK");
        // Every click raises the event again with fresh arguments, so repeated clicks notify
        // subscribers repeatedly.
        OnIsAccepted(new AlertEventArgs(_isAccepted));
    }
}
