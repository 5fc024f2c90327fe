/*
 * Code-behind for a bottom sheet whose constructor only loads its XAML-defined content.
 */
using ParentApp.Core.PageModels.Settings.Financial;
using AppFramework.Controls.BottomSheet;

namespace ParentApp.Views.Store;

public partial class RemoveCardView : WelnelorBottomSheet
{
	public RemoveCardView()
	{
		InitializeComponent();
	}
}
