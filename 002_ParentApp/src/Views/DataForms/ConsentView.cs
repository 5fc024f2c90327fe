/*
 * Declares a bottom sheet view whose constructor only calls InitializeComponent from its partial
 * class.
 */
using AppFramework.Controls.BottomSheet;

namespace ParentApp.Views.DataForms;

public partial class ConsentView : WelnelorBottomSheet
{
    public ConsentView()
    {
        InitializeComponent();
    }
}
