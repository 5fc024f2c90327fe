/*
 * Carries one message from a sender to a recipient about a student, with a subject and a body.
 * reportID is nullable, so a message needs no report.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class SendMessageDTO
    {
        public int senderID { get; set; }
        public int recipientID { get; set; }
        public int studentID { get; set; }
        public int? reportID { get; set; }
        public string messageSubject { get; set; }
        public string messageBody { get; set; }
    }
}
