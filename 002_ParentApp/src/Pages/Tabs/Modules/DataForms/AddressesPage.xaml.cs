/*
 * Code-behind for a MAUI page that builds its XAML-defined controls and binds them to the
 * AddressesPageModel passed into its constructor.
 */
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using Syncfusion.Maui.ListView;
using AppFramework.Views.States;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class AddressesPage : ContentPageBase
{
    public AddressesPage(AddressesPageModel pageModel)
    {
        InitializeComponent();
        // Bindings declared in the page's XAML resolve against this page model.
        BindingContext = pageModel;
    }
}
