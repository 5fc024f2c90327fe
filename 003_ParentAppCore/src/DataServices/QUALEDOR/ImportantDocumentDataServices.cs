/*
 * Lists a student's important documents and downloads one document's file as raw bytes. Both calls
 * resolve their service token through the context provider, and the download turns the text reply
 * into bytes itself.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ImportantDocument;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class ImportantDocumentDataServices : IImportantDocumentDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        public ImportantDocumentDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        #region ImportantDocument

        public async Task<ICollection<ImportantDocumentDTO>> GetImportantDocumentsAsync(int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            return await _serviceExecutor.GetAsync<ICollection<ImportantDocumentDTO>>(
                    $"api/v1/qualedor/importantDocuments/{context.StudentId}",
                    context.ServiceToken);
        }

        /// <summary>
        /// The file is fetched with a POST that carries no body, and the reply is read as a string.
        /// </summary>
        public async Task<byte[]> GetImportantDocumentFileAsync(int resourceId, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            var response = await _serviceExecutor.PostAsync(
                    $"api/v1/qualedor/importantDocuments/file/{resourceId}",
                    context.ServiceToken);

            // Removes the "data:image/jpg;base64," prefix and every double quote, such as those
            // around a JSON string, before decoding. A reply with any other prefix keeps it, and
            // Convert.FromBase64String then throws FormatException.
            var validBase64String = response.Replace("data:image/jpg;base64,","").Replace("\"","");

            return Convert.FromBase64String(validBase64String);
        }

        #endregion ImportantDocument
    }
}
