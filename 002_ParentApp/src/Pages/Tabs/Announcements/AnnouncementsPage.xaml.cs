/*
 * Code-behind for a page that lists announcements, split into read and unread groups, and passes
 * tapped announcements to the page model's command.
 */
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;
using ParentApp.Core.PageModels.Tabs.Announcements;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Announcements;

public partial class AnnouncementsPage
{
    #region Constructors

    public AnnouncementsPage(AnnouncementsPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;

        // Groups by each item's IsAnnouncementRead value, so the list shows one section per read
        // state.
        ListViewAnnouncements.DataSource.GroupDescriptors.Add(new GroupDescriptor
        {
            PropertyName = "IsAnnouncementRead",
            KeySelector = obj1 =>
            {
                var data = obj1 as AnnouncementDTO;
                return data.IsAnnouncementRead;
            }
        });
    }

    #endregion

    #region Private

    private async void ListViewAnnouncements_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Taps are ignored unless the binding context is this page model.
        if (BindingContext is not AnnouncementsPageModel model)
        {
            return;
        }

        // Only AnnouncementDTO items reach the command.
        if (e.DataItem is AnnouncementDTO item)
        {
            await model.AnnouncementTappedCommand.ExecuteAsync(item);
         }
    }

    #endregion
}
