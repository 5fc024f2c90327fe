/*
 * Bindable list of announcements with a title and a flag for showing a count chip, used to present
 * announcements in titled groups.
 */
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ParentApp.Core.PageModels.Tabs.Announcements;
public class AnnouncementsGroup : ObservableCollection<AnnouncementDTO>
{
    string groupTitle;
    public string GroupTitle
    {
        get => groupTitle;
        // The private setter is only called from the constructor, and it raises PropertyChanged
        // only when the title differs by ordinal comparison.
        private set
        {
            if (string.Equals(groupTitle, value, StringComparison.Ordinal))
                return;

            groupTitle = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupTitle)));
        }
    }

    public bool DisplayChipCount { get; }

    /// <summary>
    /// The base constructor copies the given announcements, so later changes to the source
    /// collection do not reach this group.
    /// </summary>
    public AnnouncementsGroup(string groupTitle, bool displayChipCount, ObservableCollection<AnnouncementDTO> announcements)
            : base(announcements)
    {
        GroupTitle = groupTitle;
        DisplayChipCount = displayChipCount;
    }
}
