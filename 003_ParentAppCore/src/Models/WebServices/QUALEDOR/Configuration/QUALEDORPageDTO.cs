namespace ParentApp.Core.Models.WebServices.QUALEDOR.Configuration
{
    /// <summary>
    /// Data contract for QUALEDORPageDTO, describes a page of the application
    /// </summary>

    public class QUALEDORPageDTO
    {
        /// <summary>
        /// Page settings as sent by the web services; SortOrder sets the page order and Enabled
        /// decides whether a page is shown.
        /// </summary>
        public string Name { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool Enabled { get; set; }
        public int SortOrder { get; set; }
    }
}
