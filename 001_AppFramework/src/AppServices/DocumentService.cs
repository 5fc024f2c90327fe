using AppFramework.Core.Contracts.AppServices;

namespace AppFramework.AppServices;

/// <summary>
/// Opens a document with the device's viewer: the data is written to the app's cache folder under
/// its file name and that file is handed to the launcher.
/// </summary>
public class DocumentService : IDocumentService
{
    public async Task OpenDocument(string fileName, byte[] data)
    {
        var filePath = Path.Combine(FileSystem.Current.CacheDirectory, fileName);
        await File.WriteAllBytesAsync(filePath, data);

        await Launcher.Default.OpenAsync(new OpenFileRequest(fileName, new ReadOnlyFile(filePath)));
    }
}
