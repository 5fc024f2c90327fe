namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    /// <summary>
    /// A form entry. QUALEDORViewOnly is a string, not a bool.
    /// </summary>
    public class OptionDTO
    {
        public int SetupID { get; set; }
        public int FormID { get; set; }
        public string Name { get; set; }
        public string TimeFrame { get; set; }
        public string Status { get; set; }
        public string QUALEDORViewOnly { get; set; }
        public string Link { get; set; }
    }
}
