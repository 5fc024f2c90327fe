/*
 * Declares a bottom sheet based on WelnelorBottomSheet that adds nothing beyond building its
 * declared layout.
 */
using AppFramework.Controls;
using AppFramework.Controls.BottomSheet;
using ParentApp.Core.ViewModels.Dinner;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


#nullable disable
namespace ParentApp.Views.Dinner
{
	public partial class FoodDetailsView : global::AppFramework.Controls.BottomSheet.WelnelorBottomSheet
	{
		public FoodDetailsView()
		{
			// Without this call the sheet has no child controls to show.
			InitializeComponent();
		}
	}
}
