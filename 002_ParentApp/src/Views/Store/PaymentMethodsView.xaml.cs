/*
 * Code-behind for a compiled XAML view whose constructor only builds the visual tree declared in
 * its markup.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;
using ParentApp.Core.Models.Store;
using ParentApp.Core.PageModels;
using ParentApp.Core.PageModels.Tabs.Store;

namespace ParentApp.Views.Store;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentMethodsView
{
    [SuppressMessage("ReSharper", "StringLiteralTypo")] 
    public PaymentMethodsView()
    {
        // Named elements from the markup are null until this call runs.
        InitializeComponent();
    }
}
