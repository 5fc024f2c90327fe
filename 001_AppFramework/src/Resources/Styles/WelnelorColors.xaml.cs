/*
 * Code-behind for a XAML ResourceDictionary; its constructor loads the entries defined in the
 * markup.
 */
using Microsoft.Maui.Controls;

namespace AppFramework.Resources.Styles
{
    public partial class WelnelorColors : ResourceDictionary
    {
        public WelnelorColors()
        {
            InitializeComponent();
        }
    }
}
