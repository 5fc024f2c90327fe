/*
 * Code-behind for a XAML view derived from WelnelorBottomSheet, with no logic of its own.
 */
using AppFramework.Controls.BottomSheet;

namespace ParentApp.Views.Account
{
    public partial class SwitchStudentProfileView : WelnelorBottomSheet
    {
        public SwitchStudentProfileView()
        {
            // Builds the elements declared in the XAML; they are unset until this runs.
            InitializeComponent();
        }
    }
}
