using AppFramework.Controls.BottomSheet;

namespace AppFramework.Controls.ListSelection;

/// <summary>
/// The bottom sheet of the page service's selection lists: a WelnelorListView over the items of a
/// ListSelectionViewModel, with Back and Done (Back only for a single-selection list that is not
/// editable, where a tap confirms).
/// </summary>
public partial class ListSelectionView : WelnelorBottomSheet
{
    public ListSelectionView()
    {
        InitializeComponent();
    }
}
