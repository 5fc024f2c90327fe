/*
 * Fills this ResourceDictionary from its companion XAML file when constructed.
 */
using Microsoft.Maui.Controls;

namespace AppFramework.Resources.Styles
{
    public partial class WelnelorFonts : ResourceDictionary
    {
        public WelnelorFonts()
        {
            InitializeComponent();
        }
    }
}
