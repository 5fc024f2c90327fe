using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ImportantDocument
{
    /// <summary>
    /// A document the school has published for parents, with its attached files. Attchements is
    /// the name the service sends.
    /// </summary>
    public class ImportantDocumentDTO
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string StartDate { get; set; }
        public List<ImportantDocumentAttachmentDTO> Attchements { get; set; }

        [JsonIgnore]
        public ImageSource FormatImage => "file_lines_blue.png";
    }

    public class ImportantDocumentAttachmentDTO
    {
        public int ImportantDocumentAttachmentID { get; set; }
        public string FileName { get; set; }

        public override string ToString() => FileName;
    }
}
