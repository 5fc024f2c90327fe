/*
 * A MAUI resource dictionary whose constructor loads the styles and resources declared for it, via
 * InitializeComponent.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;


namespace AppFramework.Resources.Styles
{
    public partial class WelnelorStyles : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        public WelnelorStyles()
        {
            this.InitializeComponent();
        }
    }
}
