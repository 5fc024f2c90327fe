/*
 * MAUI content view whose constructor only loads its XAML-declared controls.
 */
using Microsoft.Maui.Controls;

namespace ParentApp.Views.Store;

public partial class CheckoutDinnerMoneyView : ContentView
{
	public CheckoutDinnerMoneyView()
	{
		InitializeComponent();
	}
}
