/*
 * Builds the login screen from its markup, binds it to the injected LoginPageModel, then
 * initializes the framework's entry handler mapping with false.
 */
#pragma warning disable
using AppFramework.Pages.Base;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using ParentApp.Core.PageModels.Startup;
using ParentApp.Core;
namespace ParentApp.Pages.Startup;

public partial class LoginPage : ContentPageBase
{
	public LoginPage(LoginPageModel pageModel)
	{
		InitializeComponent();
		// Set after InitializeComponent, so the bindings the markup creates resolve against this
		// page model.
		BindingContext = pageModel;
		AppFramework.HandlerMappers.EntryHandlerMapper.Init(false);
	}
}
