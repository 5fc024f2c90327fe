/*
 * Loads the user's PayPoint barcode text from the payments data service when the page initialises
 * and exposes it through a change-notifying property. After the text is set, it sends a
 * "DisplayPayPointBarcode" string on the default weak-reference messenger.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Settings.Financial;

/// <summary>
/// Shows the user's PayPoint barcode.
/// </summary>
public class PayPointAccountPageModel : PageModelBase
{
	private readonly IPageService _pageService;
	private readonly IPaymentsDataServices _paymentsDataServices;
	private string? _barcodeText;

	public string? BarcodeText
	{
		get => _barcodeText;
		set
		{
			// Ordinal comparison skips the change notification when the text is unchanged,
			// including when null is assigned over null.
			if (string.Equals(_barcodeText, value, StringComparison.Ordinal)) return;
			_barcodeText = value;
			OnPropertyChanged();
		}
	}

	public PayPointAccountPageModel(IPageService pageService, IPaymentsDataServices paymentsDataServices)
	{
		_pageService = pageService;
		_paymentsDataServices = paymentsDataServices;
	}

	public override async Task InitializeAsync()
	{
		try
		{
			BarcodeText = await _paymentsDataServices.GetUserPayPointBarcodeAsync();
			// Sent only after BarcodeText is assigned, so a receiver reading it gets the new
			// value. If the fetch throws, no message is sent.
			WeakReferenceMessenger.Default.Send("DisplayPayPointBarcode");
		}
		catch (Exception ex)
		{
			// Failures are logged and not rethrown, so BarcodeText keeps its prior value, which is
			// null on a first load.
			LogException(ex);
		}
	}
}
