namespace AppFramework.Core.Contracts.AppServices;

public interface IDocumentService
{
    /// <summary>
    /// Saves the data under the file name and opens it with the device's viewer.
    /// </summary>
    Task OpenDocument(string fileName, byte[] data);
}
