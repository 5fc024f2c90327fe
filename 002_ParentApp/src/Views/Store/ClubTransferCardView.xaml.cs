namespace ParentApp.Views.Store;

/// <summary>
/// View for a single club balance card in the Transfer from Club selector.
/// </summary>
public partial class ClubTransferCardView : ContentView
{
    public ClubTransferCardView()
    {
        // Loads the XAML, whose compiled bindings expect a BalanceTransferPaymentMethod context.
        InitializeComponent();
    }
}
