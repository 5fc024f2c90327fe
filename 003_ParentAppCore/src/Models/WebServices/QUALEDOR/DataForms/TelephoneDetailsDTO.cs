/*
 * Wraps a TelephoneDTO together with a person ID, a numeric type category and its title, and
 * reports changes through PropertyChanged in the same early-return pattern. IsPendingApproval is
 * computed from ID rather than stored, so the ID setter announces both names.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

/// <inheritdoc cref="INotifyPropertyChanged"/>
public class TelephoneDetailsDTO : INotifyPropertyChanged
{
    int id;
    int personID;
    TelephoneDTO telephone = default!;
    int telephoneTypeCategory;
    string telephoneTypeCategoryTitle = default!;

    public event PropertyChangedEventHandler? PropertyChanged;

    public int ID
    {
        get => id;
        set
        {
            if (id == value) return;
            id = value;
            // IsPendingApproval has no setter of its own to raise its event, so it is raised here.
            // For example, ID going from 0 to 12 flips it from true to false.
            OnPropertyChanged(nameof(IsPendingApproval));
            OnPropertyChanged(nameof(ID));
        }
    }

    public int PersonID
    {
        get => personID;
        set
        {
            if (personID == value) return;
            personID = value;
            OnPropertyChanged();
        }
    }

    public TelephoneDTO Telephone
    {
        get => telephone;
        set
        {
            // This is a reference check only. Editing Number on the same TelephoneDTO raises that
            // object's event, not this one.
            if (ReferenceEquals(telephone, value)) return;
            telephone = value;
            OnPropertyChanged();
        }
    }

    public int TelephoneTypeCategory
    {
        get => telephoneTypeCategory;
        set
        {
            if (telephoneTypeCategory == value) return;
            telephoneTypeCategory = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// True for any ID of zero or below, so a freshly created instance, whose ID defaults to 0,
    /// reports true.
    /// </summary>
    public bool IsPendingApproval => ID <= 0;

    public string TelephoneTypeCategoryTitle
    {
        get => telephoneTypeCategoryTitle;
        set
        {
            if (string.Equals(telephoneTypeCategoryTitle, value, StringComparison.Ordinal)) return;
            telephoneTypeCategoryTitle = value;
            OnPropertyChanged();
        }
    }

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
