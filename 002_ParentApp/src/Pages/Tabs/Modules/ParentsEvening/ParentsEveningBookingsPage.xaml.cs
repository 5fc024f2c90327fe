using AppFramework.Pages.Base;
using ParentApp.Core.Models.ParentsEvening;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;
using ParentApp.Pages.Tabs.Modules.ParentsEvening;

namespace ParentApp.Pages.Tabs.Modules.ParentsEvening;

public partial class ParentsEveningBookingsPage : ContentPageBase
{
    public ParentsEveningBookingsPage(ParentsEveningBookingsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    /// <summary>
    /// A tap on a quick-book row toggles that slot's selection through the page model.
    /// </summary>
    private async void ListViewQuickBookAppointments_OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (BindingContext is not ParentsEveningBookingsPageModel pageModel)
        {
            return;
        }

        if (e.Item is PEQuickBookAppointmentDTO appointment)
        {
            await pageModel.QuickBookSessionTappedCommand.ExecuteAsync(appointment);
        }
    }
}

/// <summary>
/// Picks the row template by the state of the booking shown: a view-only evening's rows, a booked
/// meeting, or a teacher still to book.
/// </summary>
public class AppointmentDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate BookedAppointmentTemplate { get; set; }
    public DataTemplate ViewOnlyAppointmentTemplate { get; set; }
    public DataTemplate AvailableAppointmentTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item switch
        {
            ParentsEveningBooking { IsParentsEveningViewOnly: true } => ViewOnlyAppointmentTemplate,
            ParentsEveningBooking { IsBooked: true } => BookedAppointmentTemplate,
            _ => AvailableAppointmentTemplate
        };
    }
}
