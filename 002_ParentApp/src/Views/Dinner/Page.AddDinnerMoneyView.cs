/*
 * Defines a MAUI content view that adds no logic; its constructor only builds the declared layout.
 */
using AppFramework.Controls;
using ParentApp.Core.ViewModels.Dinner;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


#nullable disable
namespace ParentApp.Views.Dinner
{
	public partial class AddDinnerMoneyView : global::Microsoft.Maui.Controls.ContentView
	{
		public AddDinnerMoneyView()
		{
			InitializeComponent();
		}
	}
}
