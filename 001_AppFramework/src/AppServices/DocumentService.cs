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
        // A name may hold folders (a report's DMS path, "a/b.pdf"): they are made in the cache folder.
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        await File.WriteAllBytesAsync(filePath, data);

        await Launcher.Default.OpenAsync(new OpenFileRequest(fileName, new ReadOnlyFile(filePath)));
    }
}
