/*
 * Holds one telephone entry: an integer ID, the number as a string and an integer device type. It
 * raises PropertyChanged through OnPropertyChanged only when a setter receives a value different
 * from the stored one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

/// <inheritdoc cref="INotifyPropertyChanged"/>
public class TelephoneDTO : INotifyPropertyChanged
{
    int id;
    /// <summary>
    /// This field is null at runtime until Number is set; default! only silences the nullable
    /// warning.
    /// </summary>
    string number = default!;
    int deviceType;

    public event PropertyChangedEventHandler? PropertyChanged;

    public int ID
    {
        get => id;
        set
        {
            if (id == value) return;
            id = value;
            OnPropertyChanged();
        }
    }

    public string Number
    {
        get => number;
        set
        {
            if (string.Equals(number, value, StringComparison.Ordinal)) return;
            number = value;
            OnPropertyChanged();
        }
    }

    public int DeviceType
    {
        get => deviceType;
        set
        {
            if (deviceType == value) return;
            deviceType = value;
            OnPropertyChanged();
        }
    }

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
