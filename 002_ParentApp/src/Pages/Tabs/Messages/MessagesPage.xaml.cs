/*
 * Code-behind that binds the injected messages page model and, when a conversation row is tapped,
 * awaits that model's chat navigation command with the tapped conversation.
 */
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;
using ParentApp.Core.PageModels.Tabs.Messages;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Messages;

public partial class MessagesPage : ContentPageBase
{
    public MessagesPage(MessagesPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Without a bound MessagesPageModel the tap is ignored.
        if (BindingContext is not MessagesPageModel pageModel)
        {
            return;
        }

        // Taps on items of any other type do nothing.
        if (e.DataItem is ConversationPresentation parstudentModel)
        {
            await pageModel.NavigateChatCommand.ExecuteAsync(parstudentModel);
        }
    }
}
