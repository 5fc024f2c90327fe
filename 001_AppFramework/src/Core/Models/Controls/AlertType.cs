namespace AppFramework.Core.Models.Controls;

/// <summary>
/// The kind of an alert, which picks its icon. Default is another name for None, Information for
/// Info.
/// </summary>
public enum AlertType
{
    None,
    Default = None,
    Info,
    Information = Info,
    Success,
    Warning,
    Error,
    DangerInfo,
    Caution,
    YesNo,
    Message,
    User
}
