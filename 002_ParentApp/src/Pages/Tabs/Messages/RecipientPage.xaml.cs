/*
 * Shows a recipient list whose tapped staff entry starts a conversation through the injected page
 * model's command.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Messages;

namespace ParentApp.Pages.Tabs.Messages;

public partial class RecipientPage : ContentPageBase
{
	public RecipientPage(RecipientPageModel pageModel)
	{
		InitializeComponent();
		BindingContext = pageModel;
	}

    private async void ListView_OnItemTapped(object? sender, ItemTappedEventArgs e)
    {
        // Taps are ignored unless the binding context is still that page model, and non-staff
        // items likewise.
        if (this.BindingContext is not RecipientPageModel pageModel)
        {
            return;
        }

        if (e.Item is StaffPresentation dataObject)
        {
            await pageModel.StartConversationCommand.ExecuteAsync(dataObject);
        }
    }
}
