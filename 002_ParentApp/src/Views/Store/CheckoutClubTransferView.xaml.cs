/*
 * Code-behind for a XAML content view; the constructor only loads the markup.
 */
namespace ParentApp.Views.Store
{
    public partial class CheckoutClubTransferView : ContentView
    {
        public CheckoutClubTransferView()
        {
            InitializeComponent();
        }
    }
}
