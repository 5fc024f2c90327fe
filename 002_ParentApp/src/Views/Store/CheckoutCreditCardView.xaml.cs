/*
 * Code-behind for a MAUI content view whose constructor builds the layout declared in its XAML.
 */
using Microsoft.Maui.Controls;

namespace ParentApp.Views.Store
{
    public partial class CheckoutCreditCardView : ContentView
    {
        public CheckoutCreditCardView()
        {
            InitializeComponent();
        }
    }
}
