namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// A document the parent must agree to before filling in the forms. DocumentData is the file,
    /// base64 encoded.
    /// </summary>
    public class ConsentDocumentDTO
    {
        public int DocumentID { get; set; }
        public string DocumentTitle { get; set; }
        public string DocumentName { get; set; }
        public string DocumentData { get; set; }
        public bool IsActive { get; set; }
    }
}
