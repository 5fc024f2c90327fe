/*
 * Gives the injected ChangePasswordPageModel to ContentPageBase as BindingContext, which then
 * drives the model's start and stop.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings;

namespace ParentApp.Pages.Settings;

public partial class ChangePasswordPage : ContentPageBase
{
    public ChangePasswordPage(ChangePasswordPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
