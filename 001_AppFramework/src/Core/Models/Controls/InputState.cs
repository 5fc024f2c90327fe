namespace AppFramework.Core.Models.Controls;

/// <summary>
/// The look of an input control. Normal is another name for Default.
/// </summary>
public enum InputState
{
    Default,
    Normal = Default,
    Focused,
    Unfocused,
    Active,
    Success,
    Warning,
    Error
}
