/*
 * Content view showing a configured offline purchase message, read once at construction from the
 * app environment resolved through a global service provider.
 */
using AppFramework.Core.Extensions;

using ParentApp.Core.Contracts.Environment;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace ParentApp.Views.Store;

public partial class CheckoutOfflineView : ContentView
{
	private readonly IAppEnvironment _appEnvironment;

	public CheckoutOfflineView()
	{
		// Must come before the label assignment, since it creates LabelMessage.
		InitializeComponent();
		_appEnvironment = WelnelorServiceProvider.ServiceProvider.GetRequiredService<IAppEnvironment>();
		LabelMessage.Text = _appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchaseMessage;
	}

}
