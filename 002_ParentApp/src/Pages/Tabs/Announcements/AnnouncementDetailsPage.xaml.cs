/*
 * Builds the announcement details page from its XAML and binds it to the page model passed to the
 * constructor.
 */
using CommunityToolkit.Maui.Views;
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Announcements;

namespace ParentApp.Pages.Tabs.Announcements;

public partial class AnnouncementDetailsPage : ContentPageBase
{
    public AnnouncementDetailsPage(AnnouncementDetailsPageModel pageModel)
    {
        InitializeComponent();

        // Set after InitializeComponent, so the bindings declared in the XAML resolve against this
        // model.
        BindingContext = pageModel;
    }
}
