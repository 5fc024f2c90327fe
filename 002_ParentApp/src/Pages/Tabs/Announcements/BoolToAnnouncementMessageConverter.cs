using System.Globalization;

namespace ParentApp.Pages.Tabs.Announcements;

/// <summary>
/// The announcements group key (IsAnnouncementRead) to its header: false heads the unread group.
/// </summary>
public class BoolToAnnouncementMessageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is true ? "Read" : "Unread";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
