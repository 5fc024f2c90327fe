using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using ParentApp.Core.Models.WebServices.Framework.Person;

namespace ParentApp.Core.Models.WebServices.Administration.Students;

/// <summary>
/// A report published for the student. DMSPath and FormatType name the file to download.
/// ReportConversation is the parent's comment thread about the report, attached by the app when
/// parent comments are on.
/// </summary>
public class ReportDTO : ObservableObject
{
    public int ID { get; set; }
    public string DocumentName { get; set; }
    public string PublishedDocumentName { get; set; }
    public DateTime PublishedDate { get; set; }
    public string DMSPath { get; set; }
    public string FormatType { get; set; }
    public bool IsEncrypted { get; set; }

    [JsonIgnore]
    public ImageSource FormatImage => "file_lines_blue.png";

    private ConversationDTO? _reportConversation;
    public ConversationDTO? ReportConversation { get => _reportConversation; set => SetProperty(ref _reportConversation, value); }
}
