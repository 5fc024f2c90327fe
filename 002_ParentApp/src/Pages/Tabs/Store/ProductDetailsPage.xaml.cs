/*
 * Shows a store product's details, using the page model handed to the constructor as its binding
 * context.
 */
using ParentApp.Core.PageModels.Tabs.Store;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Store;

public partial class ProductDetailsPage : ContentPageBase
{
    public ProductDetailsPage(ProductDetailsPageModel pageModel) : base()
    {
        InitializeComponent();
        // Set after InitializeComponent, so the bindings that the XAML creates pick up this model.
        BindingContext = pageModel;
    }
    
}
