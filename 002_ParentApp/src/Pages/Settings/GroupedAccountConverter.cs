using System.Globalization;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Pages.Settings;

/// <summary>
/// An account's linked contacts to one group per school, in order of first appearance; the
/// school name is the first contact's.
/// </summary>
public class GroupedAccountConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IEnumerable<SelectAccountContactModel> contacts)
        {
            return null;
        }

        return contacts
            .GroupBy(c => c.SchoolId)
            .Select(g => new GroupedLinkedContacts(g.Key, g.First().SchoolName, g.ToList()))
            .ToList();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
