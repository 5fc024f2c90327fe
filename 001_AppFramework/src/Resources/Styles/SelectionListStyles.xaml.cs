/*
 * Code-behind for a XAML resource dictionary that loads its markup-defined entries when
 * constructed.
 */
using Microsoft.Maui.Controls;
using AppFramework.Controls.ListSelection;
using Syncfusion.Maui.ListView;

namespace AppFramework.Resources.Styles
{
    public partial class SelectionListStyles : ResourceDictionary
    {
        public SelectionListStyles()
        {
            // Fills the dictionary from its XAML; without this call it would stay empty.
            InitializeComponent();
            
        }
    }
}
