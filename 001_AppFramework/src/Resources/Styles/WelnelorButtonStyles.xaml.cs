/*
 * Code-behind for a compiled XAML resource dictionary whose entries load when an instance is
 * constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace AppFramework.Resources.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelnelorButtonStyles : ResourceDictionary
    {
        public WelnelorButtonStyles()
        {
            // Loads the entries declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }

    }
}
