/*
 * Partial ResourceDictionary class whose constructor populates itself from its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace AppFramework.Resources.Styles
{
    public partial class WelnelorControlStyles : ResourceDictionary
    {
        public WelnelorControlStyles()
        {
            InitializeComponent();
        }
    }
}
