/*
 * Shows the school's important documents. InitializeAsync takes the page title from the configured
 * app module named "ImportantDocuments", or uses a fixed title when no such module exists, and
 * then loads the document list. Tapping a document downloads the bytes of its first attachment
 * while the page shows as busy. The document service then opens those bytes under the attachment's
 * file name. Any failure while opening a document shows a "Can't open document" alert and is
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.AppServices;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Models.WebServices.QUALEDOR.ImportantDocument;

namespace ParentApp.Core.PageModels.Tabs.Modules.ImportantDocuments
{
    public partial class ImportantDocumentsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IImportantDocumentDataServices _importantDocumentDataServices;
        private readonly IDocumentService _documentService;
        private readonly IAppEnvironment _appEnvironment;

        public ImportantDocumentsPageModel(
        IPageService pageService, IImportantDocumentDataServices importantDocumentDataServices,
        IDocumentService documentService, IAppEnvironment appEnvironment)
        {
            _pageService = pageService;
            _importantDocumentDataServices = importantDocumentDataServices;
            _documentService = documentService;
            _appEnvironment = appEnvironment;
        }

        public override async Task InitializeAsync()
        {
            // string.Equals is an ordinal, case-sensitive match, and FirstOrDefault yields null
            // when no module has that exact name, which selects the fallback title on the next
            // line.
            var documentModule = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("ImportantDocuments"));
            NavigationTitle = (documentModule != null) ? documentModule.Title : "Important Documents";

            Documents = await _importantDocumentDataServices.GetImportantDocumentsAsync(-1);
        }

        ICollection<ImportantDocumentDTO> _documents;

        public ICollection<ImportantDocumentDTO> Documents
        {
            get { return _documents; }
            set
            {
                // Equals on the collection is a reference comparison unless the type overrides it,
                // so only a new collection instance raises PropertyChanged; changing items inside
                // the same instance does not.
                if (Equals(_documents, value))
                {
                    return;
                }
                _documents = value;
                OnPropertyChanged();
            }
        }

        string _navigationTitle;

        public string NavigationTitle
        {
            get { return _navigationTitle; }
            set
            {
                // An ordinal comparison, so a value that differs only in case still counts as a
                // change; null compared with null counts as equal.
                if (string.Equals(_navigationTitle, value))
                {
                    return;
                }
                _navigationTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The CommunityToolkit generator turns this method into a ReportTappedCommand property,
        /// dropping the Async suffix. The bound command parameter must be an ImportantDocumentDTO.
        /// </summary>
        [RelayCommand]
        async Task ReportTappedAsync(ImportantDocumentDTO importantDocument)
        {
            try
            {
                // A null attachment list gets the alert. An empty list makes FirstOrDefault return
                // null, so the method ends without an alert or any other feedback.
                if (importantDocument.Attchements == null)
                {
                    await _pageService.DisplayAlert("", "Can't open document", AppResources.Ok_Option);
                    return;
                }
                var attachment = importantDocument.Attchements.FirstOrDefault();
                if (attachment != null)
                {
                    byte[] data = null;
                    // Only the download runs inside IsBusyFor. The bytes come out through the
                    // captured local, and opening the document happens after that call has
                    // finished.
                    await IsBusyFor(async () =>
                    {
                        data = await _importantDocumentDataServices.GetImportantDocumentFileAsync(attachment.ImportantDocumentAttachmentID);
                    });

                    await _documentService.OpenDocument(attachment.FileName, data);
                }
            }
            catch (Exception e)
            {
                // Failures in both the download and the document opening land here. The alert is
                // awaited before the error is logged.
                await _pageService.DisplayAlert("", "Can't open document", AppResources.Ok_Option);
                Logger.Error(e, "ReportTappedAsync failed");
            }
        }
    }
}
