/*
 * Code-behind for a MAUI content view whose layout is declared in XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace ParentApp.Views.Store;

public partial class CheckoutPaypointView : ContentView
{
    public CheckoutPaypointView()
    {
        // Loads the controls declared in the XAML markup.
        InitializeComponent();
    }
}
