/*
 * Gives the injected MessagingPageModel to ContentPageBase as BindingContext, which then drives
 * the model's start and stop.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Messages;

namespace ParentApp.Pages.Tabs.Messages;

public partial class MessagingPage : ContentPageBase
{
    public MessagingPage(MessagingPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
