/*
 * Builds the page's XAML-defined layout and binds it to the supplied splash page model.
 */
using AppFramework.Pages.Base;

using Microsoft.Extensions.Localization;

using ParentApp.Core;
using ParentApp.Core.PageModels.Startup;

namespace ParentApp.Pages.Startup;

public partial class SplashPage : ContentPageBase
{
	public SplashPage(SplashPageModel pageModel)
	{
		InitializeComponent();

		// Assigned after InitializeComponent, so the XAML bindings resolve against this model.
		BindingContext = pageModel;
	}
}
