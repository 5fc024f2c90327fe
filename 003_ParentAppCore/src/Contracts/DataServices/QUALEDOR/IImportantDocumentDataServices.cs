/*
 * Lists a student's important documents and downloads one file by resource id as raw bytes.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ImportantDocument;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IImportantDocumentDataServices
    {
		Task<ICollection<ImportantDocumentDTO>> GetImportantDocumentsAsync(int studentId = -1, QUALEDORAccount account = null);
		Task<byte[]> GetImportantDocumentFileAsync(int resourceId, QUALEDORAccount account = null);
	}
}
