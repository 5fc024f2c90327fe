namespace AppFramework.Core.Models.Controls;

/// <summary>
/// Raised when an alert closes: whether its accept button was pressed.
/// </summary>
public class AlertEventArgs : EventArgs
{
    public AlertEventArgs(bool isAccepted)
    {
        IsAccepted = isAccepted;
    }

    public bool IsAccepted { get; }
}
