using AppFramework.Core.JsonConverters;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// Data contract for StudentLanguageDTO, used to send and receive student language data with the web services
    /// </summary>
    public class StudentLanguageDTO
    {
        /// <summary>
        /// PersonLanguageID of the student's language in the database
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Indicates whether current data is awaiting school approval 
        /// </summary>
        public bool IsPendingApproval => ID <= 0;
        /// <summary>
        /// The ID of the current person
        /// </summary>
        public int PersonID { get; set; }
        /// <summary>
        /// The description of the language
        /// </summary>
        public string Language { get; set; }
        /// <summary>
        /// The ID of the language
        /// </summary>
        public int LanguageID { get; set; }
        /// <summary>
        /// The ID of the language type
        /// </summary>
        public int LanguageTypeID { get; set; }
        /// <summary>
        /// The language type description
        /// </summary>
        public string LanguageType { get; set; }
        /// <summary>
        /// SortOrder is used to assist with grouping the results in the UI
        /// </summary>
        public int SortOrder { get; set; }
    }
}
