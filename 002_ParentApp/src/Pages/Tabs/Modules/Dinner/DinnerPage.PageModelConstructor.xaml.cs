/*
 * Constructs the dinner page from its injected page model, then loads the page's XAML-defined
 * layout.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.Dinner;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public partial class DinnerPage : ContentPageBase
{
    /// <summary>
    /// The base constructor receives the model before InitializeComponent runs in this body.
    /// </summary>
    public DinnerPage(
        DinnerPageModel pageModel) : base(pageModel) =>
        InitializeComponent();
}
