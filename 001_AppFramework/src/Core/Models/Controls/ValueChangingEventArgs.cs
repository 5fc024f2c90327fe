namespace AppFramework.Core.Models.Controls;

/// <summary>
/// Raised before a value changes; setting Cancel keeps the old value.
/// </summary>
public class ValueChangingEventArgs : EventArgs
{
    public ValueChangingEventArgs(int oldValue, int newValue, object? parameter)
    {
        OldValue = oldValue;
        NewValue = newValue;
        Parameter = parameter;
    }

    public int OldValue { get; }

    public int NewValue { get; }

    public object? Parameter { get; }

    public bool Cancel { get; set; }
}
