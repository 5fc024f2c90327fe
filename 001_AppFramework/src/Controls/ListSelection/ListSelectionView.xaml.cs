using AppFramework.Controls.BottomSheet;

namespace AppFramework.Controls.ListSelection;

/// <summary>
/// The bottom sheet of the page service's selection lists: a WelnelorListView over the items of a
/// ListSelectionViewModel, with Back and Done (Back only when the list is not editable).
/// </summary>
public partial class ListSelectionView : WelnelorBottomSheet
{
    public ListSelectionView()
    {
        InitializeComponent();
    }
}
