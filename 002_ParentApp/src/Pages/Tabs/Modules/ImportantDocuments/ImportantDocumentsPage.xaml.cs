/*
 * Binds the injected page model to the page and forwards list item taps to the model's
 * ReportTappedCommand with the tapped document.
 */
using ParentApp.Core.PageModels.Tabs.Modules.ImportantDocuments;
using AppFramework.Pages.Base;
using ParentApp.Core.Models.WebServices.QUALEDOR.ImportantDocument;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Modules.ImportantDocuments;

public partial class ImportantDocumentsPage : ContentPageBase
{
	public ImportantDocumentsPage(ImportantDocumentsPageModel pageModel)
	{
		InitializeComponent();
		BindingContext = pageModel;
	}

	private async void SfListView_OnItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
	{
		// Exits quietly if the binding context has been replaced by anything other than this page
		// model.
		if (BindingContext is not ImportantDocumentsPageModel pageModel)
		{
			return;
		}

		// Taps on items that are not ImportantDocumentDTO instances are ignored.
		if (e.DataItem is ImportantDocumentDTO documentDTO)
		{
			await pageModel.ReportTappedCommand.ExecuteAsync(documentDTO);
		}
	}
}
