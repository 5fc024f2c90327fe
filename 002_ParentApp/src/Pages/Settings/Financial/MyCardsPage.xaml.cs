/*
 * Builds the page from its markup and binds it to the page model passed to the constructor.
 */
using ParentApp.Core.PageModels.Settings.Financial;

namespace ParentApp.Pages.Settings.Financial;

public partial class MyCardsPage : AppFramework.Pages.Base.ContentPageBase
{
    public MyCardsPage(MyCardsPageModel pageModel)
    {
        this.InitializeComponent();
        this.BindingContext = pageModel;
    }
}
