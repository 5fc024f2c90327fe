/*
 * Supplies a parameterless constructor that loads the page's XAML-declared layout.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : AppFramework.Pages.Base.ContentPageBase
{
    public OtherDetailsPage()
    {
        InitializeComponent();
    }
}
