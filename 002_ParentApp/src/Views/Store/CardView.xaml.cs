/*
 * Code-behind for a MAUI content view whose layout comes from XAML.
 */
namespace ParentApp.Views.Store
{
    public partial class CardView : global::Microsoft.Maui.Controls.ContentView
    {
        
        public CardView()
        {
            // Builds the XAML-declared content; without it the view stays empty.
            this.InitializeComponent();
        }
    }
}
