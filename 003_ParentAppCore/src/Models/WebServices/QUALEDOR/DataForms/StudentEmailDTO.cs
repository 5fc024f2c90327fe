using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// Data contract for StudentEmailDTO, used to send and receive student email data with the web services
    /// </summary>
    public class StudentEmailDTO
    {
        /// <summary>
        /// EmailID of the student's email in the database
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// EmailType ID (leave as zero and set EmailTypeDescription)
        /// </summary>
        public int EmailType { get; set; }
        /// <summary>
        /// Description of the email type of this email
        /// </summary>
        public string EmailTypeDescription { get; set; }
        /// <summary>
        /// Email object contains detail of the student's email
        /// </summary>
        public Email Email { get; set; }
        /// <summary>
        /// Indicates whether current data is awaiting school approval 
        /// </summary>
        public bool IsPendingApproval => ID <= 0;
    }
    /// <summary>
    /// Holds only the address text. StudentEmailDTO wraps it, so an email with a null Email
    /// property carries no address at all.
    /// </summary>
    public class Email
    {
        /// <summary>
        /// The actual email address
        /// </summary>
        public string Address { get; set; }
    }
}
