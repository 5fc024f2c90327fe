/*
 * Holds two page models for school options. OptionsPageModel loads the options and filters them,
 * then navigates with the tapped option under the "Option" key. OptionsFormPageModel reads an
 * OptionDTO under that same key and exposes its Link as the source for a web view.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Options;
public class OptionsFormPageModel : PageModelBase
{
	private Microsoft.Maui.Controls.WebViewSource _optionLink;
	public Microsoft.Maui.Controls.WebViewSource OptionLink {
		get => _optionLink;
		set
		{
			if (Equals(_optionLink, value))
				return;

			_optionLink = value;
			OnPropertyChanged();
		}
	}

	public override void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		// A missing "Option" key or a value that is not an OptionDTO throws here.
		var option = (OptionDTO)query["Option"];
		// The view binds to OptionLink, so setting it raises the change notification that loads
		// the page.
		OptionLink = (Microsoft.Maui.Controls.WebViewSource)option.Link;
	}
}

public partial class OptionsPageModel(IPageService pageService, IConfigurationDataServices configurationDataServices)
	: PageModelBase
{
	private readonly IPageService _pageService = pageService;
	private readonly IConfigurationDataServices _configurationDataServices = configurationDataServices;

	private IEnumerable<OptionDTO> _options;
	public IEnumerable<OptionDTO> Options
	{
		get => _options;
		set
		{
			if (Equals(_options, value))
				return;

			_options = value;
			OnPropertyChanged();
		}
	}

	public override async Task InitializeAsync()
	{
		// Options whose QUALEDORViewOnly is exactly "None" are hidden; the comparison is
		// case-sensitive. The query is not materialised, so each enumeration of Options reruns the
		// filter.
		var option = (await _configurationDataServices.GetOptionsAsync()).Where(x=> x.QUALEDORViewOnly != "None");
		Options = option;
	}

	[RelayCommand]
	async Task NavigateOptionDetailsAsync(OptionDTO option)
	{
		// The key "Option" matches the one OptionsFormPageModel.ApplyQueryAttributes reads.
		var query = new Dictionary<string, object> { { "Option", option } };
		await _pageService.NavigateToAsync(BRANELORNavigationRoute.OptionDetails, query);
	}
}
