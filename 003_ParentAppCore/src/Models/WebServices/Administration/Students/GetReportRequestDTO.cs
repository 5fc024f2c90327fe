/*
 * Request body naming a report file by path and extension, with a flag saying whether it is
 * encrypted.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class GetReportRequestDTO
{
    public string filePath { get; set; }
    public string fileExtension { get; set; }
    public bool IsEncrypted { get; set; }
}
