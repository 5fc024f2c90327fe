/*
 * Resource dictionary whose constructor loads the styles declared in its paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace AppFramework.Resources.Styles
{
    public partial class PageStyles : ResourceDictionary
	{
		public PageStyles()
		{
			InitializeComponent();
		}
    }
}
